/*
 * Spawns a copy of the assigned enemy at this object's position. It attaches an OnDestroyLink that
 * points back to this spawner.
 */
using UnityEngine;

public class EnemySpawner : MonoBehaviour
{
    [SerializeField] public GameObject enemy;
    [SerializeField] Animator anim;
    private void OnEnable()
    {
    }

    
    public void SpawnAndDie()
    {
        GameObject enem = Instantiate(enemy, transform.position, Quaternion.identity);
        
        OnDestroyLink od = enem.AddComponent(typeof(OnDestroyLink)) as OnDestroyLink;

        od.linkedObject = gameObject;

    }
}
