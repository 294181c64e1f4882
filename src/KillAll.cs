/*
 * A trigger volume that kills any entering enemy except MuscleMat. When the player enters on the
 * regular ability, it posts PlayerProfile.bossDamage on BLURG_DAMAGED.
 */
using UnityEngine;

public class KillAll : MonoBehaviour 
{
	void OnTriggerEnter(Collider other)
	{
        AIBehaviour ai = other.GetComponent<AIBehaviour>();
        if (ai != null)
        {
			if(ai.enemyType != EnemyManager.EnemyType.MuscleMat) //don't kill yourself!
			{
				if(ai.enemyType == EnemyManager.EnemyType.RockHazmat || ai.enemyType == EnemyManager.EnemyType.IceHazmat || ai.enemyType == EnemyManager.EnemyType.FlameHazmat)
				{
					// Hazmats die through FriendlyKill, so their explosion plays without posting
					// their ability. Speed 5 gives an explosion force of 250 at the default
					// multiplier.
					ai.GetComponent<Hazmat>().FriendlyKill(5, transform.position, AIBehaviour.DEATH_IMPACT, 0);
				}
				else
				{
	            	// Hit ignores the kill flag. The nonzero speed 5 selects DEATH_IMPACT and
	            	// pushes the body away from this trigger's position.
	            	ai.Hit(5, transform.position, true, 0);
				}
			}
        }
        else
        {
            PlayerControl player = other.GetComponent<PlayerControl>();
            if (player != null)
            {
				if(PlayerControl.currentAbility == ChangeBlurgAbility.REGULAR)
				{
					EventDispatcher<int>.Post(PlayerProfile.bossDamage, EventList.BLURG_DAMAGED);
				}
			}
        }
    }
}
