/*
 * Holds the shared attack-direction rules and the single entry point that applies a hit to
 * whatever combat components a GameObject carries. DamageEntity uses DirectionsAlign to decide
 * whether a shield blocks a hit. BreakableWall uses the same helpers to count hits and to orient
 * its hit effect.
 */
using UnityEngine;

public static class CombatData
{
    public enum AttackDirection
    { Directionless, Up, Down, Left, Right, Horizontal, Vertical };

    public static void DamageEntity(GameObject entity, AttackDirection dir, int damage =1, bool checkChildren = false, bool fromAir = false, Vector2? relativeHitpoint = null)
    {
        if (checkChildren)
        {
            // Only direct children are hit, since each child is called with checkChildren false.
            for(int i = 0; i < entity.transform.childCount; i += 1)
            {
                DamageEntity(entity.transform.GetChild(i).gameObject, dir, damage, false, fromAir, relativeHitpoint);
            }
        }
        if(entity.activeInHierarchy == false)
        {
            return;
        }
        // An enabled shield facing the attack absorbs the hit and returns, so an enemy, wall or
        // prop on the same object takes nothing. A shield that does not align lets the hit
        // through.
        var hit = entity.GetComponent<ShieldCollider>();
        if (hit != null && hit.enabled)
        {
            if (DirectionsAlign(hit.ShieldDirection, dir))
            {
                hit.GetHit(dir, relativeHitpoint);
                return;
            }
        }
        var hit2 = entity.GetComponent<ShieldColliderBreakable>();
        if (hit2 != null && hit2.enabled)
        {
            if (DirectionsAlign(hit2.ShieldDirection, dir))
            {
                hit2.GetHit(dir, relativeHitpoint);
                return;
            }
        }
        // These checks do not return, so an object with several of these components receives the
        // hit on each one.
        var enemy = entity.GetComponent<Enemy>();
        if (enemy != null)
        {
            enemy.TakeDamage(damage, dir, fromAir);
        }
        var wall = entity.GetComponent<BreakableWall>();
        if(wall != null)
        {
            wall.GetHit(dir);
        }
        var dummyProp = entity.GetComponent<DestructibleProp>();
        if(dummyProp != null)
        {
            dummyProp.DestroyProp();
        }
    }

    /// <summary>
    /// Symmetric: Directionless matches anything, Horizontal matches Left and Right, and Vertical
    /// matches Up and Down. Any other unequal pair fails, such as Left with Right or Horizontal
    /// with Vertical.
    /// </summary>
    public static bool DirectionsAlign(AttackDirection dir1, AttackDirection dir2)
    {
        if (dir1 == dir2) return true;
        if (dir1 == AttackDirection.Directionless || dir2 == AttackDirection.Directionless) return true;
        if(dir1 == AttackDirection.Horizontal)
        {
            if (dir2 == AttackDirection.Left || dir2 == AttackDirection.Right) return true;
        }
        if (dir2 == AttackDirection.Horizontal)
        {
            if (dir1 == AttackDirection.Left || dir1 == AttackDirection.Right) return true;
        }
        if (dir1 == AttackDirection.Vertical)
        {
            if (dir2 == AttackDirection.Up || dir2 == AttackDirection.Down) return true;
        }
        if (dir2 == AttackDirection.Vertical)
        {
            if (dir1 == AttackDirection.Up || dir1 == AttackDirection.Down) return true;    
        }
        return false;
    }

    public static Vector2 CombatDirToVector(AttackDirection dir)
    {
        if(dir == AttackDirection.Directionless) 
            return Vector2.zero;
        // Axis values map to one side: Vertical gives up and Horizontal gives left.
        if(dir == AttackDirection.Up || dir == AttackDirection.Vertical)
            return Vector2.up;
        if(dir == AttackDirection.Down) 
            return Vector2.down;
        if(dir == AttackDirection.Left|| dir == AttackDirection.Horizontal) 
            return Vector2.left;
        if (dir == AttackDirection.Right)
            return Vector2.right;
        return Vector2.zero;
    }

    public static AttackDirection OppositeAttackDirection(AttackDirection dir)
    {
        if (dir == AttackDirection.Up)
            return AttackDirection.Down;
        if (dir == AttackDirection.Down)
            return AttackDirection.Up;
        if (dir == AttackDirection.Left)
            return AttackDirection.Right;
        if (dir == AttackDirection.Right)
            return AttackDirection.Left;
        // Axis values map to themselves, and Directionless maps to Directionless.
        if (dir == AttackDirection.Horizontal || dir == AttackDirection.Vertical)
            return dir;

        return AttackDirection.Directionless;
    }
}
