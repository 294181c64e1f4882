/*
 * Sets up Unity Ads, Chartboost and AdMob in Awake and publishes itself through activeInstance.
 * Game-over interstitials try a cached Chartboost ad first, then a ready AdMob ad, and otherwise
 * report false. On the Chartboost path the callback is stored and fired by the finish event.
 * Rewarded ads for continuing and food doubling go through Unity Ads; the callback is stored until
 * the show result arrives and is cleared after one use.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using Prime31;


public class AdManager : MonoBehaviour
{
	private const string 					GAME_OVER                         			= "gameOver";
	private const string 					CONTINUE                         			= "rewardedVideoZone";
	private const string 					FOOD_DOUBLER		                        = "foodDoubler";
	public static AdManager activeInstance;
	
	public string unityAdsIosId;
	public string unityAdsAndroidId;
		
	public string androidChartboostId;
	public string androidChartboostSignature;
	
	public string iosChartboostId;
	public string iosChartboostSignature;
	
	public string androidAdMobId;
	public string iosAdMobId;
	
	System.Action<bool> rewardAdCallback;
	System.Action<bool> gameOverCallback;
	
	private string unityAdsId = string.Empty;


	void Init ()
	{
		// Awake reads unityAdsId, so Init has to run before Advertisement.Initialize.
		unityAdsId = unityAdsAndroidId;
	}

	void Awake ()
	{
		Init () ; 
		if( Advertisement.isSupported )
		{
			// Init Unity Ads
			Advertisement.Initialize( unityAdsId, false );
		}
		
		// Init Chartboost first and then hook into the event to load the initial interstitial
		Chartboost.init(androidChartboostId, androidChartboostSignature, iosChartboostId, iosChartboostSignature, true);
		ChartboostAndroidManager.didFinishInterstitialEvent += InterstitialFinished;
		
		AdMob.requestInterstital( androidAdMobId, iosAdMobId );
		
		activeInstance = this;
	}
	
	
	public void ShowGameoverInterstitial(System.Action<bool> gameOverCallback)
	{
		if(Chartboost.hasCachedInterstitial(GAME_OVER))
		{
			this.gameOverCallback = gameOverCallback;
			ChartboostAndroidManager.didFinishInterstitialEvent += InterstitialFinished;
			Chartboost.showInterstitial(GAME_OVER);
		}
		else if (AdMob.isInterstitalReady())
		{
			// This branch calls gameOverCallback with true before the AdMob ad is displayed, and
			// asks Chartboost to cache an ad for the next game over.
			Chartboost.cacheInterstitial(GAME_OVER);
			gameOverCallback(true);
			AdMob.displayInterstital();
		}
		else
		{
			// With no ad ready, the callback gets false at once, and both networks are asked to
			// load an ad for later calls.
			gameOverCallback(false);
			Chartboost.cacheInterstitial(GAME_OVER);
			AdMob.requestInterstital( androidAdMobId, iosAdMobId );
		}
	}
	
	
	void InterstitialFinished (string arg1, string arg2)
	{
		// The callback is cleared after its first call, so a finish event with no pending
		// game-over request does nothing.
		if(gameOverCallback != null)
		{
			gameOverCallback(true);
			gameOverCallback = null;
		}
	}
	
	
	public void ShowContinueAd(System.Action<bool> rewardAdCallback)
	{
		ShowRewardAd(rewardAdCallback, CONTINUE);
	}
	
	public void ShowFoodDoublerAd(System.Action<bool> rewardAdCallback)
	{
		ShowRewardAd(rewardAdCallback, FOOD_DOUBLER);
	}
	
	public bool HasFoodDoublerAd()
	{
		return Advertisement.IsReady(FOOD_DOUBLER);
	}
	
	private void ShowRewardAd(System.Action<bool> rewardAdCallback, string location)
	{
		if(Advertisement.IsReady(location))
		{
			this.rewardAdCallback = rewardAdCallback;
			
			Advertisement.Show(location, new ShowOptions{resultCallback = RewardVideoResult});
		}
		else
		{
			rewardAdCallback(false);
		}
	}
	
	void RewardVideoResult(ShowResult result)
	{
		// Only a result named "Finished" counts as completed; skipped or failed shows pass false.
		bool complete = result.ToString().Equals("Finished");
		
		if( this.rewardAdCallback != null)
		{
			rewardAdCallback(complete);
			rewardAdCallback = null;
		}
	}
}	
