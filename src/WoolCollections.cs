/*
 * Holds a list of sprite collection references assigned on the component, with no behaviour of its
 * own.
 */
using UnityEngine;

public class WoolCollections : MonoBehaviour
{
	public tk2dSpriteCollection[] collections;
}
