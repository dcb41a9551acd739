using UnityEngine;

/// <summary>
/// Put this on the enemy prefab. A hit by one of the player's attack colliders kills the enemy: the
/// manager gets its position, and the enemy is deactivated so that the pool can reuse it.
/// </summary>
public class Enemy : MonoBehaviour
{
    GameManager manager;
    Player player;

    void Awake()
    {
        manager = GameObject.Find("Manager").GetComponent<GameManager>();
        player = GameObject.FindWithTag("Player").GetComponent<Player>();
    }

    void OnTriggerEnter(Collider other)
    {
        if (other == player.attack1 || other == player.attack2)
        {
            manager.KilledEnemy(transform.position);
            gameObject.SetActive(false);
        }
    }
}
