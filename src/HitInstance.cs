/*
 * Short-lived attack hitbox that destroys itself after a fixed number of physics steps.
 * SetupForPlayer links its OnHitSomething event to the owning player's recoil and must run before
 * any hit, because the trigger handler reads player for charge and grounded checks. When a
 * collider on either layer mask enters, it fires the recoil event, may give the player charge,
 * spawns a rotated effect and passes the hit to CombatData.DamageEntity. Entering any object
 * tagged Corpse also removes it, clears the saved death location and saves the game.
 */
using UnityEngine;
using UnityEngine.Events;

public class HitInstance : MonoBehaviour
{
    public CombatData.AttackDirection direction;

    private int timeAlive;
    public int duration = 5;

    public int damage = 5;

    [HideInInspector]
    public PlayerControllerPrototype player;

    public bool hitSomething = false;
    public bool giveCharge = true;

    public BoolEvent OnHitSomething;

    public LayerMask hitableLayer;
    public GameObject hitSomethingMainEffect;
    public LayerMask secondHitableLayer;
    public GameObject hitSomethingSecondaryEffect;

    public bool forceAirRecoil = false;


    private void Awake()
    {
        // Creates the event when none was serialized, so SetupForPlayer can add listeners.
        if (OnHitSomething == null)
            OnHitSomething = new BoolEvent();
    }

    void FixedUpdate()
    {
        // With duration 5, steps one to five raise timeAlive to 5 and the sixth step destroys the
        // object; return stops the counter after Destroy, which is deferred.
        if (timeAlive >= duration)
        {
            Destroy(this.gameObject);
            return;
        }
        timeAlive += 1;
    }

    public void SetupForPlayer(PlayerControllerPrototype _player)
    {
        if (OnHitSomething == null)
        {
            print("No Event, wat in tahrnation");
            return;
        }

        // Horizontal attacks register StartRecoilX and downward ones StartRecoilY; an Up attack
        // registers no listener, so it causes no recoil through this event.
        if (direction == CombatData.AttackDirection.Right || direction == CombatData.AttackDirection.Left)
        {
            OnHitSomething.AddListener(_player.StartRecoilX);
        }
        else if (direction == CombatData.AttackDirection.Down)
        {
            OnHitSomething.AddListener(_player.StartRecoilY);
        }

        player = _player;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // OR-ing the layer's bit leaves a mask unchanged only when that bit is already set, so an
        // object on layer 8 matches only if the mask includes bit 256.
        if (hitableLayer == (hitableLayer | 1 << collision.gameObject.layer) || secondHitableLayer == (secondHitableLayer | 1 << collision.gameObject.layer))
        {
            hitSomething = true;

            bool isPrimary = hitableLayer == (hitableLayer | 1 << collision.gameObject.layer);

            // Right passes true and Left passes false; Down passes false only for primary-layer
            // hits, and Up invokes nothing.
            if (direction == CombatData.AttackDirection.Right)
                OnHitSomething.Invoke(true);
            else if (direction == CombatData.AttackDirection.Left)
                OnHitSomething.Invoke(false);
            else if (direction == CombatData.AttackDirection.Down)
            {
                if(isPrimary) OnHitSomething.Invoke(false);
            }

            // Charge is given on every qualifying trigger entry, and only when the target has an
            // Enemy that allows charge and this hitbox allows it too.
            if(collision.GetComponent<Enemy>() != null && collision.GetComponent<Enemy>().giveCharge && giveCharge == true)
            {
                player.GiveCharge();
            }

            // Midpoint between this collider's closest point to the target's centre and the
            // target's closest point to this hitbox's centre.
            Vector2 hitPoint = (this.GetComponent<Collider2D>().ClosestPoint(collision.transform.position) + collision.ClosestPoint(this.transform.position)) * .5f;

            if (isPrimary == true && hitSomethingMainEffect != null)
            {
                float hitSomethingRotation = 0;

                // Right stays 0, Left 180, Up 90, and any other direction gets -90.
                if (direction == CombatData.AttackDirection.Left) hitSomethingRotation = 180;
                else if (direction == CombatData.AttackDirection.Up) hitSomethingRotation = 90;
                else if (direction != CombatData.AttackDirection.Right) hitSomethingRotation = -90;

                GameObject newHit = Instantiate(hitSomethingMainEffect, hitPoint, Quaternion.identity);
                newHit.transform.eulerAngles = new Vector3(0, 0, hitSomethingRotation);
                newHit.SetActive(true);
            }
            else
            {
                // Also reached by a primary hit when no main effect is set, so the secondary
                // effect then stands in, spawned at this hitbox's position rather than at
                // hitPoint.
                if (hitSomethingSecondaryEffect != null)
                {
                    float hitSomethingRotation = 0;

                    if (direction == CombatData.AttackDirection.Left) hitSomethingRotation = 180;
                    else if (direction == CombatData.AttackDirection.Up) hitSomethingRotation = 90;
                    else if (direction != CombatData.AttackDirection.Right) hitSomethingRotation = -90;

                    GameObject newHit = Instantiate(hitSomethingSecondaryEffect, this.transform.position, Quaternion.identity);
                    newHit.transform.eulerAngles = new Vector3(0, 0, hitSomethingRotation);
                    newHit.SetActive(true);
                }
            }

            // Passes the air flag as true when the player is not grounded or forceAirRecoil is
            // set, and the hit point relative to the target's position.
            CombatData.DamageEntity(
                collision.gameObject,
                direction,
                damage,
                true,
                !player.Grounded() || forceAirRecoil,
                hitPoint - (Vector2)collision.transform.position
            );
        }
        // Checked apart from the layer masks, so a corpse on any layer is removed.
        if(collision.gameObject.CompareTag("Corpse"))
        {
            Destroy(collision.gameObject);
            GameManager.instance.data.lastDeathPosition = Vector3.zero;
            GameManager.instance.data.lastDeathScene = null;
            GameManager.instance.SaveGame();
        }
    }
}
