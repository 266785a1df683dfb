/*
 * Saves an enemy's death under its name plus the scene name. On Start, an enemy already in the
 * save set is destroyed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class EnemyDiePermanent : MonoBehaviour
{
    [SerializeField] Enemy enemy;
    public string myName;
    public bool useGameobjectName;

    string uniqueName;
    // Start is called before the first frame update
    void Start()
    {
        if (useGameobjectName) myName = gameObject.name;

        
        // The scene suffix keeps enemies with the same name in different scenes apart.
        uniqueName = myName + "_" + SceneManager.GetActiveScene().name;

        if (GameManager.instance.data.genericSaveBool.Contains(uniqueName))
        {
            Destroy(gameObject);
        }


        enemy.OnWasHit.AddListener(OnHit);
    }

    void OnHit(int damage, CombatData.AttackDirection dir, bool fromAir)
    {
        if (enemy.HP <= 0)
        {
            // The check keeps the save set free of duplicates.
            if (!GameManager.instance.data.genericSaveBool.Contains(uniqueName))
            {
                GameManager.instance.data.genericSaveBool.Add(uniqueName);
            }
        }
    }
}
