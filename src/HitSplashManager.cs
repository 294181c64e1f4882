/*
 * Pools hit-splash objects. Start instantiates hitCount copies, cycling through hitPrefabs, and on
 * the third Update frame all of them are removed from view. Deploy moves the first idle hit into
 * the active list and places it. In later frames, hits whose isActive is false go back to the idle
 * list.
 */
using UnityEngine;
using System.Collections.Generic;

public class HitSplashManager : MonoBehaviour {

	public static HitSplashManager activeInstance;

	public GameObject[] hitPrefabs;
	public int hitCount = 20;

	private List<Hit> inActiveHits;
	private List<Hit> activeHits;

	private int firstSetup = 0;

	private void Awake(){
		activeInstance = this;
	}

	private void Start () {

		inActiveHits = new List<Hit>(hitCount);
		activeHits = new List<Hit>(hitCount);
		int prefabIndex = 0;
		// With 20 hits and 3 prefabs, the cycle makes 7, 7 and 6 copies.
		for(int index = 0; index < hitCount; index++){
			GameObject instance = Instantiate(hitPrefabs[prefabIndex]) as GameObject;
			inActiveHits.Add(instance.GetComponent<Hit>());
			prefabIndex++;
			if(prefabIndex == hitPrefabs.Length){
				prefabIndex = 0;
			}
		}
	}
	
	private void DisableAll(){
		for(int index = 0; index < inActiveHits.Count; index++){
			inActiveHits[index].Remove();
		}
	}

	private void Update () {
		if(firstSetup < 3){
			firstSetup++;
			if(firstSetup == 3){
				DisableAll();
			}
		}else{
			CheckFinished();
		}
	}

	private void CheckFinished(){
		for(int index = 0; index < activeHits.Count; index++){
			if(!activeHits[index].isActive){
				inActiveHits.Add(activeHits[index]);
				activeHits.RemoveAt(index);
			}
		}
	}

	public void Deploy(Vector3 position){
		// When every hit is already in use, the request is dropped.
		if(inActiveHits.Count > 0){
			Hit hit = inActiveHits[0];
			activeHits.Add(hit);
			inActiveHits.RemoveAt(0);
			hit.Deploy(position);
		}
	}
}
