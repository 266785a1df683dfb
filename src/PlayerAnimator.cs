/*
 * Drives the player's Animator, particle effects and sounds each frame from the controller and
 * player state objects. Update picks one animation state name through a priority chain (lying
 * down, the kneel delay after it, bench rest, momentum mode, attacks, then normal ground and air
 * movement). It hands that name to SwitchStateTo, which calls Play only when the name changes, or
 * to SetStateTo, which restarts the state from time zero on every call. It then toggles dust, dash
 * and wall effects, plays footsteps by watching the animation's normalized time wrap, and plays
 * landing and jump sounds. The last-frame fields are written at the end of Update so the next
 * frame can detect edges.
 */
using UnityEngine;

public class PlayerAnimator : MonoBehaviour
{
    [SerializeField] PlayerStatesPrototype pState;
    [SerializeField] PlayerControllerPrototype controller;
    [SerializeField] Animator anim;

    [SerializeField] float stepTime = 0.25f;
    [SerializeField] float sprintStepTime = 0.25f;

    private bool finishedRunstart = false;
    /// <summary>
    /// Holds the exact name passed to anim.Play, so each value must match a state on the Animator's
    /// base layer.
    /// </summary>
    public string currentState = "Idle";
    private string stateLastFrame = "Idle";


    [Header("FX management")]
    [SerializeField] ParticleSystem activeWalkEffect;
    [SerializeField] ParticleSystem activeRunEffect;
    [SerializeField] ParticleSystem dashEffect;
    [SerializeField] ParticleSystem wallDashEffect;
    /// <summary>
    /// Seconds the run effect keeps emitting after leaving the ground in momentum mode; currentSkid
    /// counts time since the last grounded frame.
    /// </summary>
    [SerializeField] float runSkid;
    private float currentSkid;

    [Header("Audio management")]
    [SerializeField] AudioClip[] stepSounds;
    /// <summary>
    /// Last frame's normalized time modulo the step length; Update sets it to 2 outside Run and
    /// Sprint.
    /// </summary>
    float stepTimeTracker;
    [SerializeField] AudioSource soundSource;
    [SerializeField] AudioClip landSound;
    [SerializeField] AudioClip dashSound;
    [SerializeField] AudioClip jumpSound;
    bool groundedLastFrame;
    bool dashingLastFrame;
    bool lyingDown;
    bool climbingLastFrame;

    /// <summary>
    /// Alternates between 0 and 1 to pick Attack_Ground_0 or Attack_Ground_1.
    /// </summary>
    int attackIndex;
    int attackTempLastFrame;
    /// <summary>
    /// Captured when an attack starts and kept across frames, so the attack animation follows the
    /// starting input rather than the current one.
    /// </summary>
    bool attackStartGround;
    int attackStartDirection;


    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// Set to one third of a second while lying down, then counted down during Kneel.
    /// </summary>
    float arbitTimer;


    // Update is called once per frame
    void Update()
    {
        // The absolute value makes left and right movement drive the blend the same way.
        anim.SetFloat("XSpeed", Mathf.Abs(controller.rb.velocity.x));

        AnimatorStateInfo animState = anim.GetCurrentAnimatorStateInfo(0);
        // True only while a ground attack is current, its first play-through has not finished
        // (normalized time at most 1), and no input other than attack is held; any other input
        // ends it early.
        pState.inAttackAnimation = animState.normalizedTime <= 1 && ((currentState == "Attack_Ground_0" || currentState == "Attack_Ground_1") && (controller.input.AnyInputExcept(InputRefs.Actions.Attack) == false));
        // Resetting to 0 means the next attack flips it to 1, so a fresh combo opens with
        // Attack_Ground_1 and a second press gives Attack_Ground_0.
        if (pState.inAttackAnimation == false && (currentState != "Attack_Ground_0" && currentState != "Attack_Ground_1"))
            attackIndex = 0;
        if (pState.lyingDown)
        {
            // SetStateTo restarts at time zero on each frame the flag is set.
            SetStateTo("LyingDown");
            arbitTimer = 1f / 3f;
        }
        else if ((currentState == "LyingDown" || currentState == "Kneel") && (arbitTimer > 0 && controller.onBench == false)) //arbitrary timer wait before going back to normal to give animations time to play at least a bit
        {
            // Because currentState is now Kneel, this branch keeps matching until arbitTimer
            // reaches zero; at 60 fps that is about 20 frames. Sitting on a bench skips it.
            SwitchStateTo("Kneel");
            arbitTimer -= Time.deltaTime;
        }
        else if (controller.onBench)
        {
            SetStateTo("Rest");
        }
        else
        {
            // Any kneel time left over is cleared once normal movement is chosen.
            arbitTimer = 0;

            //when there's a mode that needs the player to be locked in an animation
            if (pState.momentumMode)
            {
                if (controller.Grounded()) //Grounded
                {
                    if (controller.groundDashing || controller.airDashing)
                    {
                        SwitchStateTo("Dash");
                    }
                    else
                    {
                        if (pState.momentumSkidding)  // For skidding state
                        {
                            SwitchStateTo("HalfSize");
                        }
                        else
                        {
                            SwitchStateTo("Sprint");
                        }
                    }
                }
                else
                {
                    if (controller.groundDashing || controller.airDashing)
                    {
                        SwitchStateTo("Dash");
                    }
                    else
                    {
                        if (pState.wallClimbing)
                        {

                            // On a wall, rising shows Walldash and anything else WallSlide.
                            if (controller.rb.velocity.y > 0)
                            {
                                SwitchStateTo("Walldash");
                            }
                            else
                            {
                                SwitchStateTo("WallSlide");
                            }
                        }
                        else
                        {
                            // With jumpSpeed 20, upward speed above 15 is Jump. In momentum mode
                            // any downward speed is Fall, and 0 to 15 is FallStart.
                            if (controller.rb.velocity.y > controller.jumpSpeed * 0.75f)
                            {
                                SwitchStateTo("Jump");
                            }
                            else if (controller.rb.velocity.y < 0)
                            {
                                SwitchStateTo("Fall");
                            }
                            else
                            {
                                SwitchStateTo("FallStart");
                            }
                        }
                    }
                }
            }
            else if (pState.inAttackAnimation || (controller.attackTemperature != 0 && pState.quickStepping == false)) 
            {
                // This branch runs while a ground attack plays, or while attackTemperature is
                // nonzero and no quick step is active.
                if(controller.input.attackDowned || controller.attackBuffered)
                {
                    // A new attack is accepted only at the two ends of the temperature range; with
                    // attackCooldown 10 that means a temperature of 9 or more, or exactly 0.
                    if(controller.attackTemperature >= controller.attackCooldown - 1 || controller.attackTemperature == 0)
                    {
                        // Rounds the vertical axis to 1 (up), -1 (down) or 0; an input of 0.4
                        // rounds to 0 and counts as neutral.
                        attackStartDirection = Mathf.RoundToInt(controller.input.movementAxis.y);
                        attackStartGround = controller.Grounded();

                        if (attackIndex == 0)
                        {
                            attackIndex = 1;
                        }
                        else
                        {
                            attackIndex = 0;
                        }

                        if (attackStartGround) //Attack  
                        {
                            // A grounded up attack uses the air-up animation.
                            if (attackStartDirection == 1)
                            {
                                SetStateTo("Attack_Air_up_" + 0);
                            }
                            else
                            {
                                SwitchStateTo("Attack_Ground_" + attackIndex);
                            }
                        }
                        else if (attackStartDirection == -1) // Downward attack in air
                        {
                            SwitchStateTo("Attack_Air_down_" + 0);  
                        }
                        else //Upwards attack anim in air
                        {
                            SetStateTo("Attack_Air_up_" + 0);
                        }
                    }
                }
                // Repeats the choice on every frame in this branch, including the press frame,
                // from the stored start direction and ground flag.
                if (attackStartGround) //Attack  
                {
                    if (attackStartDirection == 1)
                    {
                        SetStateTo("Attack_Air_up_" + 0);
                    }
                    else
                    {
                        SwitchStateTo("Attack_Ground_" + attackIndex);
                    }
                }
                else if (attackStartDirection == -1) // Downward attack in air
                {
                    SwitchStateTo("Attack_Air_down_" + 0);
                }
                else if (attackStartDirection == 1) //Upwards attack anim in air
                {
                    SetStateTo("Attack_Air_up_" + 0);
                }
                else
                {
                    // A neutral attack in the air falls back to the current ground attack
                    // animation.
                    SwitchStateTo("Attack_Ground_" + attackIndex);
                }
            }
            else
            {
                if (controller.Grounded()) //Grounded
                {
                    if (pState.quickStepping)
                    {
                        SwitchStateTo("QuickStep_Back");
                    }
                    else
                    {
                        // Run is shown only when the rounded horizontal speed equals walkSpeed
                        // exactly. With walkSpeed 8, a speed of 7.6 rounds to 8 and runs, while 4
                        // shows Idle.
                        if (Mathf.Round(Mathf.Abs(controller.rb.velocity.x)) == controller.walkSpeed)  // For running state
                        {
                        
                            // RunStart plays first; Run takes over once RunStart's normalized time
                            // reaches 1, and otherwise the current state is left alone.
                            if(stateLastFrame != "RunStart" && stateLastFrame != "Run")
                            {  
                                SwitchStateTo("RunStart");
                            }
                            else if (animState.normalizedTime >= 1 && stateLastFrame == "RunStart")
                            {
                                SwitchStateTo("Run");
                            }
                            
                        }
                        else
                        {
                            SwitchStateTo("Idle");
                        }
                    }
                    
                }
                else
                {
                    if (pState.wallSliding)
                    {
                        SwitchStateTo("WallSlide");
                    }
                    else
                    {
                        // Unlike momentum mode, Fall needs a downward speed beyond 0.75 of
                        // fallSpeed; everything between that and 0.75 of jumpSpeed is FallStart.
                        if (controller.rb.velocity.y > controller.jumpSpeed * 0.75f)
                        {
                            SwitchStateTo("Jump");
                        }
                        else if (controller.rb.velocity.y < -controller.fallSpeed * 0.75f)
                        {
                            SwitchStateTo("Fall");
                        }
                        else
                        {
                            SwitchStateTo("FallStart");
                        }
                    }
                    
                }
            }
        }

        //for turning on/off random FX
        if (pState.momentumMode == false)
        {
            // Outside momentum mode the run effect is off, and walk dust shows only when grounded
            // and moving faster than 0.1.
            activeRunEffect.Stop();

            if (controller.Grounded() && Mathf.Abs(controller.rb.velocity.x) > 0.1f)
            {
                // Checking isEmitting avoids calling Play again on every frame.
                if(activeWalkEffect.isEmitting == false)
                {
                    activeWalkEffect.Play();
                }
            }
            else
            {
                activeWalkEffect.Stop();
            }
        }
        else
        {
            if(controller.airDashing || controller.groundDashing)
            {
                activeWalkEffect.Stop();
                // The dash effect and sound fire only on the first dashing frame, using the flag
                // saved at the end of the last Update.
                if(dashingLastFrame == false)
                {
                    dashEffect.Play();
                    soundSource.PlayOneShot(dashSound);
                }
                
            }
            else if(pState.wallClimbing && climbingLastFrame == false)
            {
                // Fires once, on the first frame of wall climbing.
                wallDashEffect.Play();
            }
            else
            {
                activeWalkEffect.Stop();
                if (controller.Grounded())
                {
                    if(activeRunEffect.isEmitting == false)
                    {
                        activeRunEffect.Play();
                    }
                    // Grounded frames reset the skid counter. Airborne frames grow it by deltaTime
                    // until it reaches runSkid, and then the run effect stops; with runSkid 0.2
                    // the dust lingers about 0.2 seconds. Dash frames and the first climbing frame
                    // do not touch the counter.
                    currentSkid = 0;
                }
                else
                {
                    if (runSkid <= currentSkid)
                        activeRunEffect.Stop();
                }
                currentSkid += Time.deltaTime;
            }
        }

        if(animState.IsName("Run"))
        {

            // A step plays when the remainder drops, meaning normalized time crossed a multiple of
            // stepTime. With 0.25, going from 0.24 to 0.26 takes the remainder from 0.24 to 0.01,
            // so four steps play per loop.
            if ((animState.normalizedTime % stepTime) < stepTimeTracker)
            {
                PlayStepSound();
            }

            stepTimeTracker = animState.normalizedTime % stepTime;
        }else if(animState.IsName("Sprint"))
        {
            if ((animState.normalizedTime % sprintStepTime) < stepTimeTracker)
            {
                PlayStepSound();
            }
            stepTimeTracker = animState.normalizedTime % sprintStepTime;
        }
        else
        {
            // Because 2 is above any remainder, the first frame of Run or Sprint always plays a
            // step.
            stepTimeTracker = 2;
        }

        // The landing sound needs the Animator to still show Jump or Fall on the frame the player
        // becomes grounded.
        if(animState.IsName("Jump") || animState.IsName("Fall"))
        {
            // Plays once, on the landing frame.
            if (controller.Grounded() && !groundedLastFrame)
            {
                soundSource.PlayOneShot(landSound);
            }
        }

        // Plays on each airborne frame where stepsJumped is exactly 1; PlayOneShot layers it over
        // whatever the source is playing.
        if(controller.stepsJumped == 1 && controller.Grounded() == false)
        {
            soundSource.PlayOneShot(jumpSound);
        }


        // These writes must come after all the checks above, which compare against the previous
        // frame.
        groundedLastFrame = controller.Grounded();
        dashingLastFrame = controller.airDashing || controller.groundDashing;
        climbingLastFrame = pState.wallClimbing;


        // Saved after selection so the run logic next frame sees this frame's final state.
        stateLastFrame = currentState;
    }

    /// <summary>
    /// Calls Play only when the name differs, so a state already showing keeps its current
    /// progress.
    /// </summary>
    private void SwitchStateTo(string newState)
    {
        if(currentState == newState)
        {
            return;
        }
        else
        {
            currentState = newState;
            anim.Play(currentState);
        }
    }

    /// <summary>
    /// Always plays on layer 0 from normalized time 0, even when the state is already current.
    /// </summary>
    private void SetStateTo(string newState)
    {
        currentState = newState;
        anim.Play(currentState, 0, 0);
    }

    private void PlayStepSound()
    {
        // Setting clip and calling Play replaces whatever the source was playing, unlike the
        // PlayOneShot calls.
        soundSource.loop = false;
        // The integer Random.Range excludes its upper bound, so every index is valid as long as
        // stepSounds holds at least one clip.
        soundSource.clip = stepSounds[Random.Range(0, stepSounds.Length)];
        soundSource.Play();
    }
}
