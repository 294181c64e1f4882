/// <summary>
/// One-method contract mapping an array of Vector2 vertices to an int array.
/// </summary>
public interface IRageTriangulator
{
	int[] Triangulate(UnityEngine.Vector2[] verts);
}
