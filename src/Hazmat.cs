/*
 * A scientist variant that carries a gas bottle and plays an explosion effect when it dies. A
 * normal Kill also posts its ability id on ABILITY_STARTED if the player is on the regular
 * ability. FriendlyKill, which KillAll uses, skips that post.
 */
using UnityEngine;

public class Hazmat : PlebScientist
{
	private const string EXPLOSION = "Clip-PFX-Explosion";

	public int ability;
    public GameObject explosionContainer;
    public Animator explosionAnimator;

	private GasBottle gasBottle;

	public override void Awake()
	{
		base.Awake();
		// The bottle is looked up here and again in Deploy if it is still missing. Deploy resets
		// it for each reuse from the pool.
		gasBottle = GetComponentInChildren<GasBottle>();

		if(explosionAnimator)
		{
            // The container is only toggled when explosionAnimator is assigned, so the two fields
            // are set together.
            explosionContainer.SetActive(false);

        }
	}

	public override void Deploy (Vector3 point, float speed, Transform blurg)
	{
		base.Deploy (point, speed, blurg);
		if(!gasBottle)
		{
			gasBottle = GetComponentInChildren<GasBottle>();
		}

		if(gasBottle)
		{
			gasBottle.Reset();
		}

		if(explosionAnimator)
		{
			explosionContainer.SetActive(false);
		}
	}

    public override void Burn(Vector3 velocity)
    {
		base.Burn(velocity);
	}

	public void FriendlyKill(float speed, Vector3 position, string animation, int matterAdded)
	{
		base.Kill(speed, position, animation, matterAdded);
		if(explosionAnimator)
		{
			explosionContainer.SetActive(true);
            explosionAnimator.Play(EXPLOSION);
        }
	}

    protected override void Kill(float speed, Vector3 position, string animation, int matterAdded)
    {
		base.Kill(speed, position, animation, matterAdded);
		// The ability id is posted only when the player's current ability is REGULAR; a kill under
		// any other ability posts nothing.
		if(PlayerControl.currentAbility == ChangeBlurgAbility.REGULAR)
		{
			EventDispatcher<int>.Post(ability, EventList.ABILITY_STARTED);
		}
		if(explosionAnimator)
		{
			explosionContainer.SetActive(true);
            explosionAnimator.Play(EXPLOSION);
        }
    }
}
