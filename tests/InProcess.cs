// Base of the in-process rule tests (tests/Rules*.cs): they drive the game's own classes inside this
// process, so the static state (dispatcher receiver lists, game statics, PlayerPrefs, Unibill events)
// is made fresh before each test and the test's objects are destroyed after it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[CollectionDefinition(InProcess.Collection, DisableParallelization = true)]
public class InProcessCollection { }

public abstract class InProcess : IDisposable
{
	public const string Collection = "In-process rules";

	static readonly Type[] DispatchedTypes =
	{
		typeof(int), typeof(bool), typeof(float), typeof(string), typeof(Transform), typeof(GameObject),
		typeof(ChallengeContainer), typeof(ChallengeContainer[]), typeof(KeyValuePair<Barrier, Transform>)
	};

	static readonly Type[] Dispatchers = { typeof(EventDispatcher<>), typeof(GUIEventDispatcher<>), typeof(TestDispatcher<>) };

	readonly List<GameObject> owned = new List<GameObject>();
	readonly string dataPath;
	readonly int exceptionsBefore;

	protected InProcess()
	{
		foreach (Type dispatcher in Dispatchers)
		{
			foreach (Type t in DispatchedTypes)
			{
				FieldInfo receivers = dispatcher.MakeGenericType(t).GetField("receivers", BindingFlags.NonPublic | BindingFlags.Static);
				((IList)receivers.GetValue(null)).Clear();
			}
		}
		foreach (string name in new[] { "onBillerReady", "onPurchaseCompleteEvent", "onPurchaseFailed", "onPurchaseDeferred" })
		{
			typeof(Unibiller).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		}
		Unibiller.paid = false;

		dataPath = Path.Combine(Path.GetTempPath(), "hb-rules-" + Guid.NewGuid().ToString("N"));
		EngineHost.Init(dataPath, 1234, RuntimePlatform.Android);
		GameSettings.prefsHeader = "live_";
		Time.timeScale = 1f;

		foreach (FieldInfo f in typeof(StatisticsManager).GetFields(BindingFlags.Public | BindingFlags.Static))
		{
			if (f.FieldType == typeof(int)) f.SetValue(null, 0);
			else if (f.FieldType == typeof(float)) f.SetValue(null, 0f);
		}
		RoundManager.currencyCollected = 0;
		RoundManager.roundDoubleFood = false;
		RoundManager.metresScale = 0.2f;
		PlayerProfile.UpdateAttributes();
		PlayerProfile.bulletDamage = 100;
		PlayerControl.currentAbility = ChangeBlurgAbility.STARTING;
		MovementForceAdjust.currentSpeed = PlayerProfile.baseSpeed;
		FoodDoublerManager.doublerActive = false;
		HillCharge.stackedForce = 0;
		HillCharge.lastStack = -100f;
		ChallengeManager.challenges = new bool[ChallengeManager.CHALLENGE_COUNT];

		exceptionsBefore = EngineHost.exceptionCount;
	}

	public void Dispose()
	{
		foreach (GameObject g in owned) UnityEngine.Object.Destroy(g);
		Unibiller.paid = false;
		try { Directory.Delete(dataPath, true); } catch (IOException) { }
	}

	/// <summary>A root object destroyed after the test; built inactive when asked, so fields can be set before Awake.</summary>
	protected GameObject Obj(string name, bool active = true, float x = 0f, float y = 0f)
	{
		GameObject g = new GameObject(name);
		if (!active) g.SetActive(false);
		g.transform.position = new Vector3(x, y, 0f);
		owned.Add(g);
		return g;
	}

	protected static GameObject Child(Transform parent, string name, float x = 0f, float y = 0f)
	{
		GameObject g = new GameObject(name);
		g.transform.parent = parent;
		g.transform.localPosition = new Vector3(x, y, 0f);
		return g;
	}

	/// <summary>Adds T to a new inactive object, lets setup fill its fields, then activates it (Awake).</summary>
	protected T Woken<T>(string name, Action<T> setup, float x = 0f, float y = 0f) where T : Component
	{
		GameObject g = Obj(name, false, x, y);
		T c = g.AddComponent<T>();
		setup(c);
		g.SetActive(true);
		return c;
	}

	/// <summary>A prefab as Resources and Instantiate use them: never woken itself, clones wake active.</summary>
	protected GameObject Prefab(string name, Action<GameObject> build)
	{
		GameObject g = Obj(name, false);
		build(g);
		EngineHost.MakePrefab(g);
		g.SetActive(true);
		return g;
	}

	protected static void Frames(int count)
	{
		for (int i = 0; i < count; i++) EngineHost.Step();
	}

	protected static void Run(float seconds) { EngineHost.Run(seconds); }

	/// <summary>Everything posted on EventDispatcher&lt;T&gt; from now on, as (data, context).</summary>
	protected static List<KeyValuePair<T, int>> Listen<T>()
	{
		List<KeyValuePair<T, int>> heard = new List<KeyValuePair<T, int>>();
		EventDispatcher<T>.AddReceiver((data, context) => heard.Add(new KeyValuePair<T, int>(data, context)));
		return heard;
	}

	/// <summary>Everything posted on GUIEventDispatcher&lt;T&gt; from now on, as (data, event).</summary>
	protected static List<KeyValuePair<T, GUIEvent>> ListenGui<T>()
	{
		List<KeyValuePair<T, GUIEvent>> heard = new List<KeyValuePair<T, GUIEvent>>();
		GUIEventDispatcher<T>.AddReceiver((data, context) => heard.Add(new KeyValuePair<T, GUIEvent>(data, context)));
		return heard;
	}

	protected static object Call(object target, string method, params object[] args)
	{
		MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
		try
		{
			return m.Invoke(target, args);
		}
		catch (TargetInvocationException e)
		{
			System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			throw;
		}
	}

	protected static T Get<T>(object target, string field)
	{
		return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
	}

	protected static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
	}

	/// <summary>How many receivers a dispatcher (e.g. EventDispatcher&lt;int&gt;) holds now.</summary>
	protected static int Receivers(Type dispatcher)
	{
		return ((IList)dispatcher.GetField("receivers", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Count;
	}

	/// <summary>The engine catches exceptions in messages and coroutines; a test fails if any was logged.</summary>
	protected void AssertNoEngineErrors()
	{
		Assert.Equal(exceptionsBefore, EngineHost.exceptionCount);
	}
}
