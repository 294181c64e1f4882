/*
 * Moves one hazard (a barrier or a floating mine, chosen by enemyType) between armed, broken and
 * reset states. Touching it while armed breaks it: it plays the explosion, hides its sprites and
 * records statistics. Only when the player has the regular ability does it also post damage, and
 * for barriers it plays lightning on the player. Destroy and Freeze break it without posting
 * damage. Reset restores colours and the damage value, so Setup must have run first to fill
 * originalColors.
 */
using UnityEngine;

public class Crate : MonoBehaviour
{
	public bool jumped;

	public bool goneUnder;

	public EnemyManager.EnemyType enemyType;

	public GameObject iceSprite;

	public Transform animationContainer;

	public Animator explosion;

	/// <summary>
	/// Damage posted on contact; Reset refreshes it from PlayerProfile for barrier and mine types,
	/// and any other type keeps its previous value.
	/// </summary>
	private int damage;

	public SpriteRenderer[] sprites;

	private Color[] originalColors;

	/// <summary>
	/// Prevents breaking twice: OnTriggerEnter, Destroy and Freeze all check and set it, and only
	/// Reset clears it.
	/// </summary>
	public bool broken;

	private ParticleSystem crateParticleSystem;

	private Transform transformRef;

	private void Awake()
	{
		transformRef = transform;
	}

	private void MoveOffscreen()
	{
		Vector3 position = transformRef.position;
		// Parks the crate at (-1000, -1000), keeping its z, instead of deactivating it.
		position.x = -1000f;
		position.y = -1000f;
		transformRef.position = position;
	}

	public void Setup()
	{
		originalColors = new Color[sprites.Length];
		for (int i = 0; i < sprites.Length; i++)
		{
			originalColors[i] = sprites[i].color;
		}
		crateParticleSystem = GetComponentInChildren<ParticleSystem>();
	}

	private void OnTriggerEnter(Collider other)
	{
		if (!broken)
		{
			broken = true;
			if (animationContainer != null)
			{
				// Brings the animation container back onto the crate so the explosion plays where
				// the crate is.
				animationContainer.localPosition = Vector3.zero;
			}
			if (enemyType == EnemyManager.EnemyType.FloatingMine)
			{
				explosion.Play("Clip-PFX-Explode2");
			}
			else
			{
				explosion.SetTrigger("Detonate");
			}
			foreach (SpriteRenderer spriteRenderer in sprites)
			{
				spriteRenderer.color = Color.clear;
			}
			// Damage applies only with the regular ability; with any other ability the crate still
			// breaks and is still counted in the statistics.
			if (PlayerControl.currentAbility == ChangeBlurgAbility.REGULAR)
			{
				if (enemyType == EnemyManager.EnemyType.Barrier)
				{
					PlayerControl player = other.GetComponent<PlayerControl>();
					if (player == null)
					{
						// The collider may sit on a child of the player object, so its parent is
						// tried next.
						player = other.transform.parent.GetComponent<PlayerControl>();
					}
					if (player != null)
					{
						player.PlayLightningDamage();
					}
				}
				EventDispatcher<int>.Post(damage, EventList.BLURG_DAMAGED);
			}
			UpdateStats();
		}
	}

	public void Destroy()
	{
		if (!broken)
		{
			broken = true;
			// Unlike a contact, this path records no damage and no statistics.
			MoveAnimationOffscreen();
			if (enemyType == EnemyManager.EnemyType.FloatingMine)
			{
				explosion.Play("Clip-PFX-Explode2");
			}
			else
			{
				explosion.Play("Anim-BarrierFlash");
			}
			foreach (SpriteRenderer spriteRenderer in sprites)
			{
				spriteRenderer.color = Color.clear;
			}
		}
	}

	private void UpdateStats()
	{
		if (enemyType == EnemyManager.EnemyType.Barrier)
		{
			StatisticsManager.lastDamage = EnemyManager.EnemyType.Barrier;
			// A barrier counts toward the challenge, career and round totals, a mine only toward
			// the career total.
			StatisticsManager.challengeBarriersSmashed++;
			StatisticsManager.careerBarriersSmashed++;
			StatisticsManager.roundBarriersSmashed++;
		}
		else if (enemyType == EnemyManager.EnemyType.FloatingMine)
		{
			StatisticsManager.lastDamage = EnemyManager.EnemyType.FloatingMine;
			StatisticsManager.careerMinesDetonated++;
		}
	}

	private void MoveAnimationOffscreen()
	{
		if (animationContainer != null)
		{
			Vector3 position = animationContainer.position;
			position.x = -1000f;
			position.y = -1000f;
			animationContainer.position = position;
		}
	}

	public void Reset()
	{
		MoveOffscreen();
		if (crateParticleSystem != null)
		{
			crateParticleSystem.Stop();
		}
		MoveAnimationOffscreen();
		broken = false;
		jumped = false;
		goneUnder = false;
		// Relies on Setup having filled originalColors with the same length as sprites.
		for (int i = 0; i < sprites.Length; i++)
		{
			sprites[i].color = originalColors[i];
		}
		if (enemyType == EnemyManager.EnemyType.Barrier)
		{
			damage = PlayerProfile.barrierDamage;
		}
		else if (enemyType == EnemyManager.EnemyType.FloatingMine)
		{
			damage = PlayerProfile.mineDamage;
		}
		// iceSprite must be assigned, because Freeze shows it and Reset hides it.
		iceSprite.SetActive(false);
	}

	public void Freeze()
	{
		if (broken)
		{
			return;
		}
		iceSprite.SetActive(true);
		// Freezing counts as a smash in the statistics but posts no damage; only barrier sprites
		// are hidden, and mines keep theirs.
		UpdateStats();
		broken = true;
		if (enemyType == EnemyManager.EnemyType.Barrier)
		{
			foreach (SpriteRenderer spriteRenderer in sprites)
			{
				spriteRenderer.color = Color.clear;
			}
		}
	}
}
