using UnityEngine;

/// <summary>
/// Corpse of an enemy; EnemyCorpseSpawner hands it the direction of the killing blow.
/// </summary>
public class StandardCorpse : MonoBehaviour
{
    public CombatData.AttackDirection dir;
}
