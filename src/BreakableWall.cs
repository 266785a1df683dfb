/*
 * Receives directional hits from CombatData.DamageEntity and decides for each hit whether it
 * counts against hitsToBreak. Start must run before any hit, since it builds the save key that
 * both its own load check and the break in GetHit read.
 */
using UnityEngine;

/// <summary>
/// Wall that counts qualifying hits and destroys itself when hitsToBreak reaches zero; with
/// saveBroken, the broken state is saved, keyed by name and scene.
/// </summary>
public class BreakableWall : MonoBehaviour
{
    public bool directionExclusive;
    public CombatData.AttackDirection direction;
    public int hitsToBreak;
    [SerializeField]private GameObject effectOnHit;
    public bool saveBroken;
    [SerializeField]public string myName;
    /// <summary>
    /// Built in Start from myName and the active scene's name, so two walls with the same myName in
    /// one scene share one saved entry.
    /// </summary>
    private string uniqueName;

    // Start is called before the first frame update
    void Start()
    {
        uniqueName = myName + "_breakableDoor_" + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        if (GameManager.instance.data.genericSaveBool.Contains(uniqueName))
        {
            Destroy(gameObject);
        }
    }

    public void GetHit(CombatData.AttackDirection dir)
    {
        bool speshal = false;
        // Exclusive walls count only hits that align with direction, and Directionless on either
        // side always aligns. Other walls count every hit that does not align, plus any hit where
        // either side is Directionless. Example with direction Horizontal: a Left hit counts only
        // when exclusive, an Up hit counts only when not, and a Directionless hit counts either
        // way.
        if (directionExclusive)
        {
            speshal = CombatData.DirectionsAlign(dir, direction);
        }
        else
        {
            speshal = !CombatData.DirectionsAlign(dir, direction);
            if (!speshal)
            {
                if (dir == CombatData.AttackDirection.Directionless || direction == CombatData.AttackDirection.Directionless) 
                {
                    speshal = true;
                }
            }
        }

        if (speshal)
        {
            hitsToBreak -= 1;
            if (effectOnHit != null)
            {
                var effect = Instantiate(effectOnHit, this.transform.position, effectOnHit.transform.rotation);
                effect.transform.rotation = Quaternion.LookRotation(CombatData.CombatDirToVector(CombatData.OppositeAttackDirection(dir)), Vector3.up) * Quaternion.AngleAxis(90, Vector3.up);
                effect.SetActive(true);
            }
        }
        // Checked on every hit, counted or not, so a wall whose hitsToBreak starts at zero or
        // below breaks on its first hit.
        if(hitsToBreak <= 0)
        {
            if (GameManager.instance.data.genericSaveBool.Contains(uniqueName))
            {
                print("Door has already been destroyed. Something is screwy here...");
            }
            else if (saveBroken)
            {
                GameManager.instance.data.genericSaveBool.Add(uniqueName);
            }
            Destroy(this.gameObject);
        }
    }
}
