/*
 * Enemy keeps hit points and lowers them on each hit unless damage is disabled or it is
 * invulnerable. It flashes its sprite white on a hit and raises OnWasHit for listeners such as
 * corpse, save and effect components. HP is changed before the event fires, so listeners read the
 * HP left after the hit. When destroyOnDeath is set and HP is zero or less, the event fires first
 * and then the object is destroyed.
 */
using UnityEngine;
using UnityEngine.Events;

public class WasHitEvent : UnityEvent<int, CombatData.AttackDirection, bool>
{

}

public class Enemy : MonoBehaviour
{
    public bool destroyOnDeath;
    public bool canTakeDamage = true;
    /// <summary>
    /// When set, every hit removes exactly 1 HP whatever the amount.
    /// </summary>
    public bool capDamage = false;

    [SerializeField] int maxHP = 10;
    public bool isInvulnerable = false;
    public int HP;
    public bool giveCharge = true;
    SpriteRenderer sprite;
    
    public bool flashWhiteOnHit = true;
    
    
    
    
    public WasHitEvent OnWasHit = new WasHitEvent();
    // Start is called before the first frame update
    void Start()
    {
        // HP starts full on Start, so setting HP in the inspector has no effect.
        HP = maxHP;
        sprite = GetComponent<SpriteRenderer>();
    }

    public void TakeDamage(int amount, CombatData.AttackDirection direction, bool fromAir = false)
    {
        if (canTakeDamage && !isInvulnerable)
        {
            if (capDamage)
            {
                // Example: amount 5 with HP 10 gives 9, not 5.
                HP--;
            }
            else
            {
                HP -= amount;
            }

            
        }

        

        // The flash checks only isInvulnerable, so it still plays when canTakeDamage is false.
        if (flashWhiteOnHit && sprite != null && !isInvulnerable)
        {
            FlashColor.CreateFlashColor(sprite, 8, 8, Color.white);
        }

        if (destroyOnDeath)
        {
            // At zero or below the event fires even if isInvulnerable is set.
            if (HP <= 0)
            {
                OnWasHit.Invoke(amount, direction, fromAir);
                Destroy(gameObject);
            }
            
            else
            {
                if (!isInvulnerable)
                {
                    OnWasHit.Invoke(amount, direction, fromAir);
                }
            }
        }
        else
        {
            if (!isInvulnerable)
            {
                OnWasHit.Invoke(amount, direction, fromAir);
            }
        }

        
    }
}
