/*
 * Holds one enemy ability's spawn chance and last spawn time; Reset zeroes lastSpawn and reloads
 * chance from the PlayerProfile value for abilityType.
 */
using UnityEngine ; 

[System.Serializable]
public class AbilitySpawn
{
	public EnemyManager.EnemyType 				abilityType ;  
	public float 								lastSpawn ; 
	public float 								chance ;

	public void Reset ()
	{
		lastSpawn 												= 0 ; 
		// Types other than the three hazmats keep whatever chance they already had.
		switch ( abilityType)
		{
			case EnemyManager.EnemyType.FlameHazmat:
			{
				chance 													= PlayerProfile.flameChance ; 
			}
			break ; 
			case EnemyManager.EnemyType.RockHazmat: 
			{
				chance 													= PlayerProfile.meteoriteChance ; 
			}
			break ; 
			case EnemyManager.EnemyType.IceHazmat: 
			{
				chance 													= PlayerProfile.iceChance ; 
			}
			break ; 			
		}
	}
}
