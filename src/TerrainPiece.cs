/*
 * Builds the physics and parallax copies of a terrain piece and reports its world-space edges.
 * Setup caches child objects, then clones each set aesthetic spline into a hidden mesh collider on
 * the terrain physics layer and into a half-width, raised, pushed-back copy inside a parallax
 * piece loaded from resources. TerrainManager chains pieces by moving one so its GetLeft meets the
 * previous GetRight, and calls Placed whenever a piece is laid down so its child objects reset.
 * CreateCeilingLandscape separately adds an upside-down copy as a ceiling.
 */
using System.Collections.Generic;
using UnityEngine;

public class TerrainPiece : MonoBehaviour {
	private const int CEILING_HEIGHT = 35;
	public bool parallaxVisible = true;

	public PhysicMaterial physicsMaterial;
	public Material ceilingMaterial;
	public Transform parallaxContainer;
	public Color parallaxBaseColor1;
	public Color parallaxOutlineColor1;
	public Color parallaxBaseColor2;
	public Color parallaxOutlineColor2;
	public RageSpline aestheticRageSpline;
	public RageSpline aestheticRageSpline2;

	public ParallaxTerrainPiece parallaxPiece;

	public bool examinationRoom;
	public bool startingPiece;
	public BreakableBarrier breakableBarrier;

	private TerrainObject[] terrainObjects;
	private Crate[] crates;

	public void Setup() {
		// These lookups run before any copies are added, and the child parallax piece found here
		// is kept only when no aesthetic spline is set.
		terrainObjects = GetComponentsInChildren<TerrainObject>();
		crates = GetComponentsInChildren<Crate>();
		parallaxPiece = GetComponentInChildren<ParallaxTerrainPiece>();
		if (aestheticRageSpline2 != null) {
			CreatePhysicsLandscape(aestheticRageSpline);
			CreatePhysicsLandscape(aestheticRageSpline2);
			parallaxPiece = CreateParallaxLandscape(aestheticRageSpline, aestheticRageSpline2);
		} else if (aestheticRageSpline != null) {
			CreatePhysicsLandscape(aestheticRageSpline);
			parallaxPiece = CreateParallaxLandscape(aestheticRageSpline);
		}
	}

	private void CreatePhysicsLandscape(RageSpline rageSpline) {
		Transform t = Instantiate(rageSpline.transform) as Transform;
		// TerrainManager's downward raycasts mask for this layer, so they find this copy's
		// collider.
		t.gameObject.layer = PhysicsObjectManager.terrainPhysicsLayer;
		t.parent = transform;
		RageSpline spline = t.GetComponent<RageSpline>();
		spline.Visible = false;
		spline.physics = RageSpline.Physics.MeshCollider;
		if (physicsMaterial != null) {
			spline.physicsMaterial = physicsMaterial;
		}

		Vector3 position = rageSpline.transform.localPosition;
		// The collider sits 2 units below the drawn outline.
		position.y -= 2;
		t.localPosition = position;

		spline.RefreshMesh();
	}

	private ParallaxTerrainPiece CreateParallaxLandscape(RageSpline rageSpline) {
		Transform t1 = CreateParallaxTransform(rageSpline);
		// A "ParallaxPiece" prefab must exist under a Resources folder, or setup fails here.
		ParallaxTerrainPiece parallax = (Instantiate(Resources.Load("ParallaxPiece")) as GameObject)
			.GetComponent<ParallaxTerrainPiece>();
		parallax.transform.parent = parallaxContainer;
		parallax.associatedTerrainPiece = this;
		parallax.startingPiece = startingPiece;
		parallax.examinationRoom = examinationRoom;
		
		RageSpline spline1 = t1.GetComponent<RageSpline>();
		SetupParallaxSpline(spline1, parallaxBaseColor1, parallaxOutlineColor1);
		// Setting the parent keeps world position, so the offsets CreateParallaxTransform gave
		// relative to this piece survive the move.
		spline1.transform.parent = parallax.transform;
		spline1.RefreshMesh();
		spline1.Visible = parallaxVisible;

		parallax.Setup(spline1);
		
		return parallax;
	}

	public void CreateCeilingLandscape(RageSpline rageSpline) {
		Transform t = Instantiate(rageSpline.transform) as Transform;
		t.parent = transform;
		RageSpline spline = t.GetComponent<RageSpline>();
		spline.physics = RageSpline.Physics.Boxed;
		spline.GetComponent<MeshRenderer>().material = ceilingMaterial;

		// Points are saved in world space before flipping the scale and written back in world
		// space, so the flipped copy keeps the ground's outline.
		List<Vector3> points = new List<Vector3>();
		int count = rageSpline.GetPointCount();
		for (int i = 0; i < count; i++) {
			points.Add(rageSpline.GetPositionWorldSpace(i));
		}

		Vector3 flipped = t.localScale;
		// Negating the y scale mirrors the copy vertically.
		flipped.y = -flipped.y;
		t.localScale = flipped;

		for (int i = 0; i < count; i++) {
			spline.SetPointWorldSpace(i, points[i]);
		}
		spline.RefreshMesh();

		Vector3 position = rageSpline.transform.localPosition;
		// Places the ceiling 35 units above the ground spline, in this piece's local space.
		position.y += CEILING_HEIGHT;
		t.localPosition = position;

		Debug.Log("Ceiling Generated!");
		t.gameObject.layer = PhysicsObjectManager.terrainCeilingPhysicsLayer;
	}

	private ParallaxTerrainPiece CreateParallaxLandscape(RageSpline rageSpline1, RageSpline rageSpline2) {
		Transform t1 = CreateParallaxTransform(rageSpline1);
		Transform t2 = CreateParallaxTransform(rageSpline2);
		ParallaxTerrainPiece parallax = (Instantiate(Resources.Load("ParallaxPiece")) as GameObject)
			.GetComponent<ParallaxTerrainPiece>();
		parallax.transform.parent = parallaxContainer;
		parallax.associatedTerrainPiece = this;
		parallax.startingPiece = startingPiece;
		parallax.examinationRoom = examinationRoom;

		RageSpline spline1 = t1.GetComponent<RageSpline>();
		RageSpline spline2 = t2.GetComponent<RageSpline>();
		SetupParallaxSpline(spline1, parallaxBaseColor1, parallaxOutlineColor1);
		SetupParallaxSpline(spline2, parallaxBaseColor2, parallaxOutlineColor2);
		spline1.transform.parent = parallax.transform;
		spline1.RefreshMesh();
		spline1.Visible = parallaxVisible;
		spline2.transform.parent = parallax.transform;
		spline2.RefreshMesh();
		spline2.Visible = parallaxVisible;

		parallax.Setup(spline1, spline2);
		
		return parallax;
	}

	private Transform CreateParallaxTransform(RageSpline rageSpline) {
		Transform t = Instantiate(rageSpline.transform) as Transform;
		t.parent = transform;
		Vector3 scale = t.localScale;
		// Sets the width scale to 0.5 outright rather than halving the current scale; the copy is
		// then raised 10 and pushed 8 back in z.
		scale.x = 0.5f;
		t.localScale = scale;
		Vector3 position = rageSpline.transform.localPosition;
		position.y += 10;
		position.z += 8;
		t.localPosition = position;
		return t;
	}

	private void SetupParallaxSpline(RageSpline parallaxSpline, Color parallaxBaseColor,
		Color parallaxOutlineColor) {
		// Both fill colours get the base colour, giving a flat fill.
		parallaxSpline.SetFillColor1(parallaxBaseColor);
		parallaxSpline.SetFillColor2(parallaxBaseColor);
		parallaxSpline.SetOutlineColor1(parallaxOutlineColor);
	}

	public Vector3 GetLeft() {
		Vector3 left = new Vector3();
		// With no points the result is the zero vector; otherwise it is the point with the
		// smallest x.
		if (aestheticRageSpline.GetPointCount() > 0) {
			left = aestheticRageSpline.GetPositionWorldSpace(0);
			for (int i = 0; i < aestheticRageSpline.GetPointCount(); i++) {
				Vector3 point = aestheticRageSpline.GetPositionWorldSpace(i);
				if (point.x < left.x) {
					left = point;
				}
			}
		}
		return left;
	}

	public Vector3 GetRight() {
		Vector3 right = new Vector3();
		// The second spline, when set, gives the right edge, while GetLeft always reads the first,
		// so a two-spline piece spans both.
		RageSpline spline = aestheticRageSpline2 != null ? aestheticRageSpline2 : aestheticRageSpline;
		// right starts at the zero vector, so with no points the zero vector is returned.
		for (int i = 0; i < spline.GetPointCount(); i++) {
			Vector3 point = spline.GetPositionWorldSpace(i);
			if (point.x > right.x) {
				right = point;
			}
		}
		return right;
	}

	public void Placed() {
		// Null checks cover a piece placed before Setup has cached its children.
		if (terrainObjects != null) {
			for (int i = 0; i < terrainObjects.Length; i++) {
				terrainObjects[i].Reset();
			}
		}
		if (crates != null) {
			for (int i = 0; i < crates.Length; i++) {
				crates[i].Reset();
			}
		}
		if (parallaxPiece != null) {
			parallaxPiece.Reset();
		}
		// The breakable barrier is reset only on a starting piece.
		if (startingPiece && breakableBarrier != null) {
			breakableBarrier.Reset();
		}
	}
	
	public void Removed() {
	}
}
