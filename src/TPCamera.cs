using UnityEngine;

/// <summary>
/// The third-person camera. Player adds the look input to mouseX and mouseY and clamps them to the
/// limits here; each LateUpdate the camera turns by those angles and keeps behind the player at
/// distance.
/// </summary>
public class TPCamera : MonoBehaviour
{
    public float MouseSensitivity = 2f;
    public float X_MinLimit = -360f;
    public float X_MaxLimit = 360f;
    public float Y_MinLimit = -40f;
    public float Y_MaxLimit = 80f;
    public float distance = 5f;

    [HideInInspector] public float mouseX;
    [HideInInspector] public float mouseY;

    Transform target;

    void Awake()
    {
        target = GameObject.FindWithTag("Player").transform;
    }

    void LateUpdate()
    {
        transform.rotation = Quaternion.Euler(mouseY, mouseX, 0);
        transform.position = target.position - transform.forward * distance;
    }
}
