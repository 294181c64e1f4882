/*
 * Keeps a fixed pool of 100 MatterSeek pickups and spawns them when enemies die. Start
 * instantiates the pool from the resource names in foodTypes, cycling through them, and parks
 * every pickup inactive under this transform. An ENEMY_KILLED float post calls EarnFood, which
 * deploys up to that many free pickups near the player and moves them to activeMatter. Each Update
 * keeps this object at blurg's x and moves pickups whose isActive has gone false back to the free
 * list.
 */
using UnityEngine;
using System.Collections.Generic;

public class MatterSmash : MonoBehaviour
{
	private const int MAX_MATTER = 100;
	private const float SEEK_TIME = 0.7f;
	private const float SCALE_TIME = 0.5f;
	private const int MATTER_VALUE = 1;
	
	private List<MatterSeek> inActiveMatter;
	private List<MatterSeek> activeMatter;
	
	public static MatterSmash activeInstance;
	
	public string[] foodTypes;
	
	public Camera uiCamera;
	public Transform matterIcon;
	public Transform blurg;
	
	void Awake()
	{
		activeInstance = this;	
	}
	
	// Use this for initialization
	void Start ()
	{
		inActiveMatter = new List<MatterSeek>();
		activeMatter = new List<MatterSeek>();
		
		var food = 0;
		
		// With three foodTypes, the pool alternates types 0, 1, 2, 0, 1, 2 and so on; foodTypes
		// must hold at least one name.
		for(var i = 0; i < MAX_MATTER; i++)
		{	
			var matter = Instantiate(Resources.Load(foodTypes[food])) as GameObject;
			inActiveMatter.Add(matter.GetComponent<MatterSeek>());
			matter.transform.parent = transform;
			matter.SetActive(false);
			
			food++;
			
			if(food == foodTypes.Length)
			{
				food = 0;	
			}
		}
		
		EventDispatcher<float>.AddReceiver(FloatHandler);
	}
	
	void Update()
	{
		if(blurg != null)
		{
			// Only x follows the player; y and z stay where the object was placed.
			var pos = transform.position;
			pos.x = blurg.position.x;
			transform.position = pos;	
		}
		
		for(var i = 0; i < activeMatter.Count; i++)
		{
			if(!activeMatter[i].isActive)
			{
				inActiveMatter.Add(activeMatter[i]);
				activeMatter.RemoveAt(i);
			}
		}
	}

	public void EarnFood(float amount)
	{	
	    // Pickups spawn while any are free; a request larger than the free pool is capped to it.
	    if(inActiveMatter.Count > 0)
	    {	
			if(amount >= inActiveMatter.Count)
			    amount = inActiveMatter.Count;	
			
		    // The count is compared as a float, so an amount of 2.5 deploys three pickups (i = 0,
		    // 1, 2).
		    for(var i = 0; i < amount; i++)
		    {
			    if(inActiveMatter.Count > 0)
				{
					MatterSeek matter = inActiveMatter[0];
					// Integer Random.Range excludes its upper bound, so x runs from -5 to 4 and y
					// from 0 to 9 plus the player's height. Deploy uses these as local position
					// under this object.
					var xPos = Random.Range(-5, 5);
					var yPos = Random.Range(0, 10) + blurg.position.y;
					
					// Each pickup carries MATTER_VALUE (1), which MatterSeek adds to the currency
					// total when it finishes.
					matter.Deploy(xPos, yPos, SEEK_TIME, SCALE_TIME, MATTER_VALUE, matterIcon, uiCamera);
					
					inActiveMatter.Remove(matter);
					activeMatter.Add(matter);
			    }
			    else
			    {
				    throw new UnityException("FIX THIS MATTER SHIT");	
			    }
			}
		}
	}
	
	public void FloatHandler(float data, int context)
	{
		if(context == EventList.ENEMY_KILLED)
		{
			EarnFood(data);	
		}
	}
}
