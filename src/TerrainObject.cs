using UnityEngine;

/// <summary>
/// Base of the objects that stand on a terrain piece; the piece resets them each time it is placed.
/// </summary>
public class TerrainObject : MonoBehaviour
{
	public virtual void Reset()
	{
	}
}
