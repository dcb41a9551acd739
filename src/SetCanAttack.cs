using UnityEngine;

/// <summary>
/// Put this on the Animator states where attacking may start again. Entering such a state lets the
/// player attack again.
/// </summary>
public class SetCanAttack : StateMachineBehaviour
{
    Player plyr;
    void Awake()
	{
        plyr = FindObjectOfType<Player>();
	}
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        plyr.canAttack = true;
    }
}
