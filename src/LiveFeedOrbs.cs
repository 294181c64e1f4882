/*
 * Shows RoundManager.energyAmount as a row of child orb sprites, at five energy per orb, and
 * refreshes only when the amount changes. Full orbs take readyColor, and the orb being filled
 * takes rechargeColor with a partial fill. Orbs beyond it take usedColor and play a particle pop
 * the first time they switch to it.
 */
using UnityEngine;

public class LiveFeedOrbs : MonoBehaviour {

	public Color readyColor;
	public Color rechargeColor;
	public Color usedColor;

	private UIFilledSprite[] orbs;
	private ParticleSystem[] popSystems;
	private int orbsLength;
	
	private float lastEnergyAmount;
	private int lastChargeIndex;

	// Use this for initialization
	void Start () 
	{
		orbs = GetComponentsInChildren<UIFilledSprite>();
		popSystems = GetComponentsInChildren<ParticleSystem>();
		orbsLength = orbs.Length;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(lastEnergyAmount != RoundManager.energyAmount)
		{
			UpdateOrbs();	
		}
	}

	// Update the orbs
	private void UpdateOrbs()
	{
		// An energy of 12 gives a chargeIndex of 2 and a rechargeAmount of 0.4 for the third orb.
		int chargeIndex = Mathf.FloorToInt(RoundManager.energyAmount / 5);
		lastEnergyAmount = RoundManager.energyAmount;

		float newEnergyAmount = RoundManager.energyAmount % 5;
		float rechargeAmount = newEnergyAmount / 5;

		// When energy crosses into a new orb, only the previous orb is topped up; the new orb's
		// fill is set on the next change.
		if(chargeIndex != lastChargeIndex)
		{
			// Fill the prev one in we're on a new orb
			if(lastChargeIndex < orbsLength)			
				orbs[lastChargeIndex].fillAmount = 1f;

			lastChargeIndex = chargeIndex;
		}
		else
		{

			// Fill the current one
			if(lastChargeIndex < orbsLength)
			{
				orbs[lastChargeIndex].fillAmount = rechargeAmount;

				if(orbs[lastChargeIndex].color != rechargeColor)
				{
					orbs[lastChargeIndex].color = rechargeColor;
				}
			}
		}
		
		for (int i = 0; i < orbsLength; i++)
		{
			if(i < chargeIndex)
			{
				if(orbs[i].color != readyColor)
				{
					orbs[i].color = readyColor;
				}
			}
			else
			{
				// The orb currently filling is skipped, so it keeps rechargeColor instead of
				// popping.
				if(orbs[i].color != usedColor && i != lastChargeIndex)
				{
					Pop(i);
					orbs[i].color = usedColor;
				}
			}
		}
	}

	private void Pop(int index)
	{
		for (int i = 0; i < popSystems.Length; i++) 
		{
			if(popSystems[i].isStopped)
			{
				popSystems[i].transform.localPosition = orbs[index].transform.localPosition;
				popSystems[i].Play();
				// Setting i to the length ends the loop, so only one idle system plays.
				i = popSystems.Length;
			}
		}
	}

}
