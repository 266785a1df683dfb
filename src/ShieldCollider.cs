using UnityEngine;

/// <summary>
/// Blocks hits aligned with ShieldDirection: CombatData.DamageEntity stops such a hit here, so it
/// never reaches the enemy behind.
/// </summary>
public class ShieldCollider : MonoBehaviour
{
    public CombatData.AttackDirection ShieldDirection;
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
    }
}
