using UnityEngine;

/// <summary>
/// The main camera: follows what the player controls along x, and on a round reset glides back to
/// the lab before announcing that the round can be set up (EventList.CAMERA_RESET).
/// </summary>
public class DimeCameraChase : MonoBehaviour
{
	private const float LEAD_DISTANCE = 20f;
	private const float FOLLOW_RATE = 10f;
	private const float GLIDE_RATE = 4f;

	public bool resetting;

	private Transform target;
	private Camera chaseCamera;
	private Vector3 labPosition;

	void Awake()
	{
		chaseCamera = GetComponent<Camera>();
		labPosition = transform.position;
	}

	void Start()
	{
		EventDispatcher<Transform>.AddReceiver(TransformListener);
	}

	/// <summary>
	/// Follows the creature once it is picked up, and the staff it possesses until it comes back.
	/// </summary>
	private void TransformListener(Transform player, int context)
	{
		if (context == EventList.BLURG_PICKED_UP || context == EventList.ENEMY_POSSESSED || context == EventList.ENEMY_VACATED)
		{
			target = player;
		}
	}

	void LateUpdate()
	{
		Vector3 position = transform.position;
		if (resetting)
		{
			position = Vector3.Lerp(position, labPosition, GLIDE_RATE * Time.deltaTime);
			if (Vector3.Distance(position, labPosition) < 0.5f)
			{
				position = labPosition;
				resetting = false;
				transform.position = position;
				EventDispatcher<int>.Post(0, EventList.CAMERA_RESET);
				return;
			}
		}
		else if (target != null)
		{
			position.x += (GetHeadingX() - position.x) * Mathf.Clamp01(FOLLOW_RATE * Time.deltaTime);
		}
		transform.position = position;
	}

	public void Reset()
	{
		resetting = true;
	}

	/// <summary>
	/// The x the camera is heading for: ahead of the target, never left of the lab.
	/// </summary>
	private float GetHeadingX()
	{
		if (resetting || target == null)
		{
			return resetting ? labPosition.x : transform.position.x;
		}
		return Mathf.Max(labPosition.x, target.position.x + LEAD_DISTANCE);
	}

	private float GetHalfWidth()
	{
		return chaseCamera.orthographicSize * chaseCamera.aspect;
	}

	public float GetCameraLeftCurrent()
	{
		return transform.position.x - GetHalfWidth();
	}

	public float GetCameraRightCurrent()
	{
		return transform.position.x + GetHalfWidth();
	}

	public float GetCameraLeftAdjusted()
	{
		return GetHeadingX() - GetHalfWidth();
	}

	public float GetCameraRightAdjusted()
	{
		return GetHeadingX() + GetHalfWidth();
	}
}
