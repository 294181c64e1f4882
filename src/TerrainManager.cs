/*
 * Streams an endless row of terrain pieces around the chase camera. inUseTerrain runs left to
 * right and freeTerrain is the spare pool, both taken from the Stage. While the camera is not
 * resetting, each Update appends a random spare piece aligned to the last one when the camera's
 * right edge nears it, recycles the first piece once the camera is far past it, and raycasts to
 * track the piece and point under the camera. Reset_Round clears both lists and restores the
 * starting piece.
 */
using System.Collections.Generic;
using UnityEngine;

public class TerrainManager : MonoBehaviour {
	public const int PHYSICS_HEIGHT_DIF = 5;
	public float buffer = 20f;
	public float killBuffer = 40f;

	public DimeCameraChase cam;

	private const int PARALLAX_Z = 30;

	public Stage endlessStage;
	public int stageIndex;

	public bool setup;

	private TerrainPiece startingPiece;
	public Vector3 pointUnderCamera;

	private List<TerrainPiece> inUseTerrain;
	private List<TerrainPiece> freeTerrain;

	private Vector3 startingPiecePosition;

	/// <summary>
	/// the terrain piece the camera is currently over
	/// </summary>
	private TerrainPiece pieceUnderCamera;

	private Vector3 lastPieceUnderCameraRight;

	private bool finalStretch;

	private void Start() {
		// Build stage
		endlessStage.Setup();
		
		GUIEventDispatcher<int>.AddReceiver(OnRestartEvent);
		
		stageIndex = 0;
		// Lists are reference types, so adding and removing here changes the Stage's lists as
		// well.
		inUseTerrain = endlessStage.inUseTerrain;
		freeTerrain = endlessStage.freeTerrain;
		startingPiece = endlessStage.startingPiece;
		startingPiecePosition = startingPiece.transform.position;
		
		pieceUnderCamera = startingPiece;
		lastPieceUnderCameraRight = pieceUnderCamera.GetRight();
		
		inUseTerrain.Add(startingPiece);
		
		setup = true;
		finalStretch = false;
	}
	
	private void SwapStage(Stage stage) {
		startingPiece = stage.startingPiece;
		inUseTerrain = stage.inUseTerrain;
		freeTerrain = stage.freeTerrain;
	}

	private void Update () {
		if (!cam.resetting) {
			Vector3 lastPieceRight = inUseTerrain[inUseTerrain.Count-1].GetRight();
			Vector3 firstPieceLeft = inUseTerrain[0].GetLeft();
			// At most one piece is added per frame; a fast camera catches up over several frames.
			if (cam.GetCameraRightCurrent() > lastPieceRight.x - buffer && !finalStretch) {
				AddNewPiece(lastPieceRight);
			}

			if (cam.GetCameraLeftAdjusted() > firstPieceLeft.x + killBuffer) {
				RemoveLeft();
			}

			CheckTerrainUnderCamera();
			CheckPointUnderCamera();
		}
	}

	private void RemoveLeft() {
		// The last remaining piece is never removed, so Update's first and last lookups stay
		// valid; a starting piece leaves the row without rejoining the pool.
		if (inUseTerrain.Count > 1) {
			if (cam.GetCameraLeftAdjusted() > inUseTerrain[0].GetRight().x) {
				if (!inUseTerrain[0].startingPiece) {
					freeTerrain.Add(inUseTerrain[0]);
				}
				inUseTerrain[0].Removed();
				inUseTerrain.RemoveAt(0);
			}
		}
	}
	
	private void AddNewPiece(Vector3 lastPieceRight) {
		if (freeTerrain.Count > 0) {
			int index = Random.Range(0, freeTerrain.Count);
			AddNewPiece(lastPieceRight, freeTerrain[index]);
		}
	}
	
	private void AddNewPiece(Vector3 lastPieceRight, TerrainPiece terrain) {
		Vector3 newPieceLeft = terrain.GetLeft();
		// If the last right edge is at (50, 2, 0) and the new left edge at (10, 5, 0), the piece
		// moves by (40, -3, 0) so the edges meet.
		Vector3 offset = lastPieceRight - newPieceLeft;
		terrain.transform.position += offset;
		terrain.Placed();
		inUseTerrain.Add(terrain);
		freeTerrain.Remove(terrain);
	}

	private void onEnable() {
		GUIEventDispatcher<int>.AddReceiver(OnRestartEvent);
	}

	private void onDisable() {
		GUIEventDispatcher<int>.RemoveReceiver(OnRestartEvent);
	}

	// Unity never calls the lower-case hooks, so the receiver is released here.
	private void OnDestroy() {
		onDisable();
	}
	
	private void OnRestartEvent(int data, GUIEvent context) {
		if (context == GUIEvent.Reset_Round) {
			ResetTerrain();
		}
	}
	
	private void ResetTerrain() {
		inUseTerrain.Clear();
		freeTerrain.Clear();
		stageIndex = 0;
		endlessStage.Reset();
		pieceUnderCamera = startingPiece;
		lastPieceUnderCameraRight = pieceUnderCamera.GetRight();
		
		setup = true;
		
		startingPiece.transform.position = startingPiecePosition;
		startingPiece.Placed();
		inUseTerrain.Add(startingPiece);
		
		finalStretch = false;
	}

	private void CheckTerrainUnderCamera () {
		if (cam.transform.position.x > lastPieceUnderCameraRight.x) {
			RaycastHit hit = new RaycastHit();
			int layerMask = 1 << PhysicsObjectManager.terrainPhysicsLayer;
			// The ray starts 10 units past the old right edge and 1000 up, so with a 3000 reach it
			// meets whichever piece lies there.
			Vector3 raycastPosition = lastPieceUnderCameraRight;
			raycastPosition.x += 10;
			raycastPosition.y += 1000;
			if (Physics.Raycast(raycastPosition, Vector3.down, out hit, 3000, layerMask)) {
				// The hit collider is the physics copy that TerrainPiece parents under the piece,
				// so its parent carries the TerrainPiece.
				pieceUnderCamera = hit.transform.parent.GetComponent<TerrainPiece>();
				lastPieceUnderCameraRight = pieceUnderCamera.GetRight();
			}
		}
	}
	
	private void CheckPointUnderCamera() {
		RaycastHit hit = new RaycastHit();
		int layerMask = 1 << PhysicsObjectManager.terrainPhysicsLayer;
		if (Physics.Raycast(cam.transform.position, Vector3.down, out hit, 3000, layerMask)) {
			pointUnderCamera = hit.point;
		}
	}

	public Vector3 GetNearestSplinePointUnderCamera(Vector3 point) {
		return pieceUnderCamera.aestheticRageSpline.GetNearestPositionWorldSpace(point);
	}

	public TerrainPiece GetNearestTerrainPiece(Vector3 point) {
		// Assumes left-to-right order: the last piece whose origin lies left of point wins, and
		// the first piece is returned if none does.
		TerrainPiece closest = inUseTerrain[0];
		for (int i = 0; i < inUseTerrain.Count; i++) {
			if (point.x > inUseTerrain[i].transform.position.x) {
				closest = inUseTerrain[i];
			}
		}
		return closest;
	}
}
