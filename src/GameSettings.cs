/*
 * On Awake, applies the configured frame rate and picks a shared static prefix string from the
 * debug flag.
 */
using UnityEngine;

public class GameSettings : MonoBehaviour 
{
	private const string DEBUG_PREFS_HEADER = "debug_";
	private const string LIVE_PREFS_HEADER = "live_";

	public bool debug = false;
	public int frameRate = 60;
	/// <summary>
	/// Stays null until some instance's Awake runs.
	/// </summary>
	public static string prefsHeader;

	private void Awake()
	{
		Application.targetFrameRate = frameRate;
		prefsHeader = (debug)?DEBUG_PREFS_HEADER:LIVE_PREFS_HEADER;
	}

	private void Update () {
	
	}
}
