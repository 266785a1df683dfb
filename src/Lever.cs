/*
 * Lever driven by hits: it needs an Enemy and an Animator on the same object and listens to the
 * Enemy's OnWasHit.
 */
using UnityEngine;

public class Lever : MonoBehaviour
{

    public bool flipped = false;

    [SerializeField]
    private bool multiFlip;

    [HideInInspector]
    public Animator anim;

    private Enemy enemy;

    private void Awake()
    {
        enemy = GetComponent<Enemy>();
        enemy.OnWasHit.AddListener(UpdateLever);
        anim = GetComponent<Animator>();
    }


    void Update()
    {
    }

    public virtual void UpdateLever(int damage, CombatData.AttackDirection dir, bool IForgetWhatThisBoolWasFor)
    {
        // The first hit always flips it on; later hits toggle it only when multiFlip is set,
        // otherwise it stays flipped.
        if (flipped == false)
            flipped = true;
        else if (multiFlip == true)
            flipped = false;
        anim.SetBool("flipped",flipped);
    }

}
