// Stand-in for the engine's player loop: Time, Input and coroutines, and the frame driver that the
// example and the tests run. Unity's messages (Awake, Start, FixedUpdate, Update, LateUpdate, OnGUI,
// and OnDestroy from Destroy) are called by name, private or not.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Time
	{
		public static float time;
		public static float deltaTime;
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static int frameCount;
	}

	public enum KeyCode
	{
		A,
		D,
		Escape
	}

	public static class Input
	{
		static Dictionary<KeyCode, int> pressed = new Dictionary<KeyCode, int>();

		// The stand-in's own extra: the example and the tests press a key for the next frame.
		public static void Press(KeyCode key)
		{
			pressed[key] = Time.frameCount + 1;
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return pressed.TryGetValue(key, out int frame) && frame == Time.frameCount;
		}

		public static bool GetKey(KeyCode key)
		{
			return GetKeyDown(key);
		}
	}

	public class Coroutine
	{
	}

	public class AsyncOperation
	{
		public bool isDone;
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	// The stand-in's own frame driver.
	public static class Engine
	{
		public static List<GameObject> objects = new List<GameObject>();
		public static float frameTime = 1f / 60f;
		// Called after each fixed step's FixedUpdate, for the example's root motion.
		public static Action fixedStep;
		static float fixedTimeLeft;
		static List<Routine> routines = new List<Routine>();
		static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public int frame;
			public float resumeAt;
			public AsyncOperation operation;
		}

		public static void Run(float seconds)
		{
			for (float t = 0f; t < seconds; t += frameTime)
			{
				Frame();
			}
		}

		public static void Frame()
		{
			Time.frameCount++;
			for (List<MonoBehaviour> fresh = Starting(); fresh.Count > 0; fresh = Starting())
			{
				foreach (MonoBehaviour b in fresh)
				{
					b.started = true;
					Send(b, "Start");
				}
			}
			float delta = frameTime * Time.timeScale;
			Time.time += delta;
			for (fixedTimeLeft += delta; fixedTimeLeft >= Time.fixedDeltaTime; fixedTimeLeft -= Time.fixedDeltaTime)
			{
				Time.deltaTime = Time.fixedDeltaTime;
				SendAll("FixedUpdate");
				fixedStep?.Invoke();
				Physics.Step();
			}
			Time.deltaTime = delta;
			SendAll("Update");
			foreach (Routine r in routines.ToArray())
			{
				if (!r.owner || (r.frame < Time.frameCount && Time.time >= r.resumeAt && (r.operation == null || r.operation.isDone) && !Advance(r)))
				{
					routines.Remove(r);
				}
			}
			SendAll("LateUpdate");
			GUI.drawn.Clear();
			SendAll("OnGUI");
			SceneManager.Load();
		}

		// Awake for each behaviour that has come alive: on an active object that is no asset.
		internal static void Awaken()
		{
			foreach (MonoBehaviour b in Live(false))
			{
				if (!b.awake)
				{
					b.awake = true;
					Send(b, "Awake");
				}
			}
		}

		static List<MonoBehaviour> Starting()
		{
			Awaken();
			return Live(true).FindAll(b => !b.started);
		}

		static List<MonoBehaviour> Live(bool enabledOnly)
		{
			var live = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
			{
				if (go.activeInHierarchy)
				{
					foreach (Component c in go.components)
					{
						if (c is MonoBehaviour b && !b.destroyed && (b.enabled || !enabledOnly))
						{
							live.Add(b);
						}
					}
				}
			}
			return live;
		}

		static void SendAll(string message)
		{
			foreach (MonoBehaviour b in Live(true))
			{
				if (b && b.enabled && b.gameObject.activeInHierarchy)
				{
					Send(b, message);
				}
			}
		}

		// An exception in a script is logged, and the frame goes on, as in Unity.
		internal static void Send(Component c, string message, params object[] args)
		{
			if (!messages.TryGetValue((c.GetType(), message), out MethodInfo method))
			{
				method = c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				messages[(c.GetType(), message)] = method;
			}
			try
			{
				method?.Invoke(c, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
		{
			var r = new Routine { owner = owner, body = body };
			if (Advance(r))
			{
				routines.Add(r);
			}
			return new Coroutine();
		}

		// Runs the routine to its next yield and notes what it waits for.
		static bool Advance(Routine r)
		{
			try
			{
				if (!r.body.MoveNext())
				{
					return false;
				}
			}
			catch (Exception e)
			{
				Debug.LogError(e);
				return false;
			}
			r.frame = Time.frameCount;
			r.resumeAt = r.body.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
			r.operation = r.body.Current as AsyncOperation;
			return true;
		}
	}
}
