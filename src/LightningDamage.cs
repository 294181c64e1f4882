/*
 * Holds a public Animator reference, lightningAnimator, and no behaviour.
 */
using UnityEngine;

public class LightningDamage : MonoBehaviour {
	public Animator lightningAnimator;
}
