/*
 * Shows an ability pop-up and triggers bullet time when an ability starts. The integer listener
 * filters ability-started events, fills the sprite and label from the inspector strings, plays
 * every position tween forward and starts TweenDelay. That coroutine waits bulletTimeStart
 * seconds, posts the start of bullet time carrying bulletTimeLength, waits delay seconds more,
 * then plays the tweens back. Both waits read Time.realtimeSinceStartup, so a changed
 * Time.timeScale does not stretch them.
 */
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
	/// <summary>
	/// With the defaults, bullet time is posted 0.4 s after the pop-up starts and the tweens
	/// reverse 1.4 s after it.
	/// </summary>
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
		if (context == EventList.ABILITY_STARTED && (data == ChangeBlurgAbility.FIRE_ABILITY || data == ChangeBlurgAbility.ROCK_SMASH || data == ChangeBlurgAbility.ICE_BLOCK_ABILITY)) {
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
			case ChangeBlurgAbility.FIRE_ABILITY:
				return fireSprite;
			case ChangeBlurgAbility.ROCK_SMASH:
				return meteoriteSprite;
			case ChangeBlurgAbility.ICE_BLOCK_ABILITY:
				return iceSprite;
			// Only the three abilities the listener admits reach this switch; any other value
			// falls back to the fire sprite.
			default:
				return fireSprite;
		}
	}

	private string GetAbilityText(int ability) {
		switch (ability) {
			case ChangeBlurgAbility.FIRE_ABILITY:
				return fireText;
			case ChangeBlurgAbility.ROCK_SMASH:
				return meteoriteText;
			case ChangeBlurgAbility.ICE_BLOCK_ABILITY:
				return iceText;
			default:
				return fireText;
		}
	}

	IEnumerator TweenDelay() {
		float targetTime = Time.realtimeSinceStartup + bulletTimeStart;
		while (Time.realtimeSinceStartup < targetTime) {
			yield return null;
		}
		EventDispatcher<float>.Post(bulletTimeLength, EventList.BULLET_TIME_START);
		targetTime = Time.realtimeSinceStartup + delay;
		while (Time.realtimeSinceStartup < targetTime) {
			yield return null;
		}
		for (int i = 0; i < tweens.Length; i++) {
			tweens[i].Play(false);
		}
	}
}
