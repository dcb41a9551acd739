/*
 * A UI element that keeps the player's sprint flag on while the pointer is over it. Player adds
 * 0.5 to its speed while the flag is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PlayerSprint : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	Player playerScript;
	void Awake()
	{		
        // Needs an object tagged Player with a Player component.
        playerScript = GameObject.FindWithTag("Player").GetComponent<Player>();
	}
    // When highlighted with mouse.
    public void OnPointerEnter(PointerEventData data)
    {
        playerScript.sprinting = true;
    }

    // When stopped highlighting with mouse.
    public void OnPointerExit(PointerEventData data)
    {
        playerScript.sprinting = false;
    }
}
