/*
 * Spawns an effect at the enemy's position on each hit, turned to face the attack direction. It
 * finds the Enemy on the same object if none is assigned.
 */
using UnityEngine;
using UnityEngine.Events;
public class EnemyEffectOnHit : MonoBehaviour
{
    [SerializeField] GameObject effect;
    public Enemy enemy;
    void Start()
    {
        if (enemy == null)
        {
            enemy = GetComponent<Enemy>();
            if (enemy == null) print("No Enemy component on " + gameObject.name + ". How do you expect to use Hit Effects without something to hit?");
        }
        if (enemy != null)
        {
            enemy.OnWasHit.AddListener(OnWasHit);
        }
        
    }

    void OnWasHit(int damage, CombatData.AttackDirection dir, bool fromAir)
    {

        // Right keeps 0, Left is 180, Up is 90, and every other direction falls through to -90.
        float rot = 0;
        if (dir == CombatData.AttackDirection.Left)
        {
            rot = 180;

        }
        else if (dir == CombatData.AttackDirection.Up)
        {
            rot = 90;
        }
        else if (dir != CombatData.AttackDirection.Right)
        {
            rot = -90;
        }

        // The copy is not parented, so it outlives the enemy.
        GameObject newEffect = Instantiate(effect, transform.position, Quaternion.identity);
        newEffect.transform.eulerAngles = new Vector3(0, 0, rot);
        // Activating the copy lets the effect template itself stay inactive.
        newEffect.SetActive(true);
        
    }
}
