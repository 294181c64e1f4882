/*
 * Each frame, turns a needle and sets two fill bars from the current speed as a share of the total
 * max speed. The redline bar follows the full speed, while the base bar is capped at the share
 * that base speed makes up.
 */
using UnityEngine;

public class Speedo : MonoBehaviour {
	
	public UIFilledSprite baseSpeedFilledSprite;
	public UIFilledSprite redliningFilledSprite;
	
	public Rigidbody blurg;
	public Transform needle;
	public float minRotation;
	public float maxRotation;
	public float filledMin;
	public float filledMax;
		
	private float rotationSize;
	private float filledSize;
	private MovementForceAdjust forceAdjust;
	
	// Use this for initialization
	void Start () {
		forceAdjust = blurg.GetComponent<MovementForceAdjust>();
		// The needle's starting angle and the bar's starting fill serve as the full-range spans,
		// so the setup in the scene defines the scale.
		rotationSize = needle.localEulerAngles.z;
		filledSize = baseSpeedFilledSprite.fillAmount;
	}
	
	// Update is called once per frame
	void Update () {
		float top = filledMin + filledSize * (PlayerProfile.baseSpeed/PlayerProfile.totalMaxSpeed);
		
		float percent = MovementForceAdjust.currentSpeed/PlayerProfile.totalMaxSpeed;
		float rotZ  = minRotation - rotationSize * percent;
		
		float newFilled = filledMin + filledSize * percent;
		
		redliningFilledSprite.fillAmount = newFilled;
		// Example: with filledMin 0, filledSize 0.8 and base speed 10 of a max of 20, top is 0.4.
		// At speed 15 newFilled is 0.6, so the redline bar shows 0.6 and the base bar is capped at
		// 0.4.
		if(newFilled > top){
			newFilled = top;
		}

		baseSpeedFilledSprite.fillAmount = newFilled;
		
		Vector3 angles = needle.localEulerAngles;
		angles.z = rotZ;
		needle.localEulerAngles = angles;
	}
	
}
