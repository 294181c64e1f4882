// The ground and what stands on it: gas bottles (GasBottle, FireController) and the fire blast
// (FireExplosion), hill charge stacking (HillCharge, PhysicsObjectManager), the coil-driven conveyor
// (ElectricityCoil, ConveyorBelt), pieces joined by TerrainManager from the Stage's pool (TerrainPiece,
// ParallaxTerrainPiece), the chase camera's glide back (DimeCameraChase) and a smashed barrier's post
// (BreakableBarrier).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Exercises the world objects through the in-process engine host, driving frames and simulated
/// time and asserting on transforms, colliders, velocities and posted events. Each test builds its
/// scene from helpers such as Obj, Child and Woken, then advances it with Frames or Run. Bottle and
/// Piece are local builders shared by the gas-bottle and terrain tests. Static state such as
/// HillCharge.stackedForce and the event dispatchers is read directly, so each assertion depends on
/// the steps before it. Each test ends with AssertNoEngineErrors, so an engine error logged
/// anywhere in the run also fails the test.
/// </summary>
[Collection(InProcess.Collection)]
public class RulesWorld : InProcess
{
	/// <summary>
	/// Builds a red-sprited bottle whose Fire child carries the FireController and whose Flame
	/// grandchild starts at scale 2. The flame is caught in a local because a lambda cannot capture
	/// an out parameter. The trailing 60 places the bottle at the x 60 that the pass check relies
	/// on.
	/// </summary>
	GasBottle Bottle(string name, float delay, out Transform flame)
	{
		Transform fireFlame = null;
		GasBottle bottle = Woken<GasBottle>(name, b =>
		{
			b.gameObject.AddComponent<SpriteRenderer>().color = Color.red;
			GameObject fire = Child(b.transform, "Fire");
			b.explosionController = fire.AddComponent<FireController>();
			GameObject f = Child(fire.transform, "Flame");
			f.AddComponent<Animator>();
			f.transform.localScale = new Vector3(2f, 2f, 1f);
			fireFlame = f.transform;
			b.delayTime = delay;
		}, 60f);
		flame = fireFlame;
		return bottle;
	}

	[Fact]
	public void GasBottleExplodesOnPassOrAfterDelayHidesWhenFireHasGrownAndResetRestoresIt()
	{
		Transform flameA, flameB, flameC;
		GasBottle timed = Bottle("TimedBottle", 0.2f, out flameA);
		GasBottle passed = Bottle("PassedBottle", 5f, out flameB);
		GasBottle cancelled = Bottle("CancelledBottle", 0.2f, out flameC);
		Rigidbody body = Obj("Burning").AddComponent<Rigidbody>();
		body.useGravity = false;
		Frames(1);
		SpriteRenderer sprite = timed.GetComponent<SpriteRenderer>();
		// After one frame the flame has already been shrunk to zero, so the later growth checks
		// start from nothing.
		Assert.Equal(Vector3.zero, flameA.localScale);

		timed.Burn(body);
		passed.Burn(body);
		cancelled.Burn(body);
		// Resetting straight after Burn should leave this bottle's explosion pending but
		// cancelled; it is checked at the end.
		cancelled.Reset();
		Assert.True(timed.OnFire());
		// With a 0.2 s delay, 0.1 s is too early for any growth; by 0.4 s the flame is partway
		// between zero and its full scale of 2.
		Run(0.1f);
		Assert.Equal(Vector3.zero, flameA.localScale);
		Run(0.3f);
		Assert.InRange(flameA.localScale.x, 0.01f, 1.99f);
		Assert.Equal(Color.red, sprite.color);
		Run(1f);
		// The sprite is hidden only once the fire has grown, not the moment it starts.
		Assert.Equal(Color.clear, sprite.color);
		timed.Reset();
		Assert.Equal(Color.red, sprite.color);
		Assert.False(timed.OnFire());

		// Five seconds' delay: nothing until the body is past the bottle (x 60 + buffer 5).
		Assert.Equal(Vector3.zero, flameB.localScale);
		// 70 is past the bottle's 60 plus the 5 buffer, so the pass trigger fires long before the
		// five-second delay.
		body.position = new Vector3(70f, 0f, 0f);
		Run(0.2f);
		Assert.True(flameB.localScale.x > 0f);

		// Reset while the explosion was pending cancels it.
		Run(1.5f);
		Assert.Equal(Vector3.zero, flameC.localScale);
		Assert.Equal(Color.red, cancelled.GetComponent<SpriteRenderer>().color);
		Assert.False(cancelled.OnFire());
		AssertNoEngineErrors();
	}

	[Fact]
	public void EveryFireBlastStartsFromItsOwnRadius()
	{
		Rigidbody blurg = Obj("Blurg").AddComponent<Rigidbody>();
		blurg.useGravity = false;
		// The blast's trigger sphere starts at radius 5; Explode grows it.
		FireExplosion blast = Woken<FireExplosion>("FireExplosion", f =>
		{
			f.gameObject.AddComponent<SphereCollider>().radius = 5f;
			f.explosionSprite = Child(f.transform, "Sprite").transform;
			f.blurgRigid = blurg;
		});
		Frames(1);
		SphereCollider zone = blast.GetComponent<SphereCollider>();
		blast.Explode(Vector3.zero);
		// After 4.5 s the zone has swollen past 200 and been switched off.
		Run(4.5f);
		Assert.False(zone.enabled);
		Assert.True(zone.radius > 200f, zone.radius.ToString());

		blast.Explode(Vector3.zero);
		// A second Explode must start again from the stored radius of 5, not from the grown one.
		Assert.Equal(5f, zone.radius);
		AssertNoEngineErrors();
	}

	[Fact]
	public void HillChargeStacksForceByLayerWithinOneSecondCappedAndPushesAlongTheHill()
	{
		GameObject hill = Obj("Hill");
		BoxCollider zone = hill.AddComponent<BoxCollider>();
		zone.size = new Vector3(10f, 10f, 10f);
		zone.isTrigger = true;
		// The trigger is tilted 30° about z, which sets the slope that is checked through the
		// velocity.
		hill.transform.eulerAngles = new Vector3(0f, 0f, 30f);
		hill.AddComponent<HillCharge>();
		GameObject wool = Obj("Wool", true, 100f);
		Rigidbody body = wool.AddComponent<Rigidbody>();
		body.useGravity = false;
		wool.AddComponent<BoxCollider>();

		// Each entry zeroes the velocity, parks the body at x 100 outside the 10-wide zone, then
		// drops it inside so a fresh trigger enter fires. It returns the shared static stack.
		System.Func<int, int> enter = layer =>
		{
			wool.layer = layer;
			body.velocity = Vector3.zero;
			body.position = new Vector3(100f, 0f, 0f);
			Run(0.05f);
			body.position = Vector3.zero;
			Run(0.05f);
			return HillCharge.stackedForce;
		};
		Assert.Equal(PhysicsObjectManager.hillFleeceForce, enter(PhysicsObjectManager.fleeceWoolLayer));

		// Pushed along the hill's slope.
		Vector3 v = body.velocity;
		// Along a 30° slope, vy/vx = tan(π/6) ≈ 0.577.
		Assert.Equal((float)System.Math.Tan(System.Math.PI / 6), v.y / v.x, 3);

		// Entries within one second add up. If the first fleece entry gives hillFleeceForce and
		// the second gives 40, each fleece entry adds 20; steel then lifts the stack to 120, and
		// further entries stay at the cap.
		Assert.Equal(40, enter(PhysicsObjectManager.fleeceWoolLayer));
		Assert.Equal(120, enter(PhysicsObjectManager.steelWoolLayer));
		Assert.Equal(PhysicsObjectManager.powerLineMaxForce, enter(PhysicsObjectManager.steelWoolLayer));
		Assert.Equal(PhysicsObjectManager.powerLineMaxForce, enter(PhysicsObjectManager.noWoolLayer));

		// More than a second since the last hill: the stack starts again.
		Run(1.1f);
		// This returns hillNoWoolForce alone, showing the stack was cleared after the 1.1 s gap.
		Assert.Equal(PhysicsObjectManager.hillNoWoolForce, enter(PhysicsObjectManager.noWoolLayer));
		// A layer with no force adds nothing but keeps the stack alive.
		Run(0.8f);
		// Layer 0 leaves the stack at 40 (the no-wool force) but restarts the one-second window.
		// After another 0.8 s a fleece entry therefore still stacks, giving 60.
		Assert.Equal(40, enter(0));
		Run(0.8f);
		Assert.Equal(60, enter(PhysicsObjectManager.fleeceWoolLayer));
		AssertNoEngineErrors();
	}

	[Fact]
	public void CoilDrivesConveyorPushingEveryBodyTouchingItAlike()
	{
		GameObject coil = Obj("Coil", true, 0f, 50f);
		BoxCollider zone = coil.AddComponent<BoxCollider>();
		zone.size = new Vector3(20f, 10f, 10f);
		zone.isTrigger = true;
		// The belt sits just below the coil's trigger, and both bodies start inside that trigger.
		ConveyorBelt belt = Obj("Belt", true, 0f, 45f).AddComponent<ConveyorBelt>();
		coil.AddComponent<ElectricityCoil>().electricityObjects = new ElectricityActivatedObject[] { belt };
		Rigidbody light = Obj("Light", true, -2f, 50f).AddComponent<Rigidbody>();
		Rigidbody heavy = Obj("Heavy", true, 2f, 50f).AddComponent<Rigidbody>();
		foreach (Rigidbody b in new[] { light, heavy })
		{
			b.useGravity = false;
			b.gameObject.AddComponent<BoxCollider>();
		}
		heavy.mass = 10f;

		Run(0.5f);
		Assert.True(light.velocity.x > 0f);
		// Light and heavy gain the same x velocity despite a tenfold mass difference, so the push
		// changes velocity directly, independent of mass.
		Assert.Equal(light.velocity.x, heavy.velocity.x, 5);
		Assert.Equal(0f, light.velocity.y);

		// Off the coil the push stops.
		light.position = new Vector3(-2f, 500f, 0f);
		Run(0.05f); // the push from the last step on the coil is still applied once
		float off = light.velocity.x;
		Run(0.5f);
		// Once off the coil the light body keeps a constant velocity, while the heavy one, still
		// on it, keeps speeding up past it.
		Assert.Equal(off, light.velocity.x);
		Assert.True(heavy.velocity.x > off);
		AssertNoEngineErrors();
	}

	/// <summary>
	/// The outline is flat x,y pairs turned into spline points; an odd trailing value is dropped by
	/// the integer halving.
	/// </summary>
	static TerrainPiece Piece(Transform terrain, Transform parallax, string name, float x, params float[] outline)
	{
		GameObject g = Child(terrain, name, x);
		TerrainPiece piece = g.AddComponent<TerrainPiece>();
		piece.parallaxContainer = parallax;
		GameObject ground = Child(g.transform, "Ground");
		ground.AddComponent<MeshRenderer>();
		RageSpline spline = ground.AddComponent<RageSpline>();
		spline.points = new Vector3[outline.Length / 2];
		for (int i = 0; i < spline.points.Length; i++) spline.points[i] = new Vector3(outline[2 * i], outline[2 * i + 1], 0f);
		piece.aestheticRageSpline = spline;
		return piece;
	}

	[Fact]
	public void TerrainJoinsPoolPiecesEndToEndRecyclesThoseBehindAndResetRestoresTheLab()
	{
		EngineHost.RegisterPrefab("ParallaxPiece", Prefab("ParallaxPiece", g => g.AddComponent<ParallaxTerrainPiece>()));
		DimeCameraChase cam = Woken<DimeCameraChase>("Camera", c => c.gameObject.AddComponent<Camera>().orthographicSize = 20f, 20f, 8.2f);
		Transform parallax = Obj("Parallax").transform;
		GameObject terrain = Obj("Terrain", false);
		TerrainManager manager = terrain.AddComponent<TerrainManager>();
		Stage stage = terrain.AddComponent<Stage>();
		manager.cam = cam;
		manager.buffer = 120f;
		manager.endlessStage = stage;
		// The lab spans x −60 to 140 at height −4, so its right end is (140, −4).
		TerrainPiece lab = Piece(terrain.transform, parallax, "Lab", 0f, -60, -4, 140, -4);
		lab.startingPiece = true;
		stage.startingPiece = lab;
		stage.terrainPieces = new[]
		{
			Piece(terrain.transform, parallax, "Flats", -10000f, 0, -4, 160, -4),
			Piece(terrain.transform, parallax, "Ramp", -10000f, 0, -4, 60, 2, 180, 2),
			Piece(terrain.transform, parallax, "Dip", -10000f, 0, 2, 40, -8, 170, -4),
			Piece(terrain.transform, parallax, "Long", -10000f, 0, -4, 200, -4)
		};
		terrain.SetActive(true);
		Frames(1);
		List<TerrainPiece> inUse = stage.inUseTerrain, free = stage.freeTerrain;
		Assert.Same(lab, inUse[0]);
		Assert.Equal(2, inUse.Count);

		int placed = 1;
		// Over 60 frames the camera advances 25 per frame, 1500 in all. placed counts frames in
		// which a new piece was appended to the end.
		for (int frame = 0; frame < 60; frame++)
		{
			TerrainPiece last = inUse[inUse.Count - 1];
			cam.transform.position += new Vector3(25f, 0f, 0f);
			Frames(1);
			if (inUse[inUse.Count - 1] != last) placed++;
			for (int i = 1; i < inUse.Count; i++)
			{
				// Each piece must start exactly where the previous one ends.
				Assert.Equal(inUse[i - 1].GetRight(), inUse[i].GetLeft());
			}
			foreach (TerrainPiece piece in stage.terrainPieces)
			{
				// Every pool piece is in exactly one of the in-use and free lists at all times.
				Assert.True(inUse.Contains(piece) ^ free.Contains(piece), piece.name);
			}
			// The lab is the starting piece and must never enter the free pool, even after it
			// scrolls behind.
			Assert.DoesNotContain(lab, free);
			foreach (TerrainPiece piece in inUse)
			{
				// The parallax copy is kept beside its piece: 10 higher and 8 further back.
				Vector3 copy = piece.parallaxPiece.GetComponentInChildren<RageSpline>().transform.position, ground = piece.aestheticRageSpline.transform.position;
				Assert.Equal(ground + new Vector3(0f, 10f, 8f), copy);
			}
		}
		Assert.DoesNotContain(lab, inUse);
		// More placements than pool pieces means pieces were recycled. The right edge must also
		// run ahead of the camera, and the first piece may trail its left edge by at most one
		// unit.
		Assert.True(placed > stage.terrainPieces.Length, placed.ToString());
		Assert.True(inUse[inUse.Count - 1].GetRight().x > cam.GetCameraRightCurrent());
		Assert.True(inUse[0].GetRight().x > cam.GetCameraLeftCurrent() - 1f);

		// A round reset leaves only the lab, back at the origin, with every pool piece free and
		// parked at x −10000.
		GUIEventDispatcher<int>.Post(0, GUIEvent.Reset_Round);
		Assert.Equal(new[] { lab }, inUse.ToArray());
		Assert.Equal(Vector3.zero, lab.transform.position);
		Assert.Equal(stage.terrainPieces.OrderBy(p => p.name), free.OrderBy(p => p.name));
		Assert.All(stage.terrainPieces, p => Assert.Equal(-10000f, p.transform.position.x));

		cam.transform.position = new Vector3(20f, 8.2f, 0f);
		Frames(1);
		Assert.Equal(2, inUse.Count);
		// A frame after the camera returns to start, one piece is joined again at the lab's right
		// end.
		Assert.Equal(new Vector3(140f, -4f, 0f), inUse[1].GetLeft());
		AssertNoEngineErrors();
	}

	[Fact]
	public void CameraLeadsTheCreatureNeverLeftOfTheLabAndGlidesBackBeforeCameraReset()
	{
		DimeCameraChase cam = Woken<DimeCameraChase>("Camera", c => c.gameObject.AddComponent<Camera>().orthographicSize = 20f, 20f, 8.2f);
		Frames(1);
		Transform creature = Obj("Blurg", true, -100f).transform;
		EventDispatcher<Transform>.Post(creature, EventList.BLURG_PICKED_UP);
		// The creature at −100 is left of the lab, yet the camera holds at its start x of 20.
		Run(1f);
		Assert.Equal(20f, cam.transform.position.x, 3);
		creature.position = new Vector3(300f, 0f, 0f);
		Run(2f);
		// With the creature at 300 the camera settles 20 ahead of it, at 320.
		Assert.Equal(320f, cam.transform.position.x, 1);

		List<KeyValuePair<int, int>> ints = Listen<int>();
		Vector3 atReset = Vector3.zero;
		// Captures the camera position at the moment CAMERA_RESET is posted.
		EventDispatcher<int>.AddReceiver((data, context) => { if (context == EventList.CAMERA_RESET) atReset = cam.transform.position; });
		cam.Reset();
		Frames(1);
		// One frame into the reset the camera is between its start and its chase position, so it
		// is gliding rather than jumping.
		Assert.InRange(cam.transform.position.x, 20.5f, 319.9f);
		Run(1f);
		Assert.DoesNotContain(ints, e => e.Value == EventList.CAMERA_RESET);
		Assert.True(cam.transform.position.x < 40f);
		Run(1f);
		// CAMERA_RESET is posted only once, with data 0, after the glide has reached the start
		// (20, 8.2, 0); resetting is then cleared.
		Assert.Equal(new[] { 0 }, ints.Where(e => e.Value == EventList.CAMERA_RESET).Select(e => e.Key).ToArray());
		Assert.Equal(new Vector3(20f, 8.2f, 0f), atReset);
		Assert.False(cam.resetting);
		AssertNoEngineErrors();
	}

	[Fact]
	public void FinalBarrierSmashedPostsTheSmashOnce()
	{
		BreakableBarrier glass = Woken<BreakableBarrier>("FinalGlass", b =>
		{
			b.collider.isTrigger = true;
			b.barrier = Barrier.Final;
		});
		GameObject blurg = Obj("Blurg", true, 100f);
		blurg.AddComponent<Rigidbody>().velocity = new Vector3(50f, 0f, 0f);
		Frames(1);
		List<KeyValuePair<KeyValuePair<Barrier, Transform>, int>> heard = Listen<KeyValuePair<Barrier, Transform>>();
		glass.OnTriggerEnter(blurg.AddComponent<SphereCollider>());
		// Two frames let a repeat post show up, so the single match proves the smash is reported
		// once.
		Frames(2);
		Assert.Single(heard, e => e.Value == 13);
		AssertNoEngineErrors();
	}
}
