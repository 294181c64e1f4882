/*
 * Captures a gameplay snapshot into a render texture and lets the player share it. StartGame and
 * EndGame mark the start and end of a round. Enemy-killed events count kills. The first counted
 * kill after the component loads, or three kills close together, starts a coroutine that points
 * captureCamera at blurg for one frame. EndGame shows the polaroid and enables sharing only if a
 * capture happened this round. ShareScreenshot saves the texture as a PNG and opens the Android
 * share intent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class ScreenshotManager : MonoBehaviour {

	private const float Y_SNAP = 8.2f;
	private const float SCREENSHOT_DELAY = 4f;

	public static ScreenshotManager activeInstance;

	public Camera captureCamera;
	public Transform blurg;
	public GameObject polaroidContainer;
	public UITexture screenshotTexture;

	private RenderTexture renderTexture;
	public UIButton shareButton;

	private bool screenshotTaken = false;
	private bool playing = false;
	private bool firstScreenshotTaken = false;

	//How long since the last screenshot
	private float screenshotTimer = 0f;
	//How long you have to kill 3 guys to get a screenshot
	private float killTimer = 0f;
	
	//How many guys you have killed at once
	private int kills = 0;

	private void Awake(){
		activeInstance = this;
	}

	private void SetupRenderTexture(){
		// Height is capped at 800 and width is 1.28 times height: a 1080-pixel screen gives 1024
		// by 800, and a 720-pixel one gives 921 by 720.
		float widthRatio = 1.28f;
		float height = Screen.height;

		if(height > 800){
			height = 800;
		}
		float width = height * widthRatio;
		//Snaps size for widescreen
		renderTexture = new RenderTexture(Mathf.FloorToInt(width), Mathf.FloorToInt(height), 24);
	}

	private void Start () {
		EventDispatcher<float>.AddReceiver(FloatListener);

		SetupRenderTexture();
	}

	public void StartGame(){
		playing = true;
		killTimer = 0f;
		kills = 0;
		// Starting the timer at the delay lets kills count straight away in a new round.
		screenshotTimer = SCREENSHOT_DELAY;
		screenshotTaken = false;
	}

	public void EndGame(){
		playing = false;
		
		if(screenshotTaken){
			polaroidContainer.SetActive(true);
			screenshotTexture.mainTexture = renderTexture;
			shareButton.isEnabled = true;
		}else{
			shareButton.isEnabled = false;
			polaroidContainer.SetActive(false);
		}
		
	}

	private void Update () {

		if(kills > 0 && screenshotTimer > SCREENSHOT_DELAY && playing){
			killTimer += Time.deltaTime;
			// Once a capture starts, screenshotTimer is back at 0, so this condition fails and the
			// coroutine does not start again on the next frame.
			if(kills >= 3){
				StartCoroutine(TakeScreenshotRenderer());
			}
			// Kills that do not reach three within about a second are discarded.
			if(killTimer > 1f){
				kills = 0;
				killTimer = 0f;
			}
		}
		screenshotTimer += Time.deltaTime;
	}

	private void FloatListener(float data, int context){
		if(context == EventList.ENEMY_KILLED && screenshotTimer >= SCREENSHOT_DELAY && playing){
			if(kills == 0){
				killTimer = 0f;
			}
			if(!firstScreenshotTaken){
				firstScreenshotTaken = true;
				StartCoroutine(TakeScreenshotRenderer());
			}
			kills++;
		}
	}

	private IEnumerator TakeScreenshotRenderer(){
		screenshotTimer = 0f;
		screenshotTaken = true;

		yield return new WaitForSeconds(0.3f);

		captureCamera.targetTexture = renderTexture;
		captureCamera.gameObject.SetActive(true);
		Vector3 cameraPosition = captureCamera.transform.position;
		cameraPosition.x = blurg.position.x;
		cameraPosition.y = Y_SNAP;
		captureCamera.transform.position = cameraPosition;

		// The camera stays active for one frame to render into the texture; later captures
		// overwrite the same texture.
		yield return null;

		captureCamera.gameObject.SetActive(false);
		//same, disable writing to render texture
		captureCamera.targetTexture = null;


		screenshotTimer = 0f;
		kills = 0;
		killTimer = 0f;
	}

	public void ShareScreenshot(){
		
		// ReadPixels copies from the active render texture, which is why it is set first and
		// cleared afterwards.
		RenderTexture.active = renderTexture;
		
		Texture2D texture = new Texture2D(renderTexture.width, renderTexture.height);
		texture.ReadPixels(new Rect(0,0, renderTexture.width, renderTexture.height), 0, 0);
		
		byte[] bytes = texture.EncodeToPNG();
		Destroy (texture);
		
		RenderTexture.active = null;
		
		// Each share writes over the same file name.
		string pathToFile = Application.persistentDataPath + "/screenshot.png";
		File.WriteAllBytes(pathToFile, bytes);
		
		string message = "I just got to "+Mathf.CeilToInt(RoundManager.metres * RoundManager.metresScale)+" metres in #BreakoutBlurg http://game.example/download";
		EtceteraAndroid.shareWithNativeShareIntent(message, "Share", "", pathToFile);
	}
}
