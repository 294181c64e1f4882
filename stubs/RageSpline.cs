// Stand-in for RageSpline (vector spline shapes), not RageSpline: a small replacement written from the
// game's calls. A spline is its outline points in local space (filled in by the scene builder) and its
// colours; nothing is drawn. With physics set, RefreshMesh gives its object a MeshCollider whose
// outline is the top surface of the ground, so raycasts and bodies find it.
using UnityEngine;

public class RageSpline : MonoBehaviour
{
	public enum Physics { None, Boxed, MeshCollider }

	public Physics physics;
	public PhysicMaterial physicsMaterial;
	/// <summary>Inspector data: the outline points in local space.</summary>
	public Vector3[] points = new Vector3[0];
	public Color fillColor1 = Color.white;
	public Color fillColor2 = Color.white;
	public Color outlineColor1 = Color.black;
	public bool visible = true;

	/// <summary>Shown or hidden; also switches the object's Renderer when it has one.</summary>
	public bool Visible
	{
		get { return visible; }
		set
		{
			visible = value;
			Renderer r = GetComponent<Renderer>();
			if (r != null)
			{
				r.enabled = value;
			}
		}
	}

	public void SetFillColor1(Color color)
	{
		fillColor1 = color;
	}

	public void SetFillColor2(Color color)
	{
		fillColor2 = color;
	}

	public void SetOutlineColor1(Color color)
	{
		outlineColor1 = color;
	}

	public int GetPointCount()
	{
		return points == null ? 0 : points.Length;
	}

	public Vector3 GetPosition(int index)
	{
		return points[index];
	}

	public Vector3 GetPositionWorldSpace(int index)
	{
		return transform.TransformPoint(points[index]);
	}

	public void SetPointWorldSpace(int index, Vector3 position)
	{
		points[index] = transform.InverseTransformPoint(position);
	}

	/// <summary>The nearest point to position on the line through the points in world space.</summary>
	public Vector3 GetNearestPositionWorldSpace(Vector3 position)
	{
		int count = GetPointCount();
		if (count == 0)
		{
			return position;
		}
		Vector3 best = GetPositionWorldSpace(0);
		float bestDistance = Dot(best - position, best - position);
		for (int i = 1; i < count; i++)
		{
			Vector3 a = GetPositionWorldSpace(i - 1);
			Vector3 ab = GetPositionWorldSpace(i) - a;
			float length = Dot(ab, ab);
			float t = length > 0f ? Mathf.Clamp01(Dot(position - a, ab) / length) : 0f;
			Vector3 point = a + ab * t;
			float distance = Dot(point - position, point - position);
			if (distance < bestDistance)
			{
				best = point;
				bestDistance = distance;
			}
		}
		return best;
	}

	static float Dot(Vector3 a, Vector3 b)
	{
		return a.x * b.x + a.y * b.y + a.z * b.z;
	}

	/// <summary>With physics set, gives the object a MeshCollider over a copy of the points.</summary>
	public void RefreshMesh()
	{
		if (physics == Physics.None)
		{
			return;
		}
		MeshCollider mesh = GetComponent<MeshCollider>();
		if (mesh == null)
		{
			mesh = gameObject.AddComponent<MeshCollider>();
		}
		mesh.outline = points == null ? new Vector3[0] : (Vector3[])points.Clone();
		mesh.material = physicsMaterial;
	}
}
