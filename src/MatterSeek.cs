/*
 * Animates one pooled pickup through three phases driven from Update. It grows from zero to its
 * prefab scale, then flies toward the on-screen position of a UI target. It then hides itself and
 * adds its amount to RoundManager.currencyCollected, and counts a cupcake in StatisticsManager
 * when isCupcake is set. Deploy must run before each use, because it resets both lerp counters.
 * MatterSmash watches isActive to return finished pickups to its pool.
 */
using UnityEngine;

public class MatterSeek : MonoBehaviour
{
	private float seekTime;
	private float scaleTime;
	public bool isCupcake;
	private Vector3 originalScale;
	private int amount;
	
	private Transform target;
	private Camera uiCamera;
	public bool isActive = false;
	
	
	/***** Lerps Vars *****/
	private float scaleI;
    private float scaleRate;
    private float seekI;
    private float seekRate;
	/**********************/
	
	public void Awake()
	{
		originalScale = transform.localScale;
		transform.localScale = Vector3.zero;
		// Integer Random.Range gives a whole-degree z tilt from 0 to 359.
		transform.localEulerAngles = Vector3.forward * Random.Range(0,360);
	}
	
	public void Deploy(float x, float y, float seekTime, float scaleTime, int amount, Transform target, Camera uiCamera)
	{
		var position = new Vector3(x, y, transform.localPosition.z);
		gameObject.SetActive(true);
		
		transform.localPosition = position; 
		this.seekTime = seekTime;
		this.scaleTime = scaleTime;
		this.amount = amount;
		isActive = true;
		this.target = target;
		this.uiCamera = uiCamera;
		
		scaleI = 0;
		// Rates are reciprocals of durations. For example, scaleTime 0.5 gives a rate of 2, so
		// scaling takes about 0.5 s.
		scaleRate = 1/scaleTime;
		seekI = 0;
		seekRate = 1/seekTime;
	}
	
	void Update()
	{
		if(isActive)
		{
			SeekTarget();	
		}
	}
	
	void SeekTarget()
	{
		// While the round is over, both phases are skipped, so an active pickup finishes at once
		// and still adds its amount.
		if(scaleI < 1 && !RoundManager.IsRoundOver())
		{
			scaleI += Time.deltaTime * scaleRate;
			// Lerping from the current scale with a rising factor closes the gap faster than
			// linear, and lands exactly on originalScale once scaleI reaches 1.
			transform.localScale = Vector3.Lerp(transform.localScale, originalScale, scaleI);
		}
		else if(seekI < 1 && !RoundManager.IsRoundOver())
		{
			seekI += Time.deltaTime * seekRate;
			Vector3 guiTargetPos = GetTarget();
			// Aims 2 units right of and 1 unit above the icon's mapped position.
			guiTargetPos.x += 2;
			guiTargetPos.y += 1;
			Vector3 pos = transform.position;
			pos = Vector3.Lerp(pos, guiTargetPos, seekI);
			transform.position = new Vector3(pos.x, pos.y, transform.position.z);
		}
		else
		{			
			gameObject.SetActive(false);
		    isActive = false;
			// Scale goes back to zero so the next Deploy grows from nothing again.
			transform.localScale = new Vector3(0,0,0);
			RoundManager.currencyCollected += amount;
			
			if(isCupcake)
			{
				StatisticsManager.roundCupcakes += 1;
				StatisticsManager.careerCupcakes += 1;
			}
		}
	}
	
	Vector3 GetTarget()
	{
	    // The icon is projected through the UI camera into screen space and then turned back into
	    // a world point with the main camera, so the pickup heads to where the icon appears on
	    // screen.
	    Vector3 uiPos = uiCamera.WorldToScreenPoint(target.position);
		return Camera.main.ScreenToWorldPoint(uiPos);
	}
}
