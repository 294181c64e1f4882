/*
 * Deactivates this game object once, in Start, when the running platform matches a ticked flag.
 * Each platform has its own flag and also belongs to a group flag for mobile, desktop or web
 * player. Changing the flags after Start has no effect.
 */
using UnityEngine;

public class DisablePerPlatform : MonoBehaviour {
	
	public bool disableOnMobile;
	public bool disableOnIos;
	public bool disableOnAndroid;
	public bool disableOnDesktops;
	public bool disableOnWindowsPC;
	public bool disableOnOsx;
	public bool disableOnWindowsWebPlayer;
	public bool disableOnOsxWebPlayer;
	public bool disableOnWebPlayers;
	
	void Start () {
		// Android
	    if (Application.platform == RuntimePlatform.Android) {
			// Either flag is enough, so ticking disableOnMobile alone disables the object on both
			// Android and iOS.
			if(disableOnAndroid || disableOnMobile) {
				gameObject.SetActive(false);
			}
		}
	
  		// iOS
    	if (Application.platform == RuntimePlatform.IPhonePlayer) {
			if(disableOnIos || disableOnMobile) {
				gameObject.SetActive(false);
			}
      	}
	
		// Windows PC
	   if (Application.platform == RuntimePlatform.WindowsPlayer) {
			// In the editor, Application.platform reports an editor value that none of these
			// checks match, so the object stays active there.
			if(disableOnWindowsPC || disableOnDesktops) {
				gameObject.SetActive(false);
			}
		}
	
		// OSX
		if (Application.platform == RuntimePlatform.OSXPlayer) {
			if(disableOnOsx || disableOnDesktops) {
				gameObject.SetActive(false);
			}
		}
	
		// Web player Windows
	    if (Application.platform == RuntimePlatform.WindowsWebPlayer) {
			if(disableOnWindowsWebPlayer || disableOnWebPlayers) {
				gameObject.SetActive(false);
			}
		}		
	
		// Web player OSX
		if (Application.platform == RuntimePlatform.OSXWebPlayer) {
			if(disableOnOsxWebPlayer || disableOnWebPlayers) {
				gameObject.SetActive(false);
			}
		}
	}
	
	void Update () {
		
	}
	
}
