using System.Collections;
using UnityEngine;

public class AbilityDisplay : MonoBehaviour {

	public UISprite abilitySprite;
	public UILabel abilityLabel;
	public TweenPosition[] tweens;
	public string fireSprite;
	public string meteoriteSprite;
	public string iceSprite;
	public string fireText;
	public string meteoriteText;
	public string iceText;

	public float bulletTimeLength = 1;
	public float bulletTimeStart = 0.4f;
	public float delay = 1;
	// Use this for initialization
	void Start () {
		EventDispatcher<int>.AddReceiver(IntegerListener);
	}

	/// <summary>
	/// Context 23 shows an ability pop-up for fire (6), meteorite (1) and ice (7) only.
	/// </summary>
	private void IntegerListener(int data, int context) {
		if (context == 23 && (data == 6 || data == 1 || data == 7)) {
			abilitySprite.spriteName = GetAbilitySprite(data);
			abilityLabel.text = GetAbilityText(data);
			for (int i = 0; i < tweens.Length; i++) {
				tweens[i].Play(true);
			}
			StartCoroutine(TweenDelay());
		}
	}

	/// <summary>
	/// Ability 6 is fire, 1 meteorite, 7 ice.
	/// </summary>
	private string GetAbilitySprite(int ability) {
		switch (ability) {
			case 6:
				return fireSprite;
			case 1:
				return meteoriteSprite;
			case 7:
				return iceSprite;
			default:
				return fireSprite;
		}
	}

	private string GetAbilityText(int ability) {
		switch (ability) {
			case 6:
				return fireText;
			case 1:
				return meteoriteText;
			case 7:
				return iceText;
			default:
				return fireText;
		}
	}

	/// <summary>
	/// Uses real time so the waits run even while bullet time slows game time. Posts bullet time
	/// (context 21) after bulletTimeStart, then hides after delay.
	/// </summary>
	IEnumerator TweenDelay() {
		float targetTime = Time.realtimeSinceStartup + bulletTimeStart;
		while (Time.realtimeSinceStartup < targetTime) {
			yield return null;
		}
		EventDispatcher<float>.Post(bulletTimeLength, 21);
		targetTime = Time.realtimeSinceStartup + delay;
		while (Time.realtimeSinceStartup < targetTime) {
			yield return null;
		}
		for (int i = 0; i < tweens.Length; i++) {
			tweens[i].Play(false);
		}
	}
}
