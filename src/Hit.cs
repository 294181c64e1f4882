/*
 * A reusable timed effect. Deploy moves it to a new x and y while keeping its z, shows objectRef,
 * plays the named animator state and starts the timer. Update calls Remove once more than length
 * seconds have passed, which stops playback and hides the object.
 */
using UnityEngine;

public class Hit : MonoBehaviour
{
	public string animation;
	public float length;
	public Animator animatorRef;
	public GameObject objectRef;
	public Transform transformRef;
	public bool isActive;
	private float timer;
	
	void Update()
	{
		if(isActive)
		{
		    timer += Time.deltaTime;
				
		    if(timer > length)
		        Remove();
		}
	}
	
	public void Deploy(Vector3 position)
	{
		var pos = transformRef.position;
		pos.x = position.x;	pos.y = position.y;
		transformRef.position = pos;
		
		objectRef.SetActive(true);
		animatorRef.Play(animation); 
		isActive = true;
		// Resetting here means a redeploy before removal restarts the full length.
		timer = 0;
	}
	
	public void Remove()
	{
		animatorRef.StopPlayback();
		isActive = false;
		objectRef.SetActive(false);
	}
}
