// Stand-in for the Unity engine (Unity 4 API), not Unity. It gives the game's scripts the members
// they use and runs them as Unity would, plainly: objects, components and transforms, the messages
// (Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy, OnTrigger*,
// OnApplicationPause), coroutines and Invoke, scaled and real time, simple rigid-body physics with
// triggers and raycasts, PlayerPrefs kept in a file, Resources, input keys, a seeded Random and an
// orthographic camera. Nothing is drawn and no sound is played. EngineHost at the end is the small
// host-facing API (not Unity's) that the host program uses to step frames, press keys and register
// prefabs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	#region Attributes and small types

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type t) { m_Type0 = t; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public abstract class PropertyAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message) { }
	}

	public enum RuntimePlatform
	{
		OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, WindowsWebPlayer = 5, IPhonePlayer = 8, Android = 11
	}

	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

	[Flags]
	public enum RigidbodyConstraints
	{
		FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotation = 112
	}

	public enum KeyCode { Escape = 27, Space = 32 }

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal string methodName;
		internal bool done;
		internal int waitKind; // 0 next frame, 1 seconds, 2 fixed step
		internal float resumeAt;
		internal int waitMark;
	}

	#endregion

	#region Maths

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 down { get { return new Vector3(0, -1, 0); } }
		public static Vector3 left { get { return new Vector3(-1, 0, 0); } }
		public static Vector3 right { get { return new Vector3(1, 0, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public float magnitude { get { return (float)Math.Sqrt(sqrMagnitude); } }
		public Vector3 normalized
		{
			get
			{
				float m = magnitude;
				return m > 1e-5f ? this / m : zero;
			}
		}
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 9.99999944E-11f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals(object other) { return other is Vector3 && this == (Vector3)other; }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2); }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}
		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
		public static float Distance(Vector2 a, Vector2 b) { return (a - b).magnitude; }
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
		}
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) : this(r, g, b, 1f) { }
		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color black { get { return new Color(0, 0, 0, 1); } }
		public static Color clear { get { return new Color(0, 0, 0, 0); } }
		public static Color red { get { return new Color(1, 0, 0, 1); } }
		public static Color green { get { return new Color(0, 1, 0, 1); } }
		public static bool operator ==(Color x, Color y)
		{
			float dr = x.r - y.r, dg = x.g - y.g, db = x.b - y.b, da = x.a - y.a;
			return dr * dr + dg * dg + db * db + da * da < 9.99999944E-11f;
		}
		public static bool operator !=(Color x, Color y) { return !(x == y); }
		public override bool Equals(object other) { return other is Color && this == (Color)other; }
		public override int GetHashCode() { return r.GetHashCode() ^ (g.GetHashCode() << 2) ^ (b.GetHashCode() >> 2) ^ (a.GetHashCode() >> 1); }
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
		}
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public static class Mathf
	{
		public const float Deg2Rad = (float)Math.PI / 180f;
		public const float Rad2Deg = 180f / (float)Math.PI;
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f, MidpointRounding.ToEven); }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static float Clamp(float v, float min, float max) { return v < min ? min : (v > max ? max : v); }
		public static int Clamp(int v, int min, int max) { return v < min ? min : (v > max ? max : v); }
		public static float Clamp01(float v) { return Clamp(v, 0f, 1f); }

		/// <summary>
		/// A critically damped spring toward target (the usual closed-form approximation), limited to
		/// maxSpeed * smoothTime away from the target.
		/// </summary>
		public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
		{
			smoothTime = Max(0.0001f, smoothTime);
			float omega = 2f / smoothTime;
			float x = omega * deltaTime;
			float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
			float change = current - target;
			float originalTarget = target;
			float maxChange = maxSpeed * smoothTime;
			change = Clamp(change, -maxChange, maxChange);
			target = current - change;
			float temp = (currentVelocity + omega * change) * deltaTime;
			currentVelocity = (currentVelocity - omega * temp) * exp;
			float output = target + (change + temp) * exp;
			if (originalTarget - current > 0f == output > originalTarget)
			{
				output = originalTarget;
				currentVelocity = deltaTime > 0f ? (output - originalTarget) / deltaTime : 0f;
			}
			return output;
		}
	}

	public static class Random
	{
		static System.Random generator = new System.Random(0);
		static int seedValue;

		public static int seed
		{
			get { return seedValue; }
			set { seedValue = value; generator = new System.Random(value); }
		}

		/// <summary>Integer range: max is exclusive; min is returned when the range is empty.</summary>
		public static int Range(int min, int max)
		{
			return max <= min ? min : generator.Next(min, max);
		}

		/// <summary>Float range: both ends included.</summary>
		public static float Range(float min, float max)
		{
			return min + (max - min) * (float)(generator.Next(0, 16777217) / 16777216.0);
		}
	}

	#endregion

	#region Objects and components

	public class Object
	{
		internal bool destroyed;
		string objectName = string.Empty;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public static implicit operator bool(Object exists)
		{
			return !ReferenceEquals(exists, null) && !exists.destroyed;
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = ReferenceEquals(x, null) || x.destroyed;
			bool yNull = ReferenceEquals(y, null) || y.destroyed;
			if (xNull || yNull)
			{
				return xNull && yNull;
			}
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public override bool Equals(object other)
		{
			if (other == null) return destroyed;
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

		public override string ToString() { return name; }

		public static void Destroy(Object obj)
		{
			// Unity delays the actual destruction until after the current Update loop. This stub
			// destroys at once, so OnDisable and OnDestroy run inside this call, and the object
			// compares equal to null on the very next line.
			if (obj) EngineHost.DestroyObject(obj);
		}

		public static Object Instantiate(Object original)
		{
			return Cloner.Clone(original);
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeFlag = true;
		internal bool isAsset;
		public int layer;
		public string tag = "Untagged";
		readonly Transform transformRef;

		public GameObject(string name)
		{
			this.name = name;
			transformRef = new Transform();
			transformRef.gameObjectRef = this;
			components.Add(transformRef);
			EngineHost.AddSceneObject(this);
		}

		public Transform transform { get { return transformRef; } }
		public GameObject gameObject { get { return this; } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		public bool activeSelf { get { return activeFlag; } }

		public bool activeInHierarchy
		{
			get
			{
				if (isAsset || destroyed) return false;
				for (Transform t = transformRef; t != null; t = t.parentRef)
				{
					if (!t.gameObjectRef.activeFlag) return false;
				}
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (activeFlag == value) return;
			List<GameObject> subtree = EngineHost.Subtree(this);
			List<bool> before = EngineHost.ActiveStates(subtree);
			activeFlag = value;
			EngineHost.ApplyActivation(subtree, before);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (req.m_Type0 != null && !req.m_Type0.IsAbstract && GetComponent(req.m_Type0) == null)
				{
					AddComponent(req.m_Type0);
				}
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			EngineHost.Woken(c);
			return c;
		}

		internal void Attach(Component c)
		{
			c.gameObjectRef = this;
			components.Add(c);
			EngineHost.RegisterComponent(c);
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component c in components)
			{
				if (c is T) found.Add((T)(object)c);
			}
			return found.ToArray();
		}

		public T[] GetComponentsInChildren<T>() { return transformRef.GetComponentsInChildren<T>(); }

		public void SendMessage(string methodName) { SendMessage(methodName, null); }

		public void SendMessage(string methodName, object value)
		{
			if (!activeInHierarchy) return;
			foreach (Component c in components.ToArray())
			{
				if (c is MonoBehaviour && !c.destroyed)
				{
					// complain is false, so a message that no component answers is dropped
					// silently. Unity's SendMessage defaults to requiring a receiver and logs an
					// error in that case.
					EngineHost.CallByName(c, methodName, value, false);
				}
			}
		}
	}

	public class Component : Object
	{
		internal GameObject gameObjectRef;

		public GameObject gameObject { get { return gameObjectRef; } }
		public Transform transform { get { return gameObjectRef.transform; } }
		public override string name
		{
			get { return gameObjectRef != null ? gameObjectRef.name : base.name; }
			set { if (gameObjectRef != null) gameObjectRef.name = value; else base.name = value; }
		}
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public T GetComponent<T>() { return gameObjectRef.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObjectRef.GetComponent(type); }
		public T GetComponentInChildren<T>() { return transform.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return transform.GetComponentsInChildren<T>(); }
		public void SendMessage(string methodName) { gameObjectRef.SendMessage(methodName, null); }
		public void SendMessage(string methodName, object value) { gameObjectRef.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		[SerializeField] internal bool enabledFlag = true;

		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				if (enabledFlag == value) return;
				enabledFlag = value;
				if (gameObjectRef != null && gameObjectRef.activeInHierarchy)
				{
					EngineHost.CallMessage(this, value ? "OnEnable" : "OnDisable");
				}
			}
		}

		public bool isActiveAndEnabled { get { return enabledFlag && gameObjectRef != null && gameObjectRef.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal Action updateCall, fixedCall, lateCall;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return EngineHost.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = EngineHost.FindMethod(GetType(), methodName);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { null });
			return EngineHost.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(string methodName) { EngineHost.StopCoroutines(this, methodName); }

		public void StopAllCoroutines() { EngineHost.StopCoroutines(this, null); }

		public void Invoke(string methodName, float time) { EngineHost.AddInvoke(this, methodName, time); }

		public void CancelInvoke(string methodName) { EngineHost.CancelInvokes(this, methodName); }
	}

	public class Transform : Component
	{
		internal Transform parentRef;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 localPositionValue;
		Vector3 localScaleValue = Vector3.one;
		Vector3 localEulerValue;

		public Vector3 localPosition { get { return localPositionValue; } set { localPositionValue = value; } }
		public Vector3 localScale { get { return localScaleValue; } set { localScaleValue = value; } }

		public Vector3 localEulerAngles
		{
			get { return Normalize(localEulerValue); }
			set { localEulerValue = value; }
		}

		public Vector3 eulerAngles
		{
			// Parent and child Euler angles are added axis by axis. This matches Unity's rotation
			// composition only when both rotations turn about one shared axis.
			get { return Normalize(parentRef == null ? localEulerValue : parentRef.eulerAngles + localEulerValue); }
			set { localEulerValue = parentRef == null ? value : value - parentRef.eulerAngles; }
		}

		/// <summary>World position: the parent chain of positions and scales (rotation is not applied).</summary>
		public Vector3 position
		{
			get { return parentRef == null ? localPositionValue : parentRef.TransformPoint(localPositionValue); }
			set { localPositionValue = parentRef == null ? value : parentRef.InverseTransformPoint(value); }
		}

		public Vector3 lossyScale
		{
			get { return parentRef == null ? localScaleValue : Vector3.Scale(parentRef.lossyScale, localScaleValue); }
		}

		public Vector3 TransformPoint(Vector3 point) { return position + Vector3.Scale(lossyScale, point); }

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 s = lossyScale;
			Vector3 d = point - position;
			return new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
		}

		public Transform parent
		{
			get { return parentRef; }
			set
			{
				if (value == parentRef) return;
				Vector3 worldPosition = position;
				Vector3 worldScale = lossyScale;
				Vector3 worldEuler = eulerAngles;
				List<GameObject> subtree = EngineHost.Subtree(gameObjectRef);
				List<bool> before = EngineHost.ActiveStates(subtree);
				if (parentRef != null) parentRef.children.Remove(this);
				parentRef = value;
				if (value != null) value.children.Add(this);
				Vector3 parentScale = value == null ? Vector3.one : value.lossyScale;
				localScaleValue = new Vector3(Div(worldScale.x, parentScale.x), Div(worldScale.y, parentScale.y), Div(worldScale.z, parentScale.z));
				position = worldPosition;
				eulerAngles = worldEuler;
				EngineHost.ApplyActivation(subtree, before);
			}
		}

		/// <summary>
		/// Only a direct child whose name matches exactly is found. Unity's Find also accepts a
		/// slash-separated path to a deeper child; here such a path never matches, because the name
		/// is not split.
		/// </summary>
		public Transform Find(string childName)
		{
			foreach (Transform t in children)
			{
				if (t.gameObjectRef.name == childName) return t;
			}
			return null;
		}

		/// <summary>
		/// The angle is added to the stored Euler angles along the axis, in place of Unity's
		/// rotation about the local axis. The two agree for a single axis: for example, rotating by
		/// 30 about Vector3.forward twice gives a z of 60.
		/// </summary>
		public void Rotate(Vector3 axis, float angle) { localEulerValue += axis * angle; }

		internal void SetLocalRaw(Vector3 position, Vector3 scale, Vector3 euler)
		{
			localPositionValue = position;
			localScaleValue = scale;
			localEulerValue = euler;
		}

		internal Vector3 RawLocalEuler { get { return localEulerValue; } }

		public new T GetComponentInChildren<T>()
		{
			foreach (GameObject g in EngineHost.Subtree(gameObjectRef))
			{
				if (!g.activeInHierarchy) continue;
				foreach (Component c in g.components)
				{
					if (c is T) return (T)(object)c;
				}
			}
			return default(T);
		}

		public new T[] GetComponentsInChildren<T>()
		{
			List<T> found = new List<T>();
			foreach (GameObject g in EngineHost.Subtree(gameObjectRef))
			{
				if (!g.activeInHierarchy) continue;
				foreach (Component c in g.components)
				{
					if (c is T) found.Add((T)(object)c);
				}
			}
			return found.ToArray();
		}

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		static Vector3 Normalize(Vector3 e)
		{
			return new Vector3(Wrap(e.x), Wrap(e.y), Wrap(e.z));
		}

		static float Wrap(float angle)
		{
			angle %= 360f;
			return angle < 0f ? angle + 360f : angle;
		}
	}

	#endregion

	#region Physics components

	public class PhysicMaterial : Object { }

	public class Collider : Component
	{
		[SerializeField] internal bool enabledFlag = true;
		public bool isTrigger;
		public PhysicMaterial material;

		public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parentRef)
				{
					Rigidbody body = t.gameObjectRef.GetComponent<Rigidbody>();
					if (body != null) return body;
				}
				return null;
			}
		}

		internal bool Live { get { return enabledFlag && !destroyed && gameObjectRef.activeInHierarchy; } }

		/// <summary>World-space bounds: min and max corners (meshes reach 50 units below their lowest point).</summary>
		internal virtual void Bounds(out Vector3 min, out Vector3 max) { min = max = transform.position; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;

		internal override void Bounds(out Vector3 min, out Vector3 max)
		{
			Vector3 c = transform.position;
			Vector3 s = Vector3.Scale(size, transform.lossyScale);
			Vector3 half = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) * 0.5f;
			min = c - half;
			max = c + half;
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;

		internal Vector3 WorldCenter { get { return transform.position; } }

		internal float WorldRadius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			}
		}

		internal override void Bounds(out Vector3 min, out Vector3 max)
		{
			float r = WorldRadius;
			Vector3 c = WorldCenter;
			min = c - new Vector3(r, r, r);
			max = c + new Vector3(r, r, r);
		}
	}

	/// <summary>
	/// Stand-in mesh collider: instead of a mesh it holds `outline`, the top surface as a polyline in
	/// local space; the collider is the solid below that line, through every depth.
	/// </summary>
	public class MeshCollider : Collider
	{
		public Vector3[] outline = new Vector3[0];

		internal Vector3[] WorldOutline()
		{
			Vector3[] world = new Vector3[outline.Length];
			for (int i = 0; i < outline.Length; i++) world[i] = transform.TransformPoint(outline[i]);
			return world;
		}

		/// <summary>Highest surface point over x, or false when x lies outside the outline.</summary>
		internal bool SurfaceAt(Vector3[] world, float x, out float y)
		{
			y = float.NegativeInfinity;
			bool found = false;
			for (int i = 0; i + 1 < world.Length; i++)
			{
				Vector3 a = world[i], b = world[i + 1];
				float lo = Math.Min(a.x, b.x), hi = Math.Max(a.x, b.x);
				if (x < lo || x > hi) continue;
				float t = hi - lo < 1e-6f ? 0f : (x - a.x) / (b.x - a.x);
				float sy = a.y + (b.y - a.y) * t;
				if (sy > y) y = sy;
				found = true;
			}
			return found;
		}

		internal override void Bounds(out Vector3 min, out Vector3 max)
		{
			Vector3[] world = WorldOutline();
			if (world.Length == 0)
			{
				min = max = transform.position;
				return;
			}
			min = new Vector3(float.MaxValue, float.MaxValue, -1e6f);
			max = new Vector3(float.MinValue, float.MinValue, 1e6f);
			foreach (Vector3 p in world)
			{
				min.x = Math.Min(min.x, p.x); min.y = Math.Min(min.y, p.y);
				max.x = Math.Max(max.x, p.x); max.y = Math.Max(max.y, p.y);
			}
			min.y -= 50f;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1f;
		public float drag;
		public bool useGravity = true;
		public bool isKinematic;
		public RigidbodyConstraints constraints;
		internal Vector3 pendingAcceleration;
		internal Vector3 pendingVelocityChange;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

		public void AddForce(Vector3 force, ForceMode mode)
		{
			float m = mass <= 0f ? 1f : mass;
			switch (mode)
			{
				case ForceMode.Force: pendingAcceleration += force / m; break;
				case ForceMode.Acceleration: pendingAcceleration += force; break;
				case ForceMode.Impulse: pendingVelocityChange += force / m; break;
				case ForceMode.VelocityChange: pendingVelocityChange += force; break;
			}
		}

		/// <summary>Pushes away from the explosion, falling off linearly to nothing at the radius.</summary>
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
		{
			Vector3 away = position - explosionPosition;
			float distance = away.magnitude;
			// With a radius of zero, any body not exactly at the explosion point returns here and
			// gets no force. Unity applies the full force at any distance when the radius is zero.
			if (distance > explosionRadius) return;
			Vector3 direction = distance < 1e-4f ? Vector3.up : away / distance;
			float falloff = explosionRadius <= 0f ? 1f : 1f - distance / explosionRadius;
			AddForce(direction * (explosionForce * falloff), ForceMode.Force);
		}
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	/// <summary>
	/// Plain physics: bodies integrate gravity, forces, drag and constraints, rest on and are stopped by
	/// static non-trigger colliders (box and sphere bounds, mesh outlines), and trigger overlaps send
	/// OnTriggerEnter once and OnTriggerStay each step. Raycasts find the nearest collider on the mask.
	/// </summary>
	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		static readonly HashSet<int> ignoredLayerPairs = new HashSet<int>();
		static HashSet<long> overlapping = new HashSet<long>();

		public static void IgnoreLayerCollision(int layer1, int layer2)
		{
			ignoredLayerPairs.Add(Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2));
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			RaycastHit hit;
			return Raycast(origin, direction, out hit, distance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Vector3 dir = direction.normalized;
			bool found = false;
			float best = distance;
			foreach (Collider c in EngineHost.Colliders)
			{
				if (!c.Live || (layerMask & (1 << c.gameObjectRef.layer)) == 0) continue;
				float t;
				if (RayHits(c, origin, dir, out t) && t <= best)
				{
					best = t;
					found = true;
					hitInfo.collider = c;
					hitInfo.distance = t;
					hitInfo.point = origin + dir * t;
				}
			}
			return found;
		}

		static bool RayHits(Collider c, Vector3 o, Vector3 d, out float t)
		{
			t = 0f;
			SphereCollider sphere = c as SphereCollider;
			if (sphere != null)
			{
				Vector3 oc = o - sphere.WorldCenter;
				float r = sphere.WorldRadius;
				float b = Vector3.Dot(oc, d);
				float cc = oc.sqrMagnitude - r * r;
				if (cc < 0f) return false;
				float disc = b * b - cc;
				if (disc < 0f) return false;
				t = -b - (float)Math.Sqrt(disc);
				return t >= 0f;
			}
			MeshCollider mesh = c as MeshCollider;
			if (mesh != null)
			{
				Vector3[] w = mesh.WorldOutline();
				bool hit = false;
				float bestT = float.MaxValue;
				for (int i = 0; i + 1 < w.Length; i++)
				{
					float s;
					if (RaySegment2D(o, d, w[i], w[i + 1], out s) && s < bestT)
					{
						bestT = s;
						hit = true;
					}
				}
				t = bestT;
				return hit;
			}
			Vector3 min, max;
			c.Bounds(out min, out max);
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			if (!Slab(o.x, d.x, min.x, max.x, ref tmin, ref tmax)) return false;
			if (!Slab(o.y, d.y, min.y, max.y, ref tmin, ref tmax)) return false;
			if (!Slab(o.z, d.z, min.z, max.z, ref tmin, ref tmax)) return false;
			if (tmin < 0f) return false;
			t = tmin;
			return true;
		}

		static bool Slab(float o, float d, float min, float max, ref float tmin, ref float tmax)
		{
			if (Math.Abs(d) < 1e-8f) return o >= min && o <= max;
			float t1 = (min - o) / d, t2 = (max - o) / d;
			if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
			tmin = Math.Max(tmin, t1);
			tmax = Math.Min(tmax, t2);
			return tmin <= tmax;
		}

		static bool RaySegment2D(Vector3 o, Vector3 d, Vector3 a, Vector3 b, out float t)
		{
			t = 0f;
			float ex = b.x - a.x, ey = b.y - a.y;
			float den = d.x * ey - d.y * ex;
			if (Math.Abs(den) < 1e-8f) return false;
			float ax = a.x - o.x, ay = a.y - o.y;
			t = (ax * ey - ay * ex) / den;
			float u = (ax * d.y - ay * d.x) / den;
			float planar = (float)Math.Sqrt(d.x * d.x + d.y * d.y);
			if (planar < 1e-8f) return false;
			return t >= 0f && u >= 0f && u <= 1f;
		}

		internal static bool LayersCollide(Collider a, Collider b)
		{
			int layer1 = a.gameObjectRef.layer, layer2 = b.gameObjectRef.layer;
			return !ignoredLayerPairs.Contains(Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2));
		}

		/// <summary>One fixed step: integrate bodies, resolve contacts with static colliders, then triggers.</summary>
		internal static void Simulate(float dt)
		{
			List<Collider> live = new List<Collider>();
			foreach (Collider c in EngineHost.Colliders)
			{
				if (c.Live) live.Add(c);
			}
			foreach (Rigidbody body in EngineHost.Bodies)
			{
				if (body.destroyed || !body.gameObjectRef.activeInHierarchy) continue;
				if (body.isKinematic)
				{
					body.pendingAcceleration = body.pendingVelocityChange = Vector3.zero;
					continue;
				}
				Vector3 v = body.velocity;
				if (body.useGravity) v += gravity * dt;
				v += body.pendingAcceleration * dt + body.pendingVelocityChange;
				body.pendingAcceleration = body.pendingVelocityChange = Vector3.zero;
				if (body.drag > 0f) v *= Mathf.Clamp01(1f - body.drag * dt);
				if ((body.constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
				if ((body.constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
				if ((body.constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
				body.velocity = v;
				body.transform.position += v * dt;
				foreach (Collider own in live)
				{
					if (own.isTrigger || own.attachedRigidbody != body) continue;
					foreach (Collider other in live)
					{
						if (other.isTrigger || other == own || other.attachedRigidbody != null || !LayersCollide(own, other)) continue;
						Resolve(body, own, other);
					}
				}
			}
			Triggers(live);
		}

		static void Resolve(Rigidbody body, Collider own, Collider other)
		{
			Vector3 min, max;
			own.Bounds(out min, out max);
			Vector3 v = body.velocity;
			MeshCollider mesh = other as MeshCollider;
			if (mesh != null)
			{
				float cx = (min.x + max.x) * 0.5f, cy = (min.y + max.y) * 0.5f, half = (max.y - min.y) * 0.5f;
				float surface;
				if (!mesh.SurfaceAt(mesh.WorldOutline(), cx, out surface)) return;
				if (min.y < surface && cy > surface - half - 10f)
				{
					body.transform.position += new Vector3(0f, surface - min.y, 0f);
					if (v.y < 0f) v.y = 0f;
					body.velocity = v;
				}
				return;
			}
			Vector3 omin, omax;
			other.Bounds(out omin, out omax);
			if (min.x >= omax.x || max.x <= omin.x || min.y >= omax.y || max.y <= omin.y || min.z >= omax.z || max.z <= omin.z) return;
			float pushLeft = max.x - omin.x, pushRight = omax.x - min.x, pushDown = max.y - omin.y, pushUp = omax.y - min.y;
			float bestX = pushLeft < pushRight ? -pushLeft : pushRight;
			float bestY = pushDown < pushUp ? -pushDown : pushUp;
			if (Math.Abs(bestX) < Math.Abs(bestY))
			{
				body.transform.position += new Vector3(bestX, 0f, 0f);
				if (v.x * bestX < 0f) v.x = 0f;
			}
			else
			{
				body.transform.position += new Vector3(0f, bestY, 0f);
				if (v.y * bestY < 0f) v.y = 0f;
			}
			body.velocity = v;
		}

		static void Triggers(List<Collider> live)
		{
			int n = live.Count;
			Vector3[] mins = new Vector3[n], maxs = new Vector3[n];
			Rigidbody[] bodies = new Rigidbody[n];
			int[] order = new int[n];
			for (int i = 0; i < n; i++)
			{
				live[i].Bounds(out mins[i], out maxs[i]);
				bodies[i] = live[i].attachedRigidbody;
				order[i] = i;
			}
			Array.Sort(order, (p, q) => mins[p].x.CompareTo(mins[q].x));
			HashSet<long> now = new HashSet<long>();
			List<Collider[]> enters = new List<Collider[]>(), stays = new List<Collider[]>();
			for (int oi = 0; oi < n; oi++)
			{
				int i = order[oi];
				for (int oj = oi + 1; oj < n; oj++)
				{
					int j = order[oj];
					if (mins[j].x > maxs[i].x) break;
					Collider a = live[i], b = live[j];
					if (!a.isTrigger && !b.isTrigger) continue;
					if (bodies[i] == null && bodies[j] == null) continue;
					if (bodies[i] == bodies[j]) continue;
					if (!LayersCollide(a, b) || !Overlap(a, b, mins[i], maxs[i], mins[j], maxs[j])) continue;
					long key = PairKey(a, b);
					now.Add(key);
					(overlapping.Contains(key) ? stays : enters).Add(new Collider[] { a, b });
				}
			}
			// Pairs that stopped overlapping simply drop out of the set. No OnTriggerExit is ever
			// sent, unlike in Unity.
			overlapping = now;
			foreach (Collider[] pair in enters) Send("OnTriggerEnter", pair);
			foreach (Collider[] pair in stays) Send("OnTriggerStay", pair);
		}

		static void Send(string message, Collider[] pair)
		{
			if (pair[0].Live && pair[1].Live) EngineHost.SendPhysicsMessage(pair[0].gameObjectRef, message, pair[1]);
			if (pair[0].Live && pair[1].Live) EngineHost.SendPhysicsMessage(pair[1].gameObjectRef, message, pair[0]);
		}

		static long PairKey(Collider a, Collider b)
		{
			long x = a.GetHashCode(), y = b.GetHashCode();
			return x < y ? (x << 32) ^ (uint)y : (y << 32) ^ (uint)x;
		}

		static bool Overlap(Collider a, Collider b, Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax)
		{
			if (a is MeshCollider && b is MeshCollider) return false;
			if (a is MeshCollider) return MeshOverlap((MeshCollider)a, bmin, bmax);
			if (b is MeshCollider) return MeshOverlap((MeshCollider)b, amin, amax);
			if (amin.x > bmax.x || amax.x < bmin.x || amin.y > bmax.y || amax.y < bmin.y || amin.z > bmax.z || amax.z < bmin.z) return false;
			SphereCollider sa = a as SphereCollider, sb = b as SphereCollider;
			if (sa != null && sb != null)
			{
				float r = sa.WorldRadius + sb.WorldRadius;
				return (sa.WorldCenter - sb.WorldCenter).sqrMagnitude < r * r;
			}
			if (sa != null) return SphereBox(sa, bmin, bmax);
			if (sb != null) return SphereBox(sb, amin, amax);
			return true;
		}

		static bool SphereBox(SphereCollider s, Vector3 min, Vector3 max)
		{
			Vector3 c = s.WorldCenter;
			Vector3 p = new Vector3(Mathf.Clamp(c.x, min.x, max.x), Mathf.Clamp(c.y, min.y, max.y), Mathf.Clamp(c.z, min.z, max.z));
			float r = s.WorldRadius;
			return (p - c).sqrMagnitude < r * r;
		}

		static bool MeshOverlap(MeshCollider mesh, Vector3 min, Vector3 max)
		{
			Vector3 mmin, mmax;
			mesh.Bounds(out mmin, out mmax);
			if (min.y > mmax.y || max.y < mmin.y) return false;
			float surface;
			return mesh.SurfaceAt(mesh.WorldOutline(), Mathf.Clamp((min.x + max.x) * 0.5f, mmin.x, mmax.x), out surface) && min.y < surface;
		}
	}

	#endregion

	#region Time, input, application and storage

	public sealed class Time
	{
		Time() { }
		internal static float frameDelta, scaledDelta, gameTime, fixedGameTime, realTime;
		internal static bool inFixedStep;
		internal static float scale = 1f;
		internal static int frames;

		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : scaledDelta; } }
		public static float unscaledDeltaTime { get { return frameDelta; } }
		public static float time { get { return inFixedStep ? fixedGameTime : gameTime; } }
		public static float fixedDeltaTime = 0.02f;
		/// <summary>
		/// This advances only by EngineHost.FrameTime for each stepped frame, not by wall-clock
		/// time as Unity's does. So it ignores timeScale and how fast the host actually runs.
		/// </summary>
		public static float realtimeSinceStartup { get { return realTime; } }

		public static float timeScale
		{
			get { return scale; }
			set { scale = Math.Max(0f, value); }
		}
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
	}

	public static class Screen
	{
		/// <summary>
		/// This is the host's fixed screenWidth, 1280 unless the host changes it, not the size of a
		/// real display as in Unity.
		/// </summary>
		public static int width { get { return EngineHost.screenWidth; } }
		public static int height { get { return EngineHost.screenHeight; } }
	}

	public static class Application
	{
		internal static string dataPath = ".";
		internal static RuntimePlatform runtimePlatform = RuntimePlatform.Android;

		public static string persistentDataPath { get { return dataPath; } }
		public static RuntimePlatform platform { get { return runtimePlatform; } }
		public static int targetFrameRate;

		public static void OpenURL(string url)
		{
			// The address is only written to the console; Unity would open it.
			Console.WriteLine("[Application] open URL " + url);
		}

		public static void Quit()
		{
			Console.WriteLine("[Application] quit");
			// This only raises the flag that makes EngineHost.Run stop stepping. Unlike Unity's
			// Quit, nothing is destroyed and the prefs are not written here; Shutdown does that
			// when the host calls it.
			EngineHost.quitRequested = true;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	/// <summary>Kept in one file, prefs.txt, under Application.persistentDataPath; written when changed.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static bool dirty;

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null) Load();
				return values;
			}
		}

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "prefs.txt"); } }

		internal static void Load()
		{
			values = new Dictionary<string, string>();
			dirty = false;
			if (!File.Exists(FilePath)) return;
			foreach (string line in File.ReadAllLines(FilePath))
			{
				int tab = line.IndexOf('\t');
				if (tab > 0) values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
			}
		}

		public static void Save()
		{
			// EngineHost.Step calls this at the end of every frame, so changes reach the file
			// within a frame. Unity writes prefs only on quit or an explicit Save.
			if (!dirty || values == null) return;
			Directory.CreateDirectory(Application.persistentDataPath);
			StringBuilder text = new StringBuilder();
			foreach (KeyValuePair<string, string> pair in values)
			{
				text.Append(Escape(pair.Key)).Append('\t').Append(Escape(pair.Value)).Append('\n');
			}
			File.WriteAllText(FilePath, text.ToString());
			dirty = false;
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }

		static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					char n = s[++i];
					b.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n);
				}
				else b.Append(s[i]);
			}
			return b.ToString();
		}

		static void Set(string key, string typed)
		{
			Values[key] = typed;
			dirty = true;
		}

		static bool Get(string key, char type, out string value)
		{
			value = null;
			string stored;
			if (!Values.TryGetValue(key, out stored) || stored.Length < 2 || stored[0] != type) return false;
			value = stored.Substring(2);
			return true;
		}

		public static void SetInt(string key, int value) { Set(key, "i:" + value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, "f:" + value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, "s:" + value); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static string GetString(string key) { return GetString(key, string.Empty); }

		public static int GetInt(string key, int defaultValue)
		{
			string v;
			return Get(key, 'i', out v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue)
		{
			string v;
			return Get(key, 'f', out v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		}

		public static string GetString(string key, string defaultValue)
		{
			string v;
			return Get(key, 's', out v) ? v : defaultValue;
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static void DeleteAll()
		{
			Values.Clear();
			dirty = true;
		}
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			Object found;
			if (path != null && registered.TryGetValue(path, out found)) return found;
			// Unity returns null for a missing path without logging anything. This stub also
			// writes a warning.
			Debug.LogWarning("Resources.Load: nothing at '" + path + "'");
			return null;
		}
	}

	#endregion

	#region Rendering, sound and animation (nothing is drawn or heard)

	public class Material : Object
	{
		public int renderQueue = 2000;
		public Color color = Color.white;

		public Material() { name = "Default-Material"; }

		public Material(Material source)
		{
			name = source.name;
			renderQueue = source.renderQueue;
			color = source.color;
		}

		/// <summary>Nothing is drawn, so shader colours are not kept.</summary>
		public void SetColor(string propertyName, Color value) { }
	}

	public class Texture : Object
	{
		public virtual int width { get; protected set; }
		public virtual int height { get; protected set; }
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		internal Color[] pixels;

		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}
	}

	public class Texture2D : Texture
	{
		readonly Color[] pixels;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		/// <summary>Copies from RenderTexture.active, whose pixels stay blank because nothing renders.</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			RenderTexture from = RenderTexture.active;
			for (int y = 0; y < (int)source.height; y++)
			{
				for (int x = 0; x < (int)source.width; x++)
				{
					int sx = (int)source.x + x, sy = (int)source.y + y, dx = destX + x, dy = destY + y;
					if (from == null || sx >= from.width || sy >= from.height || dx >= width || dy >= height) continue;
					pixels[dy * width + dx] = from.pixels[sy * from.width + sx];
				}
			}
		}

		/// <summary>A real 8-bit RGBA PNG of the pixels.</summary>
		public byte[] EncodeToPNG()
		{
			MemoryStream raw = new MemoryStream();
			for (int y = height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < width; x++)
				{
					Color c = pixels[y * width + x];
					raw.WriteByte(ToByte(c.r)); raw.WriteByte(ToByte(c.g)); raw.WriteByte(ToByte(c.b)); raw.WriteByte(ToByte(c.a));
				}
			}
			MemoryStream packed = new MemoryStream();
			using (System.IO.Compression.ZLibStream z = new System.IO.Compression.ZLibStream(packed, System.IO.Compression.CompressionLevel.Optimal, true))
			{
				raw.Position = 0;
				raw.CopyTo(z);
			}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] header = new byte[13];
			WriteBigEndian(header, 0, (uint)width);
			WriteBigEndian(header, 4, (uint)height);
			header[8] = 8;
			header[9] = 6;
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", packed.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static byte ToByte(float f) { return (byte)Mathf.Clamp(Mathf.RoundToInt(f * 255f), 0, 255); }

		static void WriteBigEndian(byte[] b, int at, uint v)
		{
			b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] len = new byte[4];
			WriteBigEndian(len, 0, (uint)data.Length);
			s.Write(len, 0, 4);
			byte[] body = new byte[4 + data.Length];
			Encoding.ASCII.GetBytes(type, 0, 4, body, 0);
			Buffer.BlockCopy(data, 0, body, 4, data.Length);
			s.Write(body, 0, body.Length);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in body)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			byte[] crcBytes = new byte[4];
			WriteBigEndian(crcBytes, 0, ~crc);
			s.Write(crcBytes, 0, 4);
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public bool castShadows;
		public bool receiveShadows;
		public string sortingLayerName = "Default";
		public int sortingOrder;
		public Material sharedMaterial;
		Material ownMaterial;

		/// <summary>Like Unity, the first read gives this renderer its own copy of the shared material.</summary>
		public Material material
		{
			get
			{
				if (ownMaterial == null) ownMaterial = sharedMaterial != null ? new Material(sharedMaterial) : new Material();
				return ownMaterial;
			}
			set { ownMaterial = value; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Color color = Color.white;
	}

	public class TrailRenderer : Renderer { }

	public class TextMesh : Component
	{
		public string text = string.Empty;
	}

	public class ParticleSystem : Component
	{
		bool playing;
		/// <summary>
		/// Only this one system's flag changes. Unity's Play and Stop also act on child particle
		/// systems by default.
		/// </summary>
		public void Play() { playing = true; }
		public void Stop() { playing = false; }
		public bool isPlaying { get { return playing; } }
		public bool isStopped { get { return !playing; } }
	}

	/// <summary>Nothing is animated: states and triggers are taken and dropped.</summary>
	public class Animator : Behaviour
	{
		public void Play(string stateName) { }
		public void SetTrigger(string name) { }
		public void ResetTrigger(string name) { }
		public void StartPlayback() { }
		public void StopPlayback() { }
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool mute;
		public bool isPlaying { get; private set; }

		/// <summary>Host-facing (not Unity's): told of every clip that would be heard.</summary>
		public static Action<AudioSource, AudioClip> heard;

		public void Play()
		{
			// isPlaying stays true until Stop, because no clip ever ends here. In Unity it turns
			// false when the clip finishes.
			isPlaying = true;
			if (!mute && heard != null) heard(this, clip);
		}

		public void Stop() { isPlaying = false; }

		public void PlayOneShot(AudioClip clip)
		{
			if (!mute && heard != null) heard(this, clip);
		}
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}

	/// <summary>An orthographic camera mapping world to screen pixels; nothing is drawn.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public RenderTexture targetTexture;

		public static Camera main
		{
			get
			{
				foreach (Camera c in EngineHost.Cameras)
				{
					if (c.isActiveAndEnabled && c.gameObjectRef.tag == "MainCamera") return c;
				}
				return null;
			}
		}

		public float aspect { get { return (float)pixelWidth / pixelHeight; } }
		public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			// Only the camera's position is used, so a rotated camera maps points as if it were
			// unrotated, unlike Unity.
			Vector3 c = transform.position;
			float halfH = orthographicSize, halfW = orthographicSize * aspect;
			return new Vector3((position.x - (c.x - halfW)) / (2f * halfW) * pixelWidth,
				(position.y - (c.y - halfH)) / (2f * halfH) * pixelHeight, position.z - c.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			float halfH = orthographicSize, halfW = orthographicSize * aspect;
			return new Vector3(c.x - halfW + position.x / pixelWidth * 2f * halfW,
				c.y - halfH + position.y / pixelHeight * 2f * halfH, c.z + position.z);
		}
	}

	#endregion

	#region Instantiate

	/// <summary>
	/// Clones a whole hierarchy. Serialized fields (public or [SerializeField]) are copied; references to
	/// objects inside the source point at the clone's counterparts, also inside arrays and lists, and
	/// arrays, lists and [Serializable] classes are copied. The clone wakes if it is active.
	/// </summary>
	internal static class Cloner
	{
		public static Object Clone(Object original)
		{
			GameObject sourceRoot = original as GameObject;
			if (sourceRoot == null && original is Component) sourceRoot = ((Component)original).gameObject;
			if (sourceRoot == null)
			{
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance), typeof(Object));
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component[]> pairs = new List<Component[]>();
			GameObject root = Build(sourceRoot, null, map, pairs);
			foreach (Component[] pair in pairs) CopyFields(pair[0], pair[1], map, typeof(Object));
			Transform from = sourceRoot.transform;
			root.transform.SetLocalRaw(from.position, from.localScale, from.eulerAngles);
			root.name = sourceRoot.name + "(Clone)";
			foreach (GameObject g in EngineHost.Subtree(root))
			{
				if (g.activeInHierarchy) EngineHost.Wake(g);
			}
			return original is GameObject ? root : (Object)map[original];
		}

		static GameObject Build(GameObject source, Transform parent, Dictionary<object, object> map, List<Component[]> pairs)
		{
			GameObject g = new GameObject(source.name);
			g.activeFlag = source.activeFlag;
			g.layer = source.layer;
			g.tag = source.tag;
			map[source] = g;
			map[source.transform] = g.transform;
			if (parent != null)
			{
				g.transform.parentRef = parent;
				parent.children.Add(g.transform);
			}
			g.transform.SetLocalRaw(source.transform.localPosition, source.transform.localScale, source.transform.RawLocalEuler);
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				Component d = (Component)Activator.CreateInstance(c.GetType(), true);
				g.Attach(d);
				map[c] = d;
				pairs.Add(new Component[] { c, d });
			}
			foreach (Transform child in source.transform.children) Build(child.gameObjectRef, g.transform, map, pairs);
			return g;
		}

		static void CopyFields(object source, object target, Dictionary<object, object> map, Type stopAt)
		{
			for (Type t = source.GetType(); t != null && t != stopAt && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
					object value;
					if (TryRemap(f.GetValue(source), map, out value)) f.SetValue(target, value);
				}
			}
		}

		static bool TryRemap(object value, Dictionary<object, object> map, out object result)
		{
			result = value;
			if (value == null || value is string || value.GetType().IsValueType) return true;
			Object unityObject = value as Object;
			if (unityObject != null)
			{
				object mapped;
				if (map.TryGetValue(unityObject, out mapped)) result = mapped;
				return true;
			}
			Type type = value.GetType();
			if (type.IsArray)
			{
				Array source = (Array)value;
				Array copy = Array.CreateInstance(type.GetElementType(), source.Length);
				for (int i = 0; i < source.Length; i++)
				{
					object element;
					if (TryRemap(source.GetValue(i), map, out element)) copy.SetValue(element, i);
				}
				result = copy;
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
				{
					object element;
					copy.Add(TryRemap(item, map, out element) ? element : null);
				}
				result = copy;
				return true;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false))
			{
				object copy = Activator.CreateInstance(type, true);
				CopyFields(value, copy, map, typeof(object));
				result = copy;
				return true;
			}
			return false;
		}
	}

	#endregion

	#region Host-facing API

	/// <summary>
	/// Host-facing API of this stand-in (not Unity's): the player loop at a fixed 60 frames a second,
	/// keys, prefabs for Resources.Load, and the scene's object lists.
	/// </summary>
	public static class EngineHost
	{
		public const float FrameTime = 1f / 60f;
		internal static int screenWidth = 1280, screenHeight = 720;
		public static bool quitRequested;
		public static int exceptionCount;

		static readonly List<GameObject> sceneObjects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Collider> Colliders = new List<Collider>();
		internal static readonly List<Rigidbody> Bodies = new List<Rigidbody>();
		internal static readonly List<Camera> Cameras = new List<Camera>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<MonoBehaviour, KeyValuePair<string, float>>> invokes = new List<KeyValuePair<MonoBehaviour, KeyValuePair<string, float>>>();
		static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
		static readonly HashSet<Component> awoken = new HashSet<Component>(ReferenceEqualityComparer.Instance);
		static readonly HashSet<Component> started = new HashSet<Component>(ReferenceEqualityComparer.Instance);
		static float fixedAccumulator;
		static int fixedStepsDone;

		/// <summary>Sets the data folder (where PlayerPrefs live), the random seed and the platform.</summary>
		public static void Init(string dataPath, int seed, RuntimePlatform platform)
		{
			Application.dataPath = dataPath;
			Application.runtimePlatform = platform;
			Directory.CreateDirectory(dataPath);
			PlayerPrefs.Load();
			Random.seed = seed;
		}

		public static IEnumerable<GameObject> SceneObjects { get { return sceneObjects.ToArray(); } }

		public static void PressKey(KeyCode key)
		{
			Input.held.Add(key);
			Input.down.Add(key);
		}

		public static void ReleaseKey(KeyCode key)
		{
			Input.held.Remove(key);
			Input.up.Add(key);
		}

		/// <summary>Turns a hierarchy into a prefab asset: never woken, never in the scene.</summary>
		public static void MakePrefab(GameObject root)
		{
			foreach (GameObject g in Subtree(root))
			{
				g.isAsset = true;
				sceneObjects.Remove(g);
				foreach (Component c in g.components) Unregister(c);
			}
		}

		public static void RegisterPrefab(string path, GameObject prefab)
		{
			MakePrefab(prefab);
			Resources.registered[path] = prefab;
		}

		/// <summary>Sends a message (such as OnApplicationPause) to every enabled behaviour on an active object.</summary>
		public static void SendToAll(string message, object value)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (!b.destroyed && b.isActiveAndEnabled) CallByName(b, message, value, false);
			}
		}

		public static void Run(float seconds)
		{
			int frames = (int)Math.Round(seconds / FrameTime);
			for (int i = 0; i < frames && !quitRequested; i++) Step();
		}

		/// <summary>One frame: Start, fixed steps (FixedUpdate, physics, triggers), Update, coroutines and Invoke, LateUpdate.</summary>
		public static void Step()
		{
			Time.frameDelta = FrameTime;
			Time.realTime += FrameTime;
			Time.scaledDelta = FrameTime * Time.scale;
			Time.gameTime += Time.scaledDelta;
			RunStarts();
			fixedAccumulator += Time.scaledDelta;
			while (fixedAccumulator >= Time.fixedDeltaTime - 1e-5f)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.fixedGameTime += Time.fixedDeltaTime;
				Time.inFixedStep = true;
				RunStarts();
				foreach (MonoBehaviour b in behaviours.ToArray())
				{
					if (b.fixedCall != null && !b.destroyed && b.isActiveAndEnabled) Guard(b, "FixedUpdate", b.fixedCall);
				}
				Physics.Simulate(Time.fixedDeltaTime);
				fixedStepsDone++;
				ResumeCoroutines(true);
				Time.inFixedStep = false;
			}
			RunStarts();
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (b.updateCall != null && !b.destroyed && b.isActiveAndEnabled) Guard(b, "Update", b.updateCall);
			}
			RunInvokes();
			ResumeCoroutines(false);
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (b.lateCall != null && !b.destroyed && b.isActiveAndEnabled) Guard(b, "LateUpdate", b.lateCall);
			}
			Input.down.Clear();
			Input.up.Clear();
			PlayerPrefs.Save();
			Time.frames++;
		}

		/// <summary>Quitting: every object is destroyed (OnDisable, OnDestroy) and the prefs are written.</summary>
		public static void Shutdown()
		{
			foreach (GameObject g in sceneObjects.ToArray())
			{
				if (!g.destroyed && g.transform.parentRef == null) DestroyObject(g);
			}
			PlayerPrefs.Save();
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (started.Contains(b) || b.destroyed || !b.isActiveAndEnabled) continue;
				started.Add(b);
				MethodInfo m = FindMethod(b.GetType(), "Start");
				if (m == null) continue;
				try
				{
					object result = m.Invoke(b, null);
					if (result is IEnumerator) StartCoroutine(b, (IEnumerator)result, null);
				}
				catch (TargetInvocationException e)
				{
					LogException(b, "Start", e.InnerException);
				}
			}
		}

		static void Guard(MonoBehaviour b, string where, Action call)
		{
			try
			{
				call();
			}
			catch (Exception e)
			{
				LogException(b, where, e);
			}
		}

		internal static void LogException(Object where, string message, Exception e)
		{
			exceptionCount++;
			string frame = e.StackTrace == null ? string.Empty : e.StackTrace.Split('\n')[0].Trim();
			Console.WriteLine("Exception in " + where.GetType().Name + "." + message + ": " + e.GetType().Name + ": " + e.Message + " " + frame);
			Console.Error.WriteLine(e);
		}

		internal static void AddSceneObject(GameObject g) { sceneObjects.Add(g); }

		internal static void RegisterComponent(Component c)
		{
			if (c.gameObjectRef.isAsset) return;
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null)
			{
				b.updateCall = Delegate(b, "Update");
				b.fixedCall = Delegate(b, "FixedUpdate");
				b.lateCall = Delegate(b, "LateUpdate");
				behaviours.Add(b);
			}
			if (c is Collider) Colliders.Add((Collider)c);
			if (c is Rigidbody) Bodies.Add((Rigidbody)c);
			if (c is Camera) Cameras.Add((Camera)c);
		}

		static void Unregister(Component c)
		{
			if (c is MonoBehaviour) behaviours.Remove((MonoBehaviour)c);
			if (c is Collider) Colliders.Remove((Collider)c);
			if (c is Rigidbody) Bodies.Remove((Rigidbody)c);
			if (c is Camera) Cameras.Remove((Camera)c);
		}

		static Action Delegate(MonoBehaviour b, string message)
		{
			MethodInfo m = FindMethod(b.GetType(), message);
			if (m == null || m.GetParameters().Length != 0 || m.ReturnType != typeof(void)) return null;
			return (Action)System.Delegate.CreateDelegate(typeof(Action), b, m);
		}

		/// <summary>The most derived method of that name, private ones included (one taking one argument when asked).</summary>
		internal static MethodInfo FindMethod(Type type, string name, bool oneArgument = false)
		{
			string key = type.FullName + ":" + name + ":" + oneArgument;
			MethodInfo found;
			if (methodCache.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
			{
				MethodInfo fallback = null;
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethod) continue;
					int count = m.GetParameters().Length;
					if (count == (oneArgument ? 1 : 0)) { found = m; break; }
					if (count <= 1 && fallback == null) fallback = m;
				}
				if (found == null) found = fallback;
			}
			methodCache[key] = found;
			return found;
		}

		/// <summary>Calls a method by name, as SendMessage and Invoke do; exceptions are logged as Unity does.</summary>
		internal static void CallByName(Component c, string name, object value, bool complain)
		{
			MethodInfo m = FindMethod(c.GetType(), name, value != null);
			if (m == null)
			{
				if (complain) Debug.LogError("Trying to call method: " + c.GetType().Name + "." + name + " couldn't be called.");
				return;
			}
			try
			{
				object result = m.Invoke(c, m.GetParameters().Length == 0 ? null : new object[] { value });
				if (result is IEnumerator && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, (IEnumerator)result, name);
			}
			catch (TargetInvocationException e)
			{
				LogException(c, name, e.InnerException);
			}
		}

		internal static void CallMessage(Component c, string name)
		{
			if (c is MonoBehaviour) CallByName(c, name, null, false);
		}

		internal static void SendPhysicsMessage(GameObject g, string message, Collider other)
		{
			foreach (Component c in g.components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && !b.destroyed && b.isActiveAndEnabled) CallByName(b, message, other, false);
			}
		}

		internal static List<GameObject> Subtree(GameObject root)
		{
			List<GameObject> list = new List<GameObject>();
			Stack<Transform> stack = new Stack<Transform>();
			stack.Push(root.transform);
			while (stack.Count > 0)
			{
				Transform t = stack.Pop();
				list.Add(t.gameObjectRef);
				for (int i = t.children.Count - 1; i >= 0; i--) stack.Push(t.children[i]);
			}
			return list;
		}

		internal static List<bool> ActiveStates(List<GameObject> objects)
		{
			List<bool> states = new List<bool>();
			foreach (GameObject g in objects) states.Add(g.activeInHierarchy);
			return states;
		}

		internal static void ApplyActivation(List<GameObject> objects, List<bool> before)
		{
			for (int i = 0; i < objects.Count; i++)
			{
				bool now = objects[i].activeInHierarchy;
				if (now == before[i]) continue;
				if (now)
				{
					Wake(objects[i]);
				}
				else
				{
					foreach (Component c in objects[i].components.ToArray())
					{
						MonoBehaviour b = c as MonoBehaviour;
						if (b == null) continue;
						if (b.enabledFlag) CallMessage(b, "OnDisable");
						StopCoroutines(b, null);
					}
				}
			}
		}

		/// <summary>Awake (once) and OnEnable for the components of an object that became active.</summary>
		internal static void Wake(GameObject g)
		{
			foreach (Component c in g.components.ToArray())
			{
				if (!g.activeInHierarchy) return;
				Woken(c);
			}
		}

		internal static void Woken(Component c)
		{
			if (c.gameObjectRef.isAsset || !c.gameObjectRef.activeInHierarchy) return;
			if (!awoken.Contains(c))
			{
				awoken.Add(c);
				CallMessage(c, "Awake");
			}
			Behaviour b = c as Behaviour;
			if (b != null && b.enabledFlag && c.gameObjectRef.activeInHierarchy) CallMessage(c, "OnEnable");
		}

		internal static void DestroyObject(Object obj)
		{
			GameObject g = obj as GameObject;
			if (g != null)
			{
				List<GameObject> subtree = Subtree(g);
				foreach (GameObject part in subtree)
				{
					foreach (Component c in part.components.ToArray()) DestroyComponent(c);
					part.destroyed = true;
					sceneObjects.Remove(part);
				}
				if (g.transform.parentRef != null) g.transform.parentRef.children.Remove(g.transform);
				return;
			}
			Component component = obj as Component;
			if (component != null)
			{
				DestroyComponent(component);
				component.gameObjectRef.components.Remove(component);
				return;
			}
			obj.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null)
			{
				if (b.isActiveAndEnabled) CallMessage(b, "OnDisable");
				if (awoken.Contains(b)) CallMessage(b, "OnDestroy");
				StopCoroutines(b, null);
			}
			Unregister(c);
			c.destroyed = true;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (!owner.gameObjectRef.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { routine = routine, owner = owner, methodName = methodName };
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		static void Advance(Coroutine co)
		{
			try
			{
				if (!co.routine.MoveNext())
				{
					co.done = true;
					return;
				}
			}
			catch (Exception e)
			{
				co.done = true;
				LogException(co.owner, "coroutine " + (co.methodName ?? string.Empty), e);
				return;
			}
			object current = co.routine.Current;
			if (current is WaitForSeconds)
			{
				co.waitKind = 1;
				co.resumeAt = Time.time + ((WaitForSeconds)current).seconds;
			}
			else if (current is WaitForFixedUpdate)
			{
				co.waitKind = 2;
				co.waitMark = fixedStepsDone;
			}
			else
			{
				// Any other yielded value, including a Coroutine from StartCoroutine, waits just
				// one frame. Unity instead makes yielding a started coroutine wait until that
				// inner coroutine ends.
				co.waitKind = 0;
				co.waitMark = Time.frames;
			}
		}

		static void ResumeCoroutines(bool fixedStep)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done || co.owner.destroyed) continue;
				bool ready = fixedStep
					? co.waitKind == 2 && fixedStepsDone > co.waitMark
					: (co.waitKind == 0 && Time.frames > co.waitMark) || (co.waitKind == 1 && Time.gameTime >= co.resumeAt);
				if (ready) Advance(co);
			}
			coroutines.RemoveAll(c => c.done || c.owner.destroyed);
		}

		internal static void StopCoroutines(MonoBehaviour owner, string methodName)
		{
			foreach (Coroutine co in coroutines)
			{
				if (ReferenceEquals(co.owner, owner) && (methodName == null || co.methodName == methodName)) co.done = true;
			}
		}

		internal static void AddInvoke(MonoBehaviour owner, string methodName, float time)
		{
			invokes.Add(new KeyValuePair<MonoBehaviour, KeyValuePair<string, float>>(owner, new KeyValuePair<string, float>(methodName, Time.time + time)));
		}

		internal static void CancelInvokes(MonoBehaviour owner, string methodName)
		{
			invokes.RemoveAll(call => ReferenceEquals(call.Key, owner) && call.Value.Key == methodName);
		}

		static void RunInvokes()
		{
			foreach (KeyValuePair<MonoBehaviour, KeyValuePair<string, float>> call in invokes.ToArray())
			{
				if (call.Key.destroyed)
				{
					invokes.Remove(call);
				}
				else if (Time.gameTime >= call.Value.Value)
				{
					invokes.Remove(call);
					CallByName(call.Key, call.Value.Key, null, true);
				}
			}
		}
	}

	#endregion
}
