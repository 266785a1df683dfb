/*
 * Runs a boss enemy as a state machine driven by its animator: Start hooks animator state-exit and
 * state-enter messages to OnStateExit and OnNullEnter. Each enter runs PickBehaviour, which picks
 * the next action from random rolls, ground contact, facing, horizontal distance to the player and
 * the last non-movement state, so the same attack is not repeated back to back. Each action method
 * plays a clip and sets `state`, and FixedUpdate reads that state to walk, land from jumps and
 * turn toward the player while idle. Exits of the shock and throw states spawn their shockwave or
 * projectile. Update starts the death once HP drops to zero, and the next animator enter finishes
 * it and reveals the item drop.
 */
using UnityEngine;

public class CrabBoss : MonoBehaviour
{
	private enum Crab_State
	{
		Idle,
		JumpStart,
		JumpStartHold,
		Jump,
		Walk,
		Turn,
		Attack,
		ShockAttack,
		ShockAttackEnd,
		ThrowAttack,
		ThrowAttackEnd,
		Dying,
		Dead
	}; 

	public Transform player;
	public GameObject crabObject;
	public GameObject itemDrop;
	private Crab_State state = Crab_State.Idle;
	[Header("Variables")]
	[SerializeField]
	private int idleCycles = 4;
	[Space(5)]
	public bool facingRight = true;
	[Space(5)]
	[SerializeField]
	private int walkCycles = 4;
	[SerializeField]
	private float walkSpeed = 5f;
	[Space(5)]
	[SerializeField]
	private int jumpHoldCycles = 4;
	[SerializeField]
	private float jumpSpeed = 5f;
	[Space(5)]
	[SerializeField]
	private float AttackRange = 5f;

	[SerializeField]
	private Vector2 groundOffset;
	[SerializeField]
	private Vector2 groundSize;
	
	[SerializeField]
	private LayerMask groundLayer;

	/// <summary>
	/// Walk direction for FixedUpdate, set by WalkToJumpAtPlayer from the player's side.
	/// </summary>
	private bool walkLeft;

	[SerializeField]
	private GameObject shockwave;
	[SerializeField]
	private Vector2 shockPoint;

	[SerializeField]
	private GameObject projectile;
	[SerializeField]
	private Vector2 projectilePoint;

	private int cyclesInState;

	/// <summary>
	/// Defaults to Idle, the first enum value, and afterwards holds the last state other than Idle,
	/// Walk or Turn seen by PickBehaviour.
	/// </summary>
	private Crab_State LastUniqueAttackState = new Crab_State();

	private Enemy enemyComp;

	private Animator anim;

	private Rigidbody2D rb;

	// Start is called before the first frame update
	void Start()
	{
		player = FindObjectOfType<PlayerControllerPrototype>().transform;
		anim = crabObject.GetComponent<Animator>();
		rb = GetComponent<Rigidbody2D>();
		enemyComp = GetComponent<Enemy>();
		foreach(AnimStateExitMessage message in anim.GetBehaviours<AnimStateExitMessage>()) {
			message.ExitMessage.AddListener(OnStateExit);
		}
		foreach(AnimStateEnterMessage message in anim.GetBehaviours<AnimStateEnterMessage>()) {
			message.EnterMessage.AddListener(OnNullEnter);
		}
		// Hidden until FinishDie activates it.
		itemDrop.SetActive(false);
	}

	// Update is called once per frame
	void Update()
	{
		if (player == null) {
			player = FindObjectOfType<PlayerControllerPrototype>().transform;
		}
		// The state check makes Die run once instead of restarting the death clip every frame.
		if(enemyComp.HP <= 0 && (state != Crab_State.Dying && state != Crab_State.Dead)) {
			Die();
		}
	}

	void FixedUpdate()
	{
		if(state == Crab_State.Walk) {
			if (walkLeft) {
				// Translate works in local axes, which a flipped scale does not reverse; at
				// walkSpeed 5 and a 0.02 s step it moves 0.1 units per step.
				transform.Translate(Vector2.left * walkSpeed *  Time.fixedDeltaTime);
			}
			else {
				transform.Translate(Vector2.right * walkSpeed *  Time.fixedDeltaTime);
			}
		}
		
		// Requiring non-rising velocity keeps the takeoff step, still touching ground, from ending
		// the jump at once.
		if (state == Crab_State.Jump && rb.velocity.y <= 0 && Grounded()) {
			Idle();
		}

		if (state == Crab_State.Idle && !FacingPlayer()) {
			FacePlayer();
		}
	}

	private void OnStateExit() {
		// Runs on every exit, so displacement that an animation gave the child is kept before any
		// spawn.
		ResetPosition();
		if(state == Crab_State.ShockAttack) {
		// The offset is scaled by lossyScale so a flip mirrors it: shockPoint (2, -1) with scale
		// (-1, 1) spawns at (-2, -1) from the root.
		GameObject wave = Instantiate(shockwave, (Vector2)transform.position + Vector2.Scale(shockPoint, transform.lossyScale), Quaternion.identity);
		wave.GetComponent<Shockwave>().goingRight = facingRight;
		// Moving to the End state here is what PickBehaviour records on the next enter.
		state = Crab_State.ShockAttackEnd;
		}

		if (state == Crab_State.ThrowAttack) {
			Projectile proj = Instantiate(projectile, (Vector2)transform.position + Vector2.Scale(projectilePoint, transform.lossyScale), Quaternion.identity).GetComponent<Projectile>();
			proj.velocity = (player.position - proj.transform.position).normalized;
			state = Crab_State.ThrowAttackEnd;
		}
	}

	private void OnNullEnter() {
		PickBehaviour();
	}


	public void PickBehaviour() {
		if (state == Crab_State.Dying) {
			FinishDie();
			return;
		}
		if (state == Crab_State.Dead) {
			Dead();
			return;
		}
		// Because OnStateExit already moved to ShockAttackEnd or ThrowAttackEnd, those are the
		// values recorded here.
		if(LastUniqueAttackState != state && state != Crab_State.Idle && state != Crab_State.Walk && state != Crab_State.Turn) {
			LastUniqueAttackState = state;
		}

		if (state == Crab_State.Idle) {
			if (!FacingPlayer()) {
				FacePlayer();
			}
			else if (Grounded()) {
				// Random.Range(0, 3) yields 0, 1 or 2, so this is a two-in-three chance, skipped
				// right after a jump.
				if (Random.Range(0, 3) >= 1 && LastUniqueAttackState != Crab_State.Jump) {
					WalkToJumpAtPlayer();
					return;
				}

				// A fresh two-in-three roll plus the player within AttackRange on x; a claw
				// straight after a claw becomes a jump.
				if (Random.Range(0, 3) <= 1 && Mathf.Abs(player.position.x - transform.position.x) <= AttackRange) {
					if (LastUniqueAttackState != Crab_State.Attack) {
						ClawAttack();
						return;
					}
					JumpAtPlayer();
				}
				else {
					// One-in-three shockwave, never twice in a row; otherwise an even split
					// between throw and jump.
					if (LastUniqueAttackState != Crab_State.ShockAttackEnd && Random.Range(0, 3) == 1) {
						ShockAttack();
						return;
					}
					else {
						if (Random.Range(0, 2) == 1) {
							ThrowAttack();
							return;
						}
						else {
							JumpAtPlayer();
						}
					}
				}
				
			}
			else {
				// Idle in the air switches to Jump so FixedUpdate can detect landing.
				JumpHold();
			}
		}
		else {

			// Finished non-walk states return to Idle on ground, while Walk keeps re-checking
			// whether the player is now in jump reach.
			if (Grounded() && state != Crab_State.Walk && state != Crab_State.Dying && state != Crab_State.Dying) {
				Idle();
			}
			else if (Grounded()) {
				//Take care for the walk
				print("Quo");
				WalkToJumpAtPlayer();
			}
			else {
				JumpHold();
			}
		}
	}

	

	public void ResetPosition() {
		// Moves the root to the animated child's position and zeroes the child's offset, so the
		// child's movement becomes the root's position.
		transform.position = crabObject.transform.position;
		crabObject.transform.localPosition = Vector3.zero;
	}


	bool Grounded() {
        Vector3 pos = transform.position;
		// Any of three casts from the offset point hitting groundLayer counts: one straight by
		// groundSize.y and two slanted out by ±groundSize.x.
		if(Physics2D.Linecast(pos + (Vector3)groundOffset, pos + (Vector3)groundOffset + new Vector3(0, groundSize.y), groundLayer) 
		|| Physics2D.Linecast(pos + (Vector3)groundOffset, pos + (Vector3)groundOffset + new Vector3(groundSize.x, 0) + new Vector3(0, groundSize.y), groundLayer)
		|| Physics2D.Linecast(pos + (Vector3)groundOffset, pos + (Vector3)groundOffset + new Vector3(-groundSize.x, 0) + new Vector3(0, groundSize.y), groundLayer)){
			
			return true;
			}

		return false;
	}

	void FacePlayer() {
		if (player.position.x > transform.position.x) {
			if (!facingRight) {
				Turn();
			}
		}
		else {
			if (facingRight) {
				Turn();
			}
		}
	}

	void JumpAtPlayer() {

		// Airtime of a jump launched at jumpSpeed under gravity g = gravityScale·9.8 is 2v/g;
		// jumpSpeed 5 and scale 1 give about 1.02 s.
		float time2Jump = jumpSpeed/(rb.gravityScale * 9.8f) * 2;
		// Horizontal speed to land on the player's x, capped at walkSpeed: 3 units away gives
		// about 2.94.
		float xSpeed = Mathf.Clamp((player.position.x - transform.position.x) / time2Jump, -walkSpeed, walkSpeed);
		rb.velocity = new Vector2(xSpeed, rb.velocity.y);
		Jump();
	}

	void WalkToJumpAtPlayer() {

		float time2Jump = jumpSpeed/(rb.gravityScale * 9.8f) * 2;
		float ditance = player.position.x - transform.position.x;
		float xSpeed = Mathf.Clamp(ditance / time2Jump, -walkSpeed, walkSpeed);
		// Clamped and raw speeds, rounded to tenths, differ only when the cap applied: 8 units
		// away gives a raw 7.84 against 5, so the crab walks instead.
		if (Mathf.Round(xSpeed * 10) != Mathf.Round((ditance) / (time2Jump) * 10)) {
			Walk();
			// Walks toward the player's side, whichever way it faces.
			walkLeft = ditance < 0;
		}
		else {
		JumpAtPlayer();
		}
	}

	void FinishDie() {
		print("Oh my god, they killed Crabby!");
		// Turns off contact damage once the death clip has run.
		GetComponent<DamagingCollider>().enabled = false;
		itemDrop.SetActive(true);
		Dead();
	}

	public void Die() {
		anim.Play("BigCrab_Death");
		state = Crab_State.Dying;
	}

	private void Dead() {
		anim.Play("BigCrab_Dead");
		state = Crab_State.Dead;
	}

	private void Idle() {
		anim.Play("BigCrab_Idle");
		state = Crab_State.Idle;
	}

	private void Walk() {
		anim.Play("BigCrab_Walk");
		state = Crab_State.Walk;
	}

	private void Turn() {
		anim.Play("BigCrab_Turn");
		state = Crab_State.Turn;
		// Negating scale x mirrors the sprite, and facingRight is re-derived from the sign.
		transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
		facingRight = transform.localScale.x > 0;
	}

	private void JumpWarmup() {
		anim.Play("BigCrab_JumpStart");
		state = Crab_State.JumpStart;
	}

	private void JumpWarmupHold() {
		anim.Play("BigCrab_JumpStart_Hold");
		state = Crab_State.JumpStartHold;
	}

	private void Jump() {
		anim.Play("BigCrab_Jump");
		state = Crab_State.Jump;
		// Keeps the x velocity that JumpAtPlayer set; JumpHold only changes state and gives no
		// impulse.
		rb.velocity = new Vector2(rb.velocity.x, jumpSpeed);
	}

	private void JumpHold() {
		anim.Play("BigCrab_Jump");
		state = Crab_State.Jump;
	}

	private void ClawAttack() {
		anim.Play("BigCrab_Attack");
		state = Crab_State.Attack;
	}

	private void ShockAttack() {
		anim.Play("BigCrab_Attack_Shock");
		state = Crab_State.ShockAttack;
	}

	private void ShockAttack2() {
		anim.Play("BigCrab_Attack_Shock2");
		state = Crab_State.ShockAttackEnd;
	}

	private void ThrowAttack() {
		anim.Play("BigCrab_Dig");
		state = Crab_State.ThrowAttack;
	}

	private void ThrowAttackEnd() {
		anim.Play("BigCrab_Throw");
		state = Crab_State.ThrowAttackEnd;
	}

	private bool FacingPlayer() {
		// A player at exactly the same x counts as being on the left.
		if (player.position.x > transform.position.x) {
			if (!facingRight) {
				return false;
			}
		}
		else {
			if (facingRight) {
				return false;
			}
		}
		return true;
	}

	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.red;
		
		Gizmos.DrawLine((Vector2)transform.position + groundOffset, (Vector2)transform.position + groundOffset + new Vector2(0, groundSize.y));
        Gizmos.DrawLine((Vector2)transform.position + groundOffset + new Vector2(groundSize.x, 0), (Vector2)transform.position + groundOffset + new Vector2(groundSize.x, groundSize.y));
        Gizmos.DrawLine((Vector2)transform.position + groundOffset + new Vector2(-groundSize.x, 0), (Vector2)transform.position + groundOffset + new Vector2(-groundSize.x, groundSize.y));

		Gizmos.color = Color.blue;
		Gizmos.DrawLine(transform.position, transform.position + Vector3.right * AttackRange);

		Gizmos.DrawWireSphere((Vector2)transform.position + Vector2.Scale(shockPoint, transform.lossyScale), 0.76f);
		Gizmos.DrawWireSphere((Vector2)transform.position + Vector2.Scale(projectilePoint, transform.lossyScale), 0.58f);
	} 
}
