using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using CnControls;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The engine and PlayerScore are static: each test starts from a fresh state, with its own servers,
// and signs in as Ana, whose friends are Ben and Cleo.
public abstract class GameTest : IDisposable
{
	protected StringWriter log = new StringWriter();
	protected GameServer gameServer;
	protected MatchServer matchServer = new MatchServer();
	TextWriter console = Console.Out;

	static List<(FieldInfo, object)> initial = new List<(FieldInfo, object)>();

	// Notes each static field's first value, before any test has run.
	static GameTest()
	{
		foreach (Type t in typeof(PlayerScore).Assembly.GetTypes().Concat(typeof(Scenes).Assembly.GetTypes()))
		{
			if (!t.ContainsGenericParameters && !t.IsDefined(typeof(CompilerGeneratedAttribute), false))
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (!f.IsLiteral && !f.IsInitOnly)
					{
						initial.Add((f, Copy(f.GetValue(null))));
					}
				}
			}
		}
	}

	// Arrays are copied and collections, empty at first, made anew.
	static object Copy(object value)
	{
		if (value is Array array)
		{
			return array.Clone();
		}
		return value is IEnumerable && !(value is string) ? Activator.CreateInstance(value.GetType()) : value;
	}

	protected GameTest()
	{
		foreach ((FieldInfo f, object value) in initial)
		{
			f.SetValue(null, Copy(value));
		}
		gameServer = new GameServer();
		Console.SetOut(log);
		var friends = new List<Account> { new Account { id = "2002", name = "Ben" }, new Account { id = "3003", name = "Cleo" } };
		FB.account = new Account { id = "1001", name = "Ana", friends = friends };
	}

	public void Dispose()
	{
		Console.SetOut(console);
		gameServer.Stop();
		matchServer.Stop();
	}

	protected static void Run(params string[] commands)
	{
		foreach (string command in commands)
		{
			Program.Run(command);
		}
	}

	protected static T Find<T>(string name)
	{
		return GameObject.Find(name).GetComponent<T>();
	}

	protected static string Scene
	{
		get { return SceneManager.GetActiveScene().name; }
	}

	protected void Login()
	{
		Scenes.Open(gameServer, matchServer);
		Run("click Login", "wait 0.1");
	}

	// Logs in, picks the mode that many steps to the right, and goes on to its scene.
	protected void ChooseMode(int rights)
	{
		Login();
		for (int i = 0; i < rights; i++)
		{
			Run("click Right", "wait 0.1");
		}
		Select();
	}

	// Clicks Select and runs frames until the next scene has run its first frame.
	protected static void Select()
	{
		string from = Scene;
		Run("click Select");
		for (int i = 0; i < 300 && Scene == from; i++)
		{
			Engine.Frame();
		}
		Engine.Frame();
	}

	protected void StartRace(int mode)
	{
		ChooseMode(mode);
		Select();
	}

	protected static T[] All<T>()
	{
		return Engine.objects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<T>()).Where(c => c != null).ToArray();
	}

	protected static BotControlScript Runner()
	{
		return All<BotControlScript>()[0];
	}

	// Taps Fire1 and Fire2 in turn, ten times a second each, until the runner is past x or has
	// finished.
	protected static void TapUntil(float x)
	{
		for (int i = 0; i < 600 && Runner().transform.position.x < x && !Runner().raceover; i++)
		{
			CnInputManager.Press("Fire1");
			Engine.Run(0.05f);
			CnInputManager.Press("Fire2");
			Engine.Run(0.05f);
		}
	}

	// Posts one form to the game server, as NetworkClient does.
	protected string Ask(params string[] fields)
	{
		var form = new Dictionary<string, string>();
		for (int i = 0; i < fields.Length; i += 2)
		{
			form[fields[i]] = fields[i + 1];
		}
		using (var client = new HttpClient())
		{
			return client.PostAsync(gameServer.url, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;
		}
	}
}
