/*
 * Moves the player relative to the camera, feeds mouse input into TPCamera's angles, picks up
 * coins and starts attacks. An attack blocks further attacks until SetCanAttack reopens them from
 * the animator. Animation events switch the hit colliders and footstep sounds. GameManager calls
 * GameFinished, which disables this component and the CharacterController so input stops.
 */
using UnityStandardAssets.CrossPlatformInput;
using UnityEngine;

public class Player : MonoBehaviour
{
    [Header("STATS"), Range(3f, 10f)]
    public float moveSpeed;
    /// <summary>
    /// 0 when idle, 1 when moving and 1.5 when sprinting. It scales moveSpeed and drives the
    /// Animator Speed parameter.
    /// </summary>
    float speed;

    Quaternion _rotation;
    float rotationSpeed = 6f;

    public SphereCollider attack1;
    public CapsuleCollider attack2;

    [Header("SOUNDS"), Space(5)]
    public AudioSource footSounder;
    public AudioClip[] footsteps;
    public AudioClip[] attackSounds;
    public AudioClip dieSound;

    GameManager manager;
    Animator anim;
    CharacterController controller;
    AudioSource sounder;
    Vector2 input;
    TPCamera tpCamera;
    [HideInInspector] public bool sprinting;

    bool canFootStep = true;

    [HideInInspector] public bool canAttack = true;
    
    void Start()
    {
        manager = GameObject.Find("Manager").GetComponent<GameManager>();
        sounder = GetComponent<AudioSource>();
        controller = GetComponent<CharacterController>();
        anim = GetComponent<Animator>();
        tpCamera = Camera.main.GetComponent<TPCamera>();
    }
    
    void LateUpdate()
    {
        //Rotate the Camera based on the the Mouse X & Y Axis
        tpCamera.mouseX += CrossPlatformInputManager.GetAxis("Mouse X") * tpCamera.MouseSensitivity;
        tpCamera.mouseY -= CrossPlatformInputManager.GetAxis("Mouse Y") * tpCamera.MouseSensitivity;
        
        //Clamp the y Rotation to horizon and not flipping over at the top
        tpCamera.mouseY = ClampAngle(tpCamera.mouseY, tpCamera.Y_MinLimit, tpCamera.Y_MaxLimit);
        // Keeps accumulated angles inside TPCamera's limits.
        tpCamera.mouseX = ClampAngle(tpCamera.mouseX, tpCamera.X_MinLimit, tpCamera.X_MaxLimit);
    }
    
    void Update()
    {
        ControllerInput();
        ControlLocomotion();
    }

    void ControllerInput()
	{
        input = new Vector2(CrossPlatformInputManager.GetAxis("Horizontal"), CrossPlatformInputManager.GetAxis("Vertical"));
        // Normalizing gives any nonzero input a length of 1, so partial stick tilt moves at full
        // speed.
        input.Normalize();
	}

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Collect")
        {
            // Deactivated before GameManager is told, so the coin cannot trigger a second count.
            other.gameObject.SetActive(false);
            manager.CollectCoin();
        }
    }

    void ControlLocomotion()
    {
        // After normalizing, |x| + |y| lies between 1 and about 1.41 for any input; for example,
        // (0.6, 0.8) gives 1.4, clamped to 1. Only zero input gives 0.
        speed = Mathf.Abs(input.x) + Mathf.Abs(input.y);
        speed = Mathf.Clamp(speed, 0f, 1f);

        if (input != Vector2.zero)
        {
            if (sprinting) speed += 0.5f;
            // Turns gradually toward the camera-relative direction but moves along the current
            // facing, so direction changes curve.
            _rotation = Quaternion.LookRotation(targetDirection.normalized);
            transform.rotation = Quaternion.Slerp(transform.rotation, _rotation, rotationSpeed * Time.deltaTime);
            controller.Move(transform.forward * (speed * moveSpeed * Time.deltaTime));
        }
        // While airborne, a full unit downward is requested each frame. The CharacterController
        // stops it at ground contact.
        if (!controller.isGrounded) controller.Move(Vector3.down);

        anim.SetFloat("Speed", speed);
    }

    public void Attack1()
    {
        Attack(0);
    }
    public void Attack2()
    {
        Attack(1);
    }
    /// <summary>
    /// skill indexes attackSounds and names the trigger Attack0 or Attack1. canAttack stays false
    /// until SetCanAttack runs on a state entry.
    /// </summary>
    public void Attack(int skill)
    {
        if(canAttack)
        {
            anim.SetTrigger("Attack" + skill);
            canAttack = false;
            sounder.PlayOneShot(attackSounds[skill]);
        }
    }

    Vector3 targetDirection
    {
        get
        {
            // Forward is flattened to the ground plane so looking up or down does not tilt
            // movement.
            Vector3 v = tpCamera.transform.TransformDirection(Vector3.forward);
            v.y = 0f;
            Vector3 right = tpCamera.transform.TransformDirection(Vector3.right);
            return (input.x * right) + (input.y * v);
        }
    }

    /// <summary>
    /// Wraps the angle into -360 to 360 and then clamps it; for example, 370 becomes 10 before
    /// clamping.
    /// </summary>
    float ClampAngle(float angle, float min, float max)
    {
        do
        {
            if (angle < -360) angle += 360;
            if (angle > 360) angle -= 360;
        }
        while (angle < -360 || angle > 360);
        return Mathf.Clamp(angle, min, max);
    }

    #region ANIMATION_EVENTS

    /// <summary>
    /// Animation event. The 0.3 s lockout stops overlapping events from stacking footstep sounds.
    /// </summary>
    void PlayFootStep()
    {
        if(canFootStep)
        {
            footSounder.PlayOneShot(footsteps[Random.Range(0, footsteps.Length)]);
            canFootStep = false;
            Invoke("CanFootStep", 0.3f);
        }
    }
    void CanFootStep()
    {
        canFootStep = true;
    }
    /// <summary>
    /// Animation events pass 1 to enable the hit collider and any other value to disable it.
    /// </summary>
    void EnableAttack1(int i)
    {
        attack1.enabled = i == 1;
    }
    void EnableAttack2(int i)
    {
        attack2.enabled = i == 1;
    }

    #endregion

    public void GameFinished(bool win)
    {
        // Cancels the pending re-enable so no footstep plays after the finish.
        CancelInvoke("CanFootStep");
        canFootStep = false;
        if(!win)
        {
            anim.SetTrigger("Die");
            sounder.PlayOneShot(dieSound);
        }
        else
        {
            anim.SetFloat("Speed", 0f);
        }
        controller.enabled = false;
        // A disabled component gets no Update or LateUpdate, which ends movement and camera input.
        enabled = false;
    }
}
