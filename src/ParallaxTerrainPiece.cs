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
	public RageSpline spline1;
	public RageSpline spline2;

	private Vector3 offset;

	public void Setup(RageSpline spline)
	{
		Setup(spline, null);
	}

	/// <summary>
	/// Remembers where the copies sit relative to the piece, so Reset can follow the piece.
	/// </summary>
	public void Setup(RageSpline spline, RageSpline secondSpline)
	{
		spline1 = spline;
		spline2 = secondSpline;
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
