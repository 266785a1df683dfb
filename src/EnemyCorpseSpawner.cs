/*
 * Listens to the Enemy's OnWasHit, and once HP reaches zero it frees a corpse object and sets it
 * moving. The throw velocity comes from the hit direction. If there is no Enemy, the component
 * removes itself.
 */
using UnityEngine;
using UnityEngine.Events;
public class EnemyCorpseSpawner : MonoBehaviour
{
    [SerializeField] GameObject corpse;
    [SerializeField] float speed;
    [SerializeField] float boost;
    [SerializeField] Vector2 scaler;
    Enemy enemy;
    void Start()
    {
        enemy = GetComponent<Enemy>();
        if (enemy == null)
        {
            print("No enemy attached to " + name + ", destroying");
            Destroy(this);
            return;
        }
        enemy.OnWasHit.AddListener(OnWasHit);

        
    }

    void OnWasHit(int damage, CombatData.AttackDirection dir, bool fromAir)
    {
        print(enemy.HP);
        if (enemy.HP <= 0)
        {
            // Direction vector times speed, scaled per axis, then boost added upward: vector
            // (1,0), speed 5, scaler (1,1) and boost 3 give (5,3).
            Vector2 vel = CombatData.CombatDirToVector(dir);
            vel *= speed;
            vel = Vector2.Scale(vel, scaler);
            vel.y += boost;

            corpse.SetActive(true);
            // Unparenting keeps the corpse alive when the enemy is destroyed.
            corpse.transform.parent = null;
            StandardCorpse complicatedCorpse = corpse.GetComponent<StandardCorpse>();
            if (complicatedCorpse != null)
            {
                complicatedCorpse.dir = dir;
            }
            Rigidbody2D corpseBod = corpse.GetComponent<Rigidbody2D>();
            if (corpseBod != null)
            {
                corpseBod.velocity = vel;
            }
        }
    }
}
