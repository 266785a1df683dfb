using UnityEngine;

/// <summary>
/// A shield that gives way: each blocked hit counts hitsToBreak down, and at 0 it turns itself off
/// so CombatData.DamageEntity lets later hits through to the enemy.
/// </summary>
public class ShieldColliderBreakable : MonoBehaviour
{
    public CombatData.AttackDirection ShieldDirection;
    [SerializeField] private int hitsToBreak = 3;
    [SerializeField] private GameObject effectOnHit;

    public void GetHit(CombatData.AttackDirection dir, Vector2? relativeHitpoint)
    {
        if (effectOnHit != null)
        {
            // The hit point is given relative to this object; without one the effect spawns at
            // the shield's position.
            Vector2 hitPoint = (Vector2)transform.position + relativeHitpoint.GetValueOrDefault();
            GameObject effect = Instantiate(effectOnHit, hitPoint, effectOnHit.transform.rotation);
            effect.SetActive(true);
        }
        hitsToBreak -= 1;
        if (hitsToBreak <= 0)
        {
            enabled = false;
        }
    }
}
