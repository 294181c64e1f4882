/*
 * Holds the integer ability ids that other components compare against event data, and tints the
 * trail's emissive color to match the active ability. On ABILITY_STARTED, only FIRE_ABILITY,
 * ROCK_SMASH and ICE_BLOCK_ABILITY change the color, using fireColor, antiGravColor and
 * floatColor; any other id keeps the current tint. ABILITY_ENDED for any ability restores
 * normalColor. ROUND_OVER is answered by posting REGULAR as NO_ABILITY_ACTIVE. PossessionManager
 * also calls AbilityChanged directly to reset the tint.
 */
using UnityEngine;

public class ChangeBlurgAbility : MonoBehaviour
{
	public const int ABILITY_COUNT = 3;
	public const int STARTING = -2;
	public const int REGULAR = 0;
	public const int ROCK_SMASH = 1;
	public const int FLOAT = 2;
	public const int ELECTRICITY_ABILITY = 4;
	public const int POSSESSION_ABILITY = 5;
	public const int FIRE_ABILITY = 6;
	public const int ICE_BLOCK_ABILITY = 7;
	public const int BLACK_HOLE_ABILITY = 8;
	public const int POSSESSION_VACATE = 10;
	public const int ACT_CASUAL = 11;
	public const int PISTOL = 12;
	public const int POSSESSION_DRAIN = 13;
	public const int HEADSTART = 14;
	public const int EMPTY_SLOT = 1337;
	
	private const string EMIS_COLOR = "_EmisColor";
	
	public TrailRenderer trail;
	
	public Color normalColor;
	public Color bounceColor;
	public Color antiGravColor;
	public Color floatColor;
	public Color electricityColor;
	public Color possessionColor;
	public Color fireColor;
	public Color damagedColor;
	
	// Use this for initialization
	void Start ()
	{
		EventDispatcher<int>.AddReceiver(AbilityChanged);
		ChangeColor(normalColor);
	}
	
	public void AbilityChanged(int data, int context)
	{
		// With data STARTING, the first test fails and the later tests check only context, so the
		// starting event changes nothing here.
		if(context == EventList.ABILITY_STARTED && data != STARTING)
		{		
			switch(data)
			{
				case FIRE_ABILITY:
					ChangeColor(fireColor);
					break;
					
				case ROCK_SMASH:
					ChangeColor(antiGravColor);
					break;
					
				case ICE_BLOCK_ABILITY:
					ChangeColor(floatColor);
					break;
			}
		}
		else if(context == EventList.ABILITY_ENDED)
		{
			ChangeColor(normalColor);
		}
		else if(context == EventList.ROUND_OVER)
		{
			EventDispatcher<int>.Post(REGULAR, EventList.NO_ABILITY_ACTIVE);
		}
	}
	
	private void ChangeColor(Color newColor)
	{
		// Start and Reset both use this method to return the trail to normalColor.
		trail.material.SetColor(EMIS_COLOR, newColor);
	}
	
	public void Reset()
	{	
		ChangeColor(normalColor);
	}
}
