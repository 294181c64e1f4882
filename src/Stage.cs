using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The terrain pieces TerrainManager joins: the starting piece, the pieces in use and the free pool.
/// </summary>
public class Stage : MonoBehaviour
{
	private const float OFFSTAGE_X = -10000f;

	public TerrainPiece startingPiece;
	public TerrainPiece[] terrainPieces;

	public List<TerrainPiece> inUseTerrain = new List<TerrainPiece>();
	public List<TerrainPiece> freeTerrain = new List<TerrainPiece>();

	/// <summary>
	/// Builds every piece's physics and parallax copies, then fills the free pool with all pieces but
	/// the starting one.
	/// </summary>
	public void Setup()
	{
		startingPiece.Setup();
		for (int i = 0; i < terrainPieces.Length; i++)
		{
			terrainPieces[i].Setup();
		}
		Reset();
	}

	/// <summary>
	/// Puts every piece but the starting one back in the free pool, which TerrainManager has just
	/// cleared, and moves them off the stage so only joined pieces are ground.
	/// </summary>
	public void Reset()
	{
		for (int i = 0; i < terrainPieces.Length; i++)
		{
			Vector3 position = terrainPieces[i].transform.position;
			position.x = OFFSTAGE_X;
			terrainPieces[i].transform.position = position;
			freeTerrain.Add(terrainPieces[i]);
		}
	}
}
