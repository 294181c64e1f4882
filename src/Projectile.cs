using UnityEngine;

/// <summary>
/// A pooled agent's shot: flies straight and hurts the creature it touches, unless an ability
/// protects it. Spent shots are parked at (-1000, -1000).
/// </summary>
public class Projectile : MonoBehaviour
{
	public enum Type
	{
		None,
		Bullet,
		FBIShot
	}

	private const float SPEED = 40f;
	private const float ALIVE_TIME = 3f;

	public Type type = Type.Bullet;
	public bool isActive;
	/// <summary>
	/// Set by ChallengeManager once the creature has got past this shot.
	/// </summary>
	public bool dodged;

	private Vector3 direction;
	private float time;
	private EnemyManager.EnemyType shooter;

	public void Fire(Vector3 position, Vector3 direction, EnemyManager.EnemyType shooter)
	{
		transform.position = position;
		this.direction = direction.normalized;
		this.shooter = shooter;
		time = 0;
		dodged = false;
		isActive = true;
	}

	void FixedUpdate()
	{
		if (isActive)
		{
			transform.position += direction * SPEED * Time.deltaTime;
			time += Time.deltaTime;
			if (time > ALIVE_TIME)
			{
				Remove();
			}
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if (isActive)
		{
			PlayerControl player = other.GetComponent<PlayerControl>();
			if (player == null && other.transform.parent != null)
			{
				player = other.transform.parent.GetComponent<PlayerControl>();
			}
			if (player != null)
			{
				// As with barriers and mines, only the unprotected state (ability 0) takes damage.
				if (PlayerControl.currentAbility == ChangeBlurgAbility.REGULAR)
				{
					StatisticsManager.lastDamage = shooter;
					EventDispatcher<int>.Post(type == Type.FBIShot ? PlayerProfile.fbiDamage : PlayerProfile.bulletDamage, EventList.BLURG_DAMAGED);
				}
				Remove();
			}
		}
	}

	public void Remove()
	{
		isActive = false;
		Vector3 position = transform.position;
		position.x = -1000f;
		position.y = -1000f;
		transform.position = position;
	}
}
