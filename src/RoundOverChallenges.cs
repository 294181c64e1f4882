/*
 * Runs the round-over challenge panel as a timed state machine. An int ROUND_OVER event loads the
 * active challenges, resets the ticks and counts the completed ones, and the panel slides in if
 * there are any. StageFinished handles the current state and usually schedules itself again
 * through Delay. It steps through ticks and rewards, waits for the Challenge_Next GUI event,
 * slides completed challenges out, assigns new ones and slides them back in. The tween, label and
 * icon arrays are indexed in step with the challenge list.
 */
using UnityEngine;
using System.Collections;

public class RoundOverChallenges : MonoBehaviour 
{
	public ChallengeManager challengeManager;
	
	public TweenPosition panelTween;
	public TweenScale[] tickTweens;
	public TweenPosition[] challengeTweens;
	public UILabel[] challengeLabels;
	public UILabel[] challengeRewards;
	public UISprite[] challengeIcons;
	public TweenScale rewardScaleTween;
	public TweenScale nextTween;
	public GameObject greyBlock;
	public UILabel rewardLabel;
	
	private Vector3[] originalTickScales;
	private Vector3 originalNextScale;
	private Vector3 originalRewardScale;

	private ChallengeContainer[] activeChallenges;
	private bool panelDisplayed;

	private float challengeStartX;
	private int completeCount;
	
	private ChallengesState challengesState;
	
	private enum ChallengesState
	{
		ShowPanel,
		ShowTick,
		TickDelay,
		ShowNext,
		RemoveChallenge,
		RemoveChallengeDelay,
		AddChallenge,
		Finished
	}
	
	// Use this for initialization
	private void Start () 
	{
		// This is the resting x of a challenge row; AddChallenge slides back any row whose x
		// differs from it.
		challengeStartX = challengeTweens[0].position.x;
		
		originalTickScales = new Vector3[tickTweens.Length];
		for (int i = 0; i < tickTweens.Length; i++) 
		{
			originalTickScales[i] = tickTweens[i].scale;
		}
		originalNextScale = nextTween.scale;
		originalRewardScale = rewardScaleTween.scale;

		EventDispatcher<int>.AddReceiver(new EventListener<int>(IntegerListener));

		GUIEventDispatcher<bool>.AddReceiver(new GUIEventListener<bool>(GUIBoolListener));
	}
	
	private void GUIBoolListener(bool data, GUIEvent context)
	{
		if(context == GUIEvent.Challenge_Next)
		{
			// Challenge_Next advances only while the next button is waiting; in the Finished state
			// it closes the panel and the grey block.
			if(challengesState == ChallengesState.ShowNext)
			{
				challengesState = ChallengesState.RemoveChallenge;
				StageFinished();
			}
			else if(challengesState == ChallengesState.Finished)
			{
				panelTween.Play(false);
				greyBlock.SetActive(false);
			}
		}
	}

	private void IntegerListener(int data, int context)
	{
		if(context == EventList.ROUND_OVER)
		{
			// End Game
			challengesState = ChallengesState.ShowPanel;
			activeChallenges = challengeManager.GetChallengeList();

			Reset();
			
			for (int i = 0; i < activeChallenges.Length; i++) 
			{
				// A challenge counts as complete when its id is not -1 and its flag in
				// ChallengeManager.challenges is false; later stages repeat this test.
				if(activeChallenges[i].id != -1 && ChallengeManager.challenges[activeChallenges[i].id] == false)
				{
					completeCount++;
				}
			}
			
			if(completeCount > 0)
			{
				panelTween.Play(true);
				panelDisplayed = true;
				
				UpdateChallengeDisplay();
			}
		}
	}
	
	private void UpdateChallengeDisplay()
	{
		for (int i = 0; i < activeChallenges.Length; i++) 
		{
			// Remaining values of 0, -1 and -2 show the text alone; other values add a floored
			// count, so 3.7 gives "text. 3 to go".
			if(activeChallenges[i].remaining == 0 || activeChallenges[i].remaining == -2 || activeChallenges[i].remaining == -1)
			{
				challengeLabels[i].text = activeChallenges[i].text;
			}
			else
			{
				challengeLabels[i].text = activeChallenges[i].text + ". " + Mathf.FloorToInt(activeChallenges[i].remaining) + " to go";
			}
			challengeRewards[i].text = activeChallenges[i].reward.ToString();
			
			challengeIcons[i].spriteName = activeChallenges[i].icon;
		}
	}
	
	public void StageFinished()
	{
		switch(challengesState)
		{
			case ChallengesState.ShowPanel :
				greyBlock.SetActive(true);
				StartCoroutine(Delay(1f));
				
				challengesState = ChallengesState.ShowTick;
				break;
				
			case ChallengesState.ShowTick : 
				int count = 0;
				// With rewards of 50 and 100 this builds "Reward: 50 + 100 = 150"; a single reward
				// of 50 gives "Reward: 50".
				string rewardString = "Reward: ";
				int rewardAmount = 0;

				for (int i = 0; i < activeChallenges.Length; i++) 
				{
					if(activeChallenges[i].id != -1 && ChallengeManager.challenges[activeChallenges[i].id] == false)
					{
						count++;
						
						tickTweens[i].gameObject.SetActive(true);
						tickTweens[i].Play(true);
						
						rewardString += activeChallenges[i].reward;
						rewardAmount += activeChallenges[i].reward;
						PlayerProfile.AddMainCurrency(activeChallenges[i].reward);
						
						if(count < completeCount)
						{
							rewardString += " + ";
						}
					}
				}
				
				if(completeCount > 1)
				{
					rewardString = rewardString + " = " + rewardAmount;
				}
				
				EventDispatcher<int>.Post(rewardAmount, EventList.CURRENCY_COLLECTED);
				
				rewardLabel.text = rewardString;
				
				rewardScaleTween.gameObject.SetActive(true);
				rewardScaleTween.Play(true);

				challengesState = ChallengesState.ShowNext;
				StartCoroutine(Delay(1f));
				break;
				
			case ChallengesState.TickDelay:
				StartCoroutine(Delay(1f));
				challengesState = ChallengesState.ShowNext;
				break;
				
			// No delay is scheduled here, so the sequence pauses until Challenge_Next moves it to
			// RemoveChallenge.
			case ChallengesState.ShowNext:
				nextTween.gameObject.SetActive(true);
				nextTween.Play(true);
				break;
				
			case ChallengesState.RemoveChallenge:
				for (int i = 0; i < activeChallenges.Length; i++) 
				{
					if(activeChallenges[i].id != -1 && ChallengeManager.challenges[activeChallenges[i].id] == false)
					{
						challengeTweens[i].Play(true);
						tickTweens[i].gameObject.SetActive(false);
					}
				}
				StartCoroutine(Delay(0.3f));
				challengesState = ChallengesState.RemoveChallengeDelay;
				break;
			case ChallengesState.RemoveChallengeDelay:
				// New challenges are assigned only after the outgoing rows have started sliding,
				// and the display is refreshed a further 0.1 s later in AddChallenge.
				challengeManager.AssignNewChallenges();
				
				challengesState = ChallengesState.AddChallenge;
				StartCoroutine(Delay(0.1f));
				break;
				
			case ChallengesState.AddChallenge:
				UpdateChallengeDisplay();
				
				for (int i = 0; i < challengeTweens.Length; i++) 
				{	
					if(challengeTweens[i].position.x != challengeStartX)
						challengeTweens[i].Play(false);
				}
				
				StartCoroutine(Delay(1f));
				// StageFinished has no Finished case, so the delayed call ends the chain.
				challengesState = ChallengesState.Finished;
				break;
		}
	}
	
	private void Reset()
	{
		for (int i = 0; i < tickTweens.Length; i++) 
		{
			tickTweens[i].Reset();
			tickTweens[i].scale = originalTickScales[i];
			tickTweens[i].gameObject.SetActive(false);
		}
		
		rewardScaleTween.Reset();
		nextTween.Reset();
		
		// The count is cleared before the ROUND_OVER handler recounts, so totals don't carry over
		// between rounds.
		completeCount = 0;
		
		originalNextScale = nextTween.scale;
		nextTween.gameObject.SetActive(false);
		originalRewardScale = rewardScaleTween.scale;
		rewardScaleTween.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// The wait runs in real time, so the sequence advances even when Time.timeScale is 0, and then
	/// control returns to StageFinished.
	/// </summary>
	private IEnumerator Delay(float delay)
	{
		float targetTime = Time.realtimeSinceStartup + delay;
		while(Time.realtimeSinceStartup < targetTime) 
		{
			yield return null;
		}
		StageFinished();
	}
}
