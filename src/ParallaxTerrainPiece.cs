using UnityEngine;

/// <summary>
/// Script of the "ParallaxPiece" prefab: holds the parallax copies of a terrain piece's splines and
/// keeps them beside that piece.
/// </summary>
public class ParallaxTerrainPiece : MonoBehaviour
{
	public TerrainPiece associatedTerrainPiece;
	public bool startingPiece;
	public bool examinationRoom;

	private Vector3 offset;

	/// <summary>
	/// Remembers where the copies sit relative to the piece, so Reset can follow the piece.
	/// </summary>
	public void Setup(RageSpline spline, RageSpline secondSpline = null)
	{
		offset = transform.position - associatedTerrainPiece.transform.position;
	}

	/// <summary>
	/// Puts the copies back beside the piece after it moved.
	/// </summary>
	public void Reset()
	{
		transform.position = associatedTerrainPiece.transform.position + offset;
	}
}
