/*
 * Sets the rigidbody's constraints to match the round. At ROUND_OVER, all position and rotation is
 * frozen. When BLURG_RELEASED names this transform, only z position and rotation stay frozen. When
 * the GUI posts Blurg_Returned, the constraints seen at Start are restored. onDisable removes the
 * round-over and restart receivers.
 */
using UnityEngine;

public class IdleControls : MonoBehaviour
{
	private RigidbodyConstraints defaultConstraints;
	private RigidbodyConstraints frozenConstraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
	private RigidbodyConstraints thrownConstraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
	
	// Use this for initialization
	void Start ()
	{
		EventDispatcher<int>.AddReceiver(RoundOverSetup);
		EventDispatcher<Transform>.AddReceiver(BeginRound);
		GUIEventDispatcher<int>.AddReceiver(OnRestartEvent);
		
		// Captured once at Start. Blurg_Returned restores this snapshot, not any constraints set
		// later by other code.
		defaultConstraints = rigidbody.constraints;
	}
	
	private void RoundOverSetup(int data, int context)
	{
		if(context == EventList.ROUND_OVER)
		{
			rigidbody.constraints = frozenConstraints;
		}
	}
	
	void onEnable()
	{
		GUIEventDispatcher<int>.AddReceiver(OnRestartEvent);
		EventDispatcher<int>.AddReceiver(RoundOverSetup);
	}
	
	void onDisable()
	{
		GUIEventDispatcher<int>.RemoveReceiver(OnRestartEvent);
		EventDispatcher<int>.RemoveReceiver(RoundOverSetup);
	}
	
	/// <summary>
	/// The engine calls this one, so onDisable's receivers are released at destroy.
	/// </summary>
	void OnDestroy()
	{
		onDisable();
	}
	
	private void OnRestartEvent(int data, GUIEvent context)
	{
		if(context == GUIEvent.Blurg_Returned)
		{
			rigidbody.constraints = defaultConstraints;
		}
	}
	
	private void BeginRound(Transform player, int context)
	{
		// Releases of other transforms are ignored, so only this object is freed to move in x and
		// y.
		if(context == EventList.BLURG_RELEASED && player.Equals(transform))
		{
			rigidbody.constraints = thrownConstraints;
		}
	}
}
