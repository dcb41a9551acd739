/*
 * Reopens the player's attacks whenever the animator enters the state this behaviour is attached
 * to, undoing the lock set by Player.Attack.
 */
using UnityEngine;

public class SetCanAttack : StateMachineBehaviour
{
    Player player;
    void Awake()
	{
        player = FindObjectOfType<Player>();
	}
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        player.canAttack = true;
    }
}
