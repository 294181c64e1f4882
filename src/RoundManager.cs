/*
 * Runs a round of the game: it resets the player object, tracks distance and time during play, and
 * chooses between a continue offer and a game over. A static RoundStatus moves from Lab to InGame
 * when the starting barrier breaks, then to Continue when health reaches zero. RoundFailed sets it
 * to RoundOver and sends the results to the screenshot, challenge, reminder and statistics code
 * and out through event posts. Static fields hold the round's counters so other code can read
 * them. GUI events drive restart, pause and the answer to the continue offer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class RoundManager : MonoBehaviour {

	private enum RoundStatus{
		Lab,
		InGame,
		RoundOver,
		Continue
	}

	public Transform blurg;
	public Transform bestDistance;

	public Animator dogPile;
	public Transform dogPileContainer;

	public static bool canPickupBlurg;

	public static float energyMax = 100;
	public static float energyStarting = 100;

	//How much ground can be covered in one round
	public int maxUnityUnits = 2000;

	private static bool isRoundPaused = false;
	private GameObject player;

	public static bool roundDoubleFood = false;

	public static float metresToEnd = 0f;
	public static float metres = 0f;
	public static float roundTimer = 0f;
	public static Time timer;

	public static int enemiesKilled;
	public static int currencyCollected;
	public static int premiumCurrencyCollected;

	public static float energyAmount;
	public static bool isEnergyDrained = false;
	public static bool isEnergyCharging = false;

	public static float gameOverGraceCounter = 0f;
	public static float gameOverGraceTime = 1f;
	public static float gameOverVelocity = 5f;
	public static int maxUnityUnitsPublic = 1000;
	/// <summary>
	/// Converts world units to displayed metres: 1,000 units shows as 200 metres.
	/// </summary>
	public static float metresScale = 0.2f;

	private Vector3 startingPosition;
	private Vector3 startingAngle;
	private Vector3 startingScale;

	private static RoundStatus roundStatus;

	private BlurgHillCharge hillCharge;
	private bool continueUsed = false;

	private int firstSetup;

	private void Start() {
		// The starting transform is captured once here so that ResetBlurg can put the object back
		// each round.
		startingPosition = blurg.position;
		startingAngle = blurg.eulerAngles;
		startingScale = blurg.localScale;
		roundStatus = RoundStatus.Lab;
		isRoundPaused = false;
		GUIEventDispatcher<bool>.AddReceiver(RoundManagerGUIEvent);
		energyAmount = energyStarting;

		// Copies the inspector value into a static so it can be read without an instance.
		maxUnityUnitsPublic = maxUnityUnits;
		metresToEnd = maxUnityUnits;
		
		hillCharge = blurg.GetComponent<BlurgHillCharge>();

		EventDispatcher<Transform>.AddReceiver(TransformListener);
		EventDispatcher<KeyValuePair<Barrier,Transform>>.AddReceiver(BarrierBroken);
	}

	private void ResetBlurg(){
		// Health of zero with the status back in Lab starts no game over, because Update checks
		// health only while InGame.
		PlayerControl.health = 0;
		MovementForceAdjust.currentSpeed = 0;
		blurg.position = startingPosition;
		blurg.eulerAngles = startingAngle;
		blurg.localScale = startingScale;
		// Clearing continueUsed allows one continue offer per round.
		continueUsed = false;
	}

	private void onEnable() {
		GUIEventDispatcher<bool>.AddReceiver(RoundManagerGUIEvent);
	}
	private void onDisable() {
		GUIEventDispatcher<bool>.RemoveReceiver(RoundManagerGUIEvent);
	}
	private void OnDestroy() {
		onDisable();
	}

	private void RoundManagerGUIEvent(bool data, GUIEvent context) {
		if(context == GUIEvent.Reset_Round){
			RestartRound();
		}else if(context == GUIEvent.Pause_Round){
			TogglePause();
		}else if(context == GUIEvent.Kill_Round){
			DebugEndRound();
		}else if(context == GUIEvent.Debug_ReloadEntireGame){
			RestartLevel();
		}else if(context == GUIEvent.EndContine){
			// A true answer explodes the dog pile, stops the waiting game-over coroutine and puts
			// the round back in play; false ends the round.
			if(data){
				dogPile.SetTrigger("Explode");
				dogPile.ResetTrigger("PileOn");
				StopAllCoroutines();
				blurg.GetComponent<PlayerControl>().Continue();
				roundStatus = RoundStatus.InGame;
			}else{
				RoundFailed();
			}
		}
	}

	private void CheckApplicationQuit(){
		EtceteraAndroidManager.alertButtonClickedEvent += QuitClicked;
		EtceteraAndroid.showAlert("Quit?", "Do you really want to leave the lab?", "OK");
	}

	private void QuitClicked(string arg){
		Application.Quit ();
	}

	private void Update() {
		// The dog pile container is hidden on the third frame rather than in Start.
		if(firstSetup < 3){
			firstSetup++;
			if(firstSetup == 3){
				dogPileContainer.gameObject.SetActive(false);
			}
		}

		if(roundStatus == RoundStatus.Lab || roundStatus == RoundStatus.RoundOver){
			if(Input.GetKeyDown(KeyCode.Escape)){
				CheckApplicationQuit();
			}
		}


		// Distance tracking waits until TransformListener has supplied a player object.
		if(player != null){
			metresToEnd = maxUnityUnits - player.transform.position.x;
			// Past maxUnityUnits, the remaining distance is held at 0.
			if(metresToEnd < 0 ){
				metresToEnd = 0;
			}
			if(!isRoundPaused && (roundStatus == RoundStatus.InGame)){
				roundTimer += Time.deltaTime;
			}
			
			if((roundStatus == RoundStatus.InGame) && PlayerControl.health <= 0){
				// GameoverSequence sets the status to Continue before its first yield, so it
				// starts once rather than on every frame.
				StartCoroutine(GameoverSequence());
			}else if(roundStatus == RoundStatus.InGame){
				// Adds only this frame's forward change to the career total, then keeps the
				// position for the next frame.
				StatisticsManager.careerMetresTraveled += player.transform.position.x - metres;
				metres = player.transform.position.x;
				
				gameOverGraceCounter = 0;
				
				if(Input.GetKeyDown(KeyCode.Escape)){
					GUIEventDispatcher<bool>.Post(true, GUIEvent.Pause_Round);
				}
			}
		}
	}

	private IEnumerator GameoverSequence(){
		roundStatus = RoundStatus.Continue;
		float timer = 0f;
		// Waits at least 1.5 seconds, and also until hillCharge reports grounded, however long
		// that takes.
		while(timer < 1.5f || !hillCharge.isGrounded){
			timer+= Time.deltaTime;
			yield return null;
		}
		Vector3 pilePosition = blurg.position;
		pilePosition.x -= 4f;
		pilePosition.y -= 0.5f;
		dogPileContainer.position = pilePosition;
		dogPileContainer.gameObject.SetActive(true);
		dogPile.SetTrigger("PileOn");

		yield return new WaitForSeconds(2f);

		// The offer needs at least 200 displayed metres: 995.5 units gives 199.1, which rounds up
		// to 200.
		if(!continueUsed && Mathf.CeilToInt(metres * metresScale) >= 200){
			GUIEventDispatcher<bool>.Post(false, GUIEvent.ShowContinue);
			continueUsed = true;
		}else{
			RoundFailed();
		}
	}

	public void DebugEndRound(){
		RoundFailed();
	}

	public void RestartLevel(){
		metres = 0;
		metresToEnd = maxUnityUnits;
		Application.Quit();
		roundStatus = RoundStatus.Lab;
	}

	public void RestartRound(){
		// Resuming first restores a time scale of 1 in case the round ended while paused.
		ResumeGame();
		ResetBlurg();
		SetBestDistanceMarker();
		metres = 0;
		gameOverGraceCounter = 0;
		metresToEnd = maxUnityUnits;
		enemiesKilled = 0;
		roundTimer = 0f;
		currencyCollected = 0;
		premiumCurrencyCollected = 0;
		energyAmount = energyStarting;
		isEnergyDrained = false;
		isEnergyCharging = false;

		roundStatus = RoundStatus.Lab;
		dogPile.ResetTrigger("PileOn");
		dogPileContainer.gameObject.SetActive(false);

		GUIEventDispatcher<int>.Post(0, GUIEvent.Reset_Round);
	}

	public void BarrierBroken(KeyValuePair<Barrier,Transform> data, int context){
		if(context == EventList.BARRIER_BROKEN){
			// Copying the doubler flag here fixes double food for the whole round, even if the
			// hour runs out partway through.
			if(data.Key == Barrier.Starting){
				ScreenshotManager.activeInstance.StartGame();
				roundTimer = 0f;
				roundStatus = RoundStatus.InGame;
				roundDoubleFood = FoodDoublerManager.doublerActive;
				EventDispatcher<Transform>.Post(data.Value, EventList.ROUND_START);
				
				GUIEventDispatcher<bool>.Post(false, GUIEvent.Blurg_Breakout);
				
				return;
			}else if(data.Key == Barrier.Final){
				// RoundFailed runs first, so its caught posts go out before the escape posts.
				RoundFailed();
				GUIEventDispatcher<int>.Post(0, GUIEvent.Blurg_Escape);
				GUIEventDispatcher<bool>.Post(false, GUIEvent.Blurg_Escape);
			}
		}
	}

	public void RoundFailed() {
		// Setting RoundOver first lets IsRoundOver report true to any code called from the steps
		// below.
		roundStatus = RoundStatus.RoundOver;
		
		ScreenshotManager.activeInstance.EndGame();
		
		PostHighScore();
		
		PostRoundDetails();

		StatisticsManager.roundMetresTravelled = Mathf.CeilToInt(metres*metresScale);

		ChallengeManager.activeInstance.GameOver();

		CheckBestDistance();

		ReminderManager.activeInstance.GameOver();

		GUIEventDispatcher<int>.Post(0, GUIEvent.Blurg_Caught);
		GUIEventDispatcher<bool>.Post(false, GUIEvent.Blurg_Caught);

		EventDispatcher<int>.Post(0, EventList.CLEAR_ABILITIES);
		EventDispatcher<int>.Post(1, EventList.ROUND_OVER);

	}

	private void PostHighScore(){
		if(Prime31.PlayGameServices.isSignedIn()){
			Prime31.PlayGameServices.submitScore("YOUR_LEADERBOARD_ID", Mathf.CeilToInt(metres * metresScale), string.Empty);
		}
	}

	private void CheckBestDistance(){
		int bestDistance = GamePrefs.GetInt("BestDistance");
		// The best distance is kept in raw world units, not metres, which is what
		// SetBestDistanceMarker needs to place its marker on x.
		int currentDistance = Mathf.CeilToInt(blurg.position.x);
		if(currentDistance > bestDistance){
			GamePrefs.SetInt("BestDistance", currentDistance);
		}
	}

	private void SetBestDistanceMarker(){
		int bestDistance = GamePrefs.GetInt("BestDistance");
		// A stored value of 0 leaves the marker where it is.
		if(bestDistance != 0){
			Vector3 markerPosition = this.bestDistance.position;
			markerPosition.x = bestDistance;
			this.bestDistance.position = markerPosition;
		}
	}

	private void PostRoundDetails(){
		EventDispatcher<int>.Post(Mathf.CeilToInt(metres*metresScale), EventList.ROUND_OVER_POST_DISTANCE);
		EventDispatcher<int>.Post(Mathf.CeilToInt(roundTimer), EventList.ROUND_OVER_POST_TIME);
		EventDispatcher<int>.Post(enemiesKilled, EventList.ROUND_OVER_POST_KILLS);
		EventDispatcher<int>.Post(currencyCollected, EventList.ROUND_OVER_POST_CURRENCY);
		// The timestamp is local time as a 12-digit year-to-minute string.
		EventDispatcher<string>.Post(System.DateTime.Now.ToString("yyyyMMddHHmm"), EventList.ROUND_OVER_POST_TIMESTAMP);
	}

	public static void PauseGame(){
		isRoundPaused = true;
		// A time scale of 0 also stops deltaTime and WaitForSeconds, so roundTimer and the
		// game-over waits halt too.
		Time.timeScale = 0;
	}

	public static void ResumeGame(){
		isRoundPaused = false;
		Time.timeScale = 1f;
	}

	public void TogglePause(){
		if(isRoundPaused){
			ResumeGame();
		}else{
			PauseGame();
		}
	}
	
	public static bool IsRoundOver(){
		if(roundStatus == RoundStatus.RoundOver){
			return true;
		}else{
			return false;
		}
	}
	
	public static bool IsLabScene(){
		if(roundStatus == RoundStatus.Lab){
			return true;
		}else{
			return false;
		}
	}

	public static bool IsPlaying(){
		if(roundStatus == RoundStatus.InGame){
			return true;
		}else{
			return false;
		}
	}
	
	//Listeners
	public void TransformListener(Transform player, int context) {
		// Picking up, possessing and vacating all make this transform's object the one whose x
		// position measures distance.
		if(context == EventList.BLURG_PICKED_UP){
			this.player = player.gameObject;
		}else if(context == EventList.ENEMY_POSSESSED || context == EventList.ENEMY_VACATED){
			this.player = player.gameObject;
		}
	}
}
