/*
 * Drives the player, owning health, the launch and continue cycle, and per-ability movement. Start
 * subscribes to the ability and bool events and posts the starting ability. The first tap calls
 * Launch, and later taps act by currentAbility. FixedUpdate runs the matching controls and applies
 * custom gravity, currentGravity times mass, for the regular, starting, ice and unlisted cases.
 * Abilities end through Invoke timers, fire's duration or head start's distance, each posting
 * ABILITY_ENDED, which returns this component to REGULAR. The static activeInstance,
 * currentAbility and health are read by other components.
 */
using UnityEngine;
using System.Collections;

public class PlayerControl : MonoBehaviour {
	public SoundManager soundManager;
	public BlurgAnimation blurgAnimation;
	public BounceTrigger bounceTrigger;
	public FireTrigger fireTrigger;
	public Animator lightningAnimator;
	public GameObject lightningContainer;
	public FireExplosion fireExplosion;
	public ChangeBlurgAbility changeBlurgAbility;
	private RockSmash rockSmash;

	private Rigidbody blurgRigid;
	private bool launched = false;
	private BlurgHillCharge hillCharge;

	// Delay between bounces
	private bool bounceDelayActive = false;
	/// <summary>
	/// Vertical speed of an ordinary grounded bounce.
	/// </summary>
	public const float BOUNCE_SPEED = 47.5f;
	/// <summary>
	/// RockSmashControls sets vertical speed to (22 - y) * 4, so at y 17 that is 20 upward and at y
	/// 25 it is 12 downward.
	/// </summary>
	private const float ROCK_HEIGHT = 22f;
	private const float FIRE_HEIGHT = 10f;
	/// <summary>
	/// Used as the ice block jump speed in HandleTap.
	/// </summary>
	private const float FIRE_JUMP = 60f;
	private const float FIRE_HEIGHT_MULTIPLIER = 4f;
	private const float FIRE_SLOW_DOWN = 100f;
	private const float ROCK_HEIGHT_MULTIPLIER = 4f;
	/// <summary>
	/// SLAM_DOWN_SPEED starts every slam, and SLAM_UP_SPEED is the bounce after a slam lands.
	/// </summary>
	private const float SLAM_UP_SPEED = 65f;
	private const float SLAM_DOWN_SPEED = -100f;
	private const float ABILITY_SPEED_UP_RATE = 1f;
	private const float HEAD_START_RADIUS = 2f;
	/// <summary>
	/// RegularControls clamps y to this and zeroes vertical speed when the player is above it in
	/// the air.
	/// </summary>
	private const float ERROR_CHECK_CEILING = 30f;
	
	// Groundslam
	private bool groundSlamActive = false;
	/// <summary>
	/// Applied as force times mass each physics step, which gives an acceleration of 80 downward.
	/// currentGravity becomes zero during rock smash.
	/// </summary>
	private Vector3 gravity = new Vector3(0, -80, 0);
	private Vector3 currentGravity;
	private bool cameraResetting = false;

	// Fire
	private float fireDuration = 0f;

	// Damage boost
	private bool damageJump;
	
	private bool lightningDamaged;
	private float lightningTimer;
	/// <summary>
	/// Counts up only in REGULAR until it reaches 2. Damage is accepted only once it reaches 2, so
	/// each hit or ability end gives two seconds of REGULAR time without damage.
	/// </summary>
	private float invincibleTimer;
	
	/// <summary>
	/// True during ContinueSequence, and it blocks taps, slam checks, regular bouncing and game
	/// over.
	/// </summary>
	private bool continueActive = false;

	// Ability delay
	private float bounceDelayTimer;
	private float bounceDelayTime = 0.1f;
	private bool abilityDelayActive = true;
	/// <summary>
	/// AbilityDelay holds abilityDelayActive true for this many seconds after each ability start.
	/// </summary>
	private float abilityDelayTime = 1f;
	private bool slamUp;
	
    public static PlayerControl activeInstance;
    public static int currentAbility = ChangeBlurgAbility.STARTING;
    /// <summary>
    /// Reset to PlayerProfile.health at start, launch and continue. BounceTrigger ignores contacts
    /// at zero or below.
    /// </summary>
    public static int health;
	
	void Awake () {
        // Set in Awake so that other components' Start methods can already read it.
        activeInstance = this;
	}
	
	void Start () {
		currentGravity = gravity;
		blurgRigid = transform.rigidbody;
		hillCharge = GetComponent<BlurgHillCharge>();
		rockSmash = GetComponent<RockSmash>();
		
		health = PlayerProfile.health;
		lightningContainer.SetActive(false);
        // Subscribing before the post lets this component receive its own starting-ability event.
        EventDispatcher<int>.AddReceiver(new EventListener<int>(AbilityChanged));
        EventDispatcher<bool>.AddReceiver(new EventListener<bool>(BoolListener));
        EventDispatcher<int>.Post(ChangeBlurgAbility.STARTING, EventList.ABILITY_STARTED);
	}
	
	/// <summary>
	/// Changes ability. Data is the new Ability ID. 
	/// Context 23 = Set Ability, Context 24 = Remove Ability, Context 8 = Round Setup
	/// </summary>
	private void AbilityChanged (int data, int context) {
		if (context == EventList.ABILITY_STARTED) {
			currentAbility = data;
			SetupAbility(data);
			// Each start also opens a one-second ability delay and turns off the bounce trigger's
			// speed change.
			StartCoroutine(AbilityDelay());
			bounceTrigger.changeSpeed = false;
		} else if (context == EventList.ABILITY_ENDED) {
			// Ending resets gravity, speed and invincibleTimer, so the next two seconds of REGULAR
			// ignore damage.
			currentAbility = ChangeBlurgAbility.REGULAR;
			currentGravity = gravity;
			bounceDelayActive = true;
			groundSlamActive = false;
			bounceTrigger.changeSpeed = true;
			blurgAnimation.PlayIdleFlying();
			MovementForceAdjust.currentSpeed = PlayerProfile.baseSpeed;
			invincibleTimer = 0;
		} else if (context == EventList.ROUND_OVER) {
            // Stops the launch slam, ability delay and continue coroutines. cameraResetting then
            // blocks taps until CAMERA_RESET.
            StopAllCoroutines();
			bounceTrigger.UpdateCollider(false);
			bounceTrigger.changeSpeed = false;
            bounceDelayActive = false;
            abilityDelayActive = false;
			launched = false;
            groundSlamActive = false;
			slamUp = false;
			cameraResetting = true;
			currentGravity = gravity;
		} else if (context == EventList.CAMERA_RESET) {
			cameraResetting = false;
			blurgAnimation.PlayLaughing();
            lightningAnimator.StopPlayback();
            lightningContainer.SetActive(false);

            EventDispatcher<int>.Post(ChangeBlurgAbility.STARTING, EventList.ABILITY_STARTED);

            fireTrigger.Reset();
            fireExplosion.Reset();
			changeBlurgAbility.Reset();
		} else if (context == EventList.BLURG_DAMAGED && invincibleTimer >= 2 && currentAbility == ChangeBlurgAbility.REGULAR) {
			// Damage only counts in REGULAR after the immune seconds. data is subtracted, so
			// health 3 with data 1 leaves 2, and a negative data heals up to the profile maximum.
			health -= data;
			invincibleTimer = 0;
			if (health > PlayerProfile.health) {
				health = PlayerProfile.health;
			}
			HeartHealth.activeInstance.UpdateHealth(health);
            
            soundManager.PlayDamaged();
			
			// During a continue its invincibility keeps hits out, so health never reaches zero.
			if (health <= 0 && !continueActive) { // game over
				GUIEventDispatcher<bool>.Post(true, GUIEvent.HidePause);
				
				// On game over, speed drops to 0 and the slam state clears. The HidePause post
				// above also refreshes the challenge rows.
				MovementForceAdjust.currentSpeed = 0;
				blurgAnimation.PlayDamage();
	            groundSlamActive = false;
				slamUp = false;
			}
        }
	}
	
	private void SetupAbility(int ability) {
		// A new ability cancels the timer of the one before, so it cannot end this one.
		CancelInvoke("AbilityFinished");
		// Vertical speed is cleared so each ability starts level.
		Vector3 velocity = blurgRigid.velocity;
        velocity.y = 0;
        blurgRigid.velocity = velocity;
		groundSlamActive = false;
		slamUp = false;

        // Rock smash and ice block end through a ten-second timer, fire through FireControls and
        // head start through distance. Any other id only gets the common reset above.
        switch (ability) {
            case ChangeBlurgAbility.ROCK_SMASH:
                // Zero gravity leaves RockSmashControls' velocity setting as the only vertical
                // control.
                currentGravity = Vector3.zero;
                blurgAnimation.PlayMeteorite();
                groundSlamActive = false;
                Invoke("AbilityFinished", 10f);
                break;
            case ChangeBlurgAbility.ICE_BLOCK_ABILITY:
                blurgAnimation.PlayIceblock();
                Invoke("AbilityFinished", 10f);
                break;
            case ChangeBlurgAbility.FIRE_ABILITY:
                blurgAnimation.PlayIdleFlying();
                fireDuration = 0.0f;
                break;
            case ChangeBlurgAbility.HEADSTART:
                blurgAnimation.PlayIdleFlying();
                bounceTrigger.enabled = true;
                break;
        }
	}
	
	private void AbilityFinished () {
		// A timer that fires after the player is already back in REGULAR posts nothing.
		if (currentAbility != ChangeBlurgAbility.REGULAR) {
			EventDispatcher<int>.Post(currentAbility, EventList.ABILITY_ENDED);
		}
	}
	
	void FixedUpdate () {
		// The slam check runs before the switch, so a slam landing is cleared in time for
		// RegularControls to bounce in the same step.
		UpdateLightningDamage();
		
		if (health > 0 && !continueActive) {
			CheckSlam();
		}
		
		switch (currentAbility) {
			case ChangeBlurgAbility.REGULAR: // Basic ability
				if (invincibleTimer < 2) {
					invincibleTimer += Time.deltaTime;
				}
				RegularControls();
				blurgRigid.AddForce(currentGravity * rigidbody.mass);
				break;
				
			case ChangeBlurgAbility.STARTING: // Starting ability
				StartingControls();
				blurgRigid.AddForce(currentGravity * rigidbody.mass);
				break;
				
			// Fire, rock smash and head start skip the shared gravity line: fire and head start
			// push on their own, and rock smash sets velocity directly.
			case ChangeBlurgAbility.FIRE_ABILITY:
				FireControls();
				break;

			case ChangeBlurgAbility.ROCK_SMASH:
				RockSmashControls();
				AbilitySpeedIncrease();
				break;
				
			case ChangeBlurgAbility.ICE_BLOCK_ABILITY:
				IceControls();
				AbilitySpeedIncrease();
                blurgRigid.AddForce(currentGravity * rigidbody.mass);
				break;
				
			case ChangeBlurgAbility.HEADSTART:
				HeadStartControls();
				break;
			
			default:
				blurgRigid.AddForce(currentGravity * rigidbody.mass);
				break;
		}
	}

    private void Launch() {
        // Attributes are refreshed before baseSpeed and health are read below.
        PlayerProfile.UpdateAttributes();
        
        // The same pick-up then release pair is posted by FireTrigger and by Continue.
        EventDispatcher<Transform>.Post(transform, EventList.BLURG_PICKED_UP);
		EventDispatcher<Transform>.Post(transform, EventList.BLURG_RELEASED);
		
		MovementForceAdjust.currentSpeed = PlayerProfile.baseSpeed;
		
		launched = true;
		bounceDelayTimer = 0;
        
        // Clears any AbilityDelay still running and sets its flags directly, then the launch slam
        // begins.
        StopAllCoroutines();
        bounceDelayActive = false;
        abilityDelayActive = false;
        bounceTrigger.UpdateCollider(true);
        bounceTrigger.changeSpeed = false;
        blurgAnimation.PlayIdleFlying();

        StartCoroutine(LaunchGroundSlam());
        
        // REGULAR is set directly here, with no ABILITY_ENDED post.
        currentAbility = ChangeBlurgAbility.REGULAR;
        health = PlayerProfile.health;
        HeartHealth.activeInstance.Reset(health);
    }

    private void BoolListener(bool data, int context) {
        if (context == EventList.BLURG_TOUCH && !cameraResetting) {
        }
    }
    
    public void HandleTap (bool isDown) {
        // Taps are ignored while the camera resets after a round.
        if (isDown && !cameraResetting)
        {
            if (!launched) {
                Launch();
            } else
            {
                if (health > 0 && !continueActive)
                {
                    switch (currentAbility)
                    {
                        case ChangeBlurgAbility.REGULAR: // Bounce
                            GroundSlam2(true);
                            break;
                        case ChangeBlurgAbility.FIRE_ABILITY: // Fire Blurg
                            // Fire taps only slam once fireDuration passes 4, the descent phase of
                            // FireControls.
                            if (fireDuration > 4)
                            {
                                GroundSlam2(true);
                            }
                            break;
                        case ChangeBlurgAbility.ICE_BLOCK_ABILITY: // Ice Blurg
                            // On the ground, or after DamageJump, ice jumps at 60. In the air it
                            // slams unless a slam is already running.
                            if (hillCharge.isGrounded || damageJump)
                            {
                                soundManager.PlaySlam();
                                Jump(FIRE_JUMP);
                            }
                            else if (!groundSlamActive)
                            {
                                GroundSlam2(true);
                            }
                            break;
                        case ChangeBlurgAbility.ROCK_SMASH:
                            rockSmash.SmashDown();
                            break;
                    }
                }
            }
		}
    }
	
	private void StartingControls() {
		// Before launch the player bounces at BOUNCE_SPEED on every ground contact unless slamUp
		// is set.
		if (hillCharge.isGrounded) {
			bounceDelayActive = true;
            soundManager.PlayBounce();

			if (slamUp) {
				Jump(SLAM_DOWN_SPEED);
				slamUp = false;
			}
			else {
        		Jump(BOUNCE_SPEED);
			}
		}
	}
    
	
	public void DamageJump () {
		// Lets the next control step act as if grounded, and Jump clears the flag.
		damageJump = true;
	}
	
	/// <summary>
	/// The basic bounce ability.
	/// </summary>
	private void RegularControls () {
		// Nothing happens during a slam or continue, so a slam's landing bounce waits for
		// CheckSlam.
		if (RoundManager.IsPlaying() && !groundSlamActive && !continueActive) {
			if (hillCharge.isGrounded || damageJump) {
				bounceDelayActive = true;
				if (health > 0) {
                    soundManager.PlayBounce();
					// After a slam, slamUp gives one bounce at 65 instead of 47.5.
					if (slamUp) {
						Jump(SLAM_UP_SPEED);
						slamUp = false;
					}
					else {
        				Jump(BOUNCE_SPEED);
					}
	            }
			} else if (transform.position.y > ERROR_CHECK_CEILING) {
				Vector3 pos = transform.position;
				pos.y = ERROR_CHECK_CEILING;
				transform.position = pos;
				
				Vector3 velo = blurgRigid.velocity;
				velo.y = 0;
				blurgRigid.velocity = velo;
			}
		}
	}
	
	private void IceControls () {
		// The ice loop sound plays only while grounded or after DamageJump.
		if (hillCharge.isGrounded || damageJump) {
            soundManager.PlayIceLoop();
		} else {
            soundManager.StopIceLoop();
		}
	}
	
	private void BlackHoleControls () {
	}
	
	/// <summary>
	/// The fire ability.
	/// </summary>
	private void FireControls () {
		// Three phases by fireDuration. Below 4 s it holds near FIRE_HEIGHT at full speed. From 4
		// to 8 s it explodes once and bounces normally at base speed. Above 8 s it ends the
		// ability.
		fireDuration += Time.deltaTime;
		
		if (fireDuration < 4) {
			Vector3 velocity = blurgRigid.velocity;
			MovementForceAdjust.currentSpeed = PlayerProfile.totalMaxSpeed;

            // No shared gravity applies here: it pushes up 100 below 10, stops any rise above 10,
            // and otherwise pulls down 80.
            if (transform.position.y < FIRE_HEIGHT) {
                blurgRigid.AddForce(new Vector3(0, 100, 0) * rigidbody.mass);
            } else if (transform.position.y > FIRE_HEIGHT && velocity.y > 0) {
			    velocity.y = 0;
                blurgRigid.velocity = velocity;
            } else {
                blurgRigid.AddForce(new Vector3(0, -80, 0) * rigidbody.mass);
            }
        } else if (fireDuration > 8) {
			EventDispatcher<int>.Post(currentAbility, EventList.ABILITY_ENDED);
		} else {
			// hasExploded stays true for the explosion's four seconds, which keeps Explode from
			// restarting it each step.
			if (!fireExplosion.hasExploded) {
				fireExplosion.Explode(transform.position);
			}
			MovementForceAdjust.currentSpeed = PlayerProfile.baseSpeed;
            blurgRigid.AddForce(currentGravity * rigidbody.mass);
            
			RegularControls();
		}
	}
	
	public void PlayLightningDamage () {
		// Repeated calls restart the two-second timer.
		lightningDamaged = true;
		lightningTimer = 0;
		
		lightningContainer.SetActive(true);
		lightningAnimator.Play("Anim-RedLightning");
	}
	
	private void UpdateLightningDamage () {
		if (lightningDamaged) {
			lightningTimer += Time.deltaTime;
			if (lightningTimer > 2) {
				lightningAnimator.StopPlayback();
				lightningContainer.SetActive(false);
				lightningDamaged = false;
			}
		}
	}
	
	/// <summary>
	/// The head start ability
	/// </summary>
	private void HeadStartControls () {
        Vector3 velocity = blurgRigid.velocity;
        // Head start holds full speed. Holding the screen below 10 pushes up 100, rising above 10
        // stops, and otherwise it pulls down 80.
        MovementForceAdjust.currentSpeed = PlayerProfile.totalMaxSpeed;

        if (PlayerTouch.isDown && transform.position.y < 10) {
            blurgRigid.AddForce(new Vector3(0, 100, 0) * rigidbody.mass);
        } else if (transform.position.y > 10 && velocity.y > 0) {
		    velocity.y = 0;
            blurgRigid.velocity = velocity;
        } else {
            blurgRigid.AddForce(new Vector3(0, -80, 0) * rigidbody.mass);
        }

		// Ends at 1000 metres, so with metresScale 0.5 that is x 2000.
		if (transform.position.x * RoundManager.metresScale >= 1000) {
            EventDispatcher<int>.Post(ChangeBlurgAbility.HEADSTART, EventList.ABILITY_ENDED);
		}
	}
	
	private void RockSmashControls () {
		// While RockSmash.isSmashing is true, vertical speed is left to the smash.
		if (!RockSmash.isSmashing) {
			float heightGap = ROCK_HEIGHT - transform.position.y;
			Vector3 velo = blurgRigid.velocity;
			velo.y = (heightGap * ROCK_HEIGHT_MULTIPLIER);
			blurgRigid.velocity = velo;
		}
	}
	
	private void Jump (float verticalSpeed) {
		// Only the vertical speed changes. Clearing isGrounded and damageJump keeps the same
		// contact from bouncing again next step.
		Vector3 velocity = transform.rigidbody.velocity;
		velocity.y = verticalSpeed;
		transform.rigidbody.velocity = velocity;
		hillCharge.isGrounded = false;
		damageJump = false;
	}
	
	/// <summary>
	/// The check bounce delay.
	/// </summary>
	private void CheckBounceDelay () {
		if (bounceDelayActive) {
			bounceDelayTimer += Time.deltaTime;
			if (bounceDelayTimer > bounceDelayTime) {
				bounceDelayTimer = 0;
				bounceDelayActive = false;
			}
		}
	}
	
	/// <summary>
	/// StopAllCoroutines can cut this short, so Launch, ROUND_OVER and ContinueSequence clear
	/// abilityDelayActive themselves.
	/// </summary>
	private IEnumerator AbilityDelay () {
		abilityDelayActive = true;
		yield return new WaitForSeconds(abilityDelayTime);
		abilityDelayActive = false;
	}
	
	private void GroundSlam2 (bool newSlamUp) {
		// slamUp makes the next grounded bounce in RegularControls use SLAM_UP_SPEED.
		slamUp = newSlamUp;
		soundManager.PlaySlam();
		groundSlamActive = true;
		Jump(SLAM_DOWN_SPEED);
		blurgAnimation.PlaySlam();
	}
	
	private void CheckSlam () {
		if (groundSlamActive) {
			// A landing ends the slam and plays the impact, and the bounce comes from
			// RegularControls.
			if (hillCharge.isGrounded || damageJump) {
				blurgAnimation.PlayImpact();
				groundSlamActive = false;
			}
		}
	}
	
    /// <summary>
    /// The launch slam drives down, waits each physics step until grounded, then bounces at 65 and
    /// sets base speed.
    /// </summary>
    private IEnumerator LaunchGroundSlam() {
        soundManager.PlaySlam();
        groundSlamActive = true;
        Jump(SLAM_DOWN_SPEED);
        blurgAnimation.PlaySlam();
        
        while (!hillCharge.isGrounded) {
            yield return new WaitForFixedUpdate();
        }
        
        blurgAnimation.PlayImpact();
        soundManager.PlayBounce();
        Jump(SLAM_UP_SPEED);
        
		MovementForceAdjust.currentSpeed = PlayerProfile.baseSpeed;
		groundSlamActive = false;
        slamUp = false;
    }
    
    private void AbilitySpeedIncrease () {
		// Grows by 1 per second until totalMaxSpeed, and the last step can pass it by up to one
		// frame's increase.
		if (MovementForceAdjust.currentSpeed < PlayerProfile.totalMaxSpeed) {
			MovementForceAdjust.currentSpeed += Time.deltaTime * ABILITY_SPEED_UP_RATE;
		}
	}
	
    public void Continue() {
        // Restarts flight with the same pick-up then release pair as Launch and tells the GUI the
        // continue succeeded. It then replaces every coroutine on this component with the continue
        // sequence.
        EventDispatcher<Transform>.Post(transform, EventList.BLURG_PICKED_UP);
		EventDispatcher<Transform>.Post(transform, EventList.BLURG_RELEASED);
		
		GUIEventDispatcher<bool>.Post(false, GUIEvent.ContinueSuccess);
		
		StopAllCoroutines();
        StartCoroutine(ContinueSequence());
	}
	
	/// <summary>
	/// continueActive blocks taps and slams for about 1.8 s, and invincibility from its start blocks
	/// game over. Speed stays 0 for 0.8 s, then the player relaunches in basic at 65. One second
	/// later base speed and a fresh 2 s of invincibility begin.
	/// </summary>
	private IEnumerator ContinueSequence () {
		continueActive = true;
		invincibleTimer = 0;
		// Health is refilled at once, before the 0.8 s wait.
		health = PlayerProfile.health;
        HeartHealth.activeInstance.Reset(health);
        
        MovementForceAdjust.currentSpeed = 0;
        bounceDelayTimer = 0;

        yield return new WaitForSeconds(0.8f);
		
		launched = true;
		currentAbility = ChangeBlurgAbility.REGULAR;
        bounceDelayActive = false;
        abilityDelayActive = false;
        bounceTrigger.UpdateCollider(true);
        bounceTrigger.changeSpeed = false;
        blurgAnimation.PlayIdleFlying();
        
        Jump(65);
        
        yield return new WaitForSeconds(1.0f);
        
		MovementForceAdjust.currentSpeed = PlayerProfile.baseSpeed;
		continueActive = false;
		// Zeroing again gives two immune seconds counted from the end of the sequence.
		invincibleTimer = 0;
	}
}
