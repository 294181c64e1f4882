using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools the agents' shots and the creature's fireballs and hands them out when fired.
/// </summary>
public class ProjectileManager : MonoBehaviour
{
	private const int SHOT_COUNT = 20;
	private const int FIREBALL_COUNT = 20;

	public SoundManager soundManager;
	public GameObject bulletPrefab;
	public GameObject fbiShotPrefab;
	public GameObject fireballPrefab;

	/// <summary>
	/// The agent shots in flight, which ChallengeManager checks for dodges.
	/// </summary>
	public List<Projectile> activeAgentShots = new List<Projectile>();

	private List<Projectile> bullets;
	private List<Projectile> fbiShots;
	private List<Fireball> fireballs = new List<Fireball>();

	void Start()
	{
		bullets = Populate(bulletPrefab, SHOT_COUNT);
		fbiShots = Populate(fbiShotPrefab, SHOT_COUNT);
		for (int i = 0; i < FIREBALL_COUNT; i++)
		{
			GameObject instance = Instantiate(fireballPrefab) as GameObject;
			instance.transform.parent = transform;
			fireballs.Add(instance.GetComponent<Fireball>());
		}
	}

	private List<Projectile> Populate(GameObject prefab, int count)
	{
		List<Projectile> list = new List<Projectile>();
		for (int i = 0; i < count; i++)
		{
			GameObject instance = Instantiate(prefab) as GameObject;
			instance.transform.parent = transform;
			Projectile projectile = instance.GetComponent<Projectile>();
			projectile.Remove();
			list.Add(projectile);
		}
		return list;
	}

	void Update()
	{
		activeAgentShots.RemoveAll(shot => !shot.isActive);
	}

	/// <summary>
	/// Fires the first free shot of the type; with none free the shot is dropped.
	/// </summary>
	public void Fire(Vector3 position, Vector3 direction, Projectile.Type type, EnemyManager.EnemyType shooter)
	{
		List<Projectile> pool = type == Projectile.Type.FBIShot ? fbiShots : bullets;
		for (int i = 0; i < pool.Count; i++)
		{
			if (!pool[i].isActive)
			{
				pool[i].Fire(position, direction, shooter);
				activeAgentShots.Add(pool[i]);
				soundManager.PlayAgentShot();
				return;
			}
		}
	}

	public void FireFireball(Vector3 position, Vector3 direction, float speed)
	{
		for (int i = 0; i < fireballs.Count; i++)
		{
			if (!fireballs[i].isActive)
			{
				fireballs[i].Fire(position, direction, speed);
				return;
			}
		}
	}

	public void ClearProjectiles()
	{
		for (int i = 0; i < activeAgentShots.Count; i++)
		{
			activeAgentShots[i].Remove();
		}
		activeAgentShots.Clear();
	}
}
