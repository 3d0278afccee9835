// The start: it starts the stand-in servers, gives the Facebook stand-in the account named by its
// arguments (--user ID NAME, --friend ID NAME), loads "Login", then runs frames as its standard input
// says, one command a line: click NAME, key KEY, button NAME, wait SECONDS, show.
using System;
using System.Collections.Generic;
using System.Globalization;
using CnControls;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
	public static void Main(string[] args)
	{
		var friends = new List<Account>();
		// Arguments are read three at a time as flag, id and name; a trailing incomplete group is
		// ignored, and any flag other than --user adds a friend. Example: "--user 1 Ann --friend 2
		// Bo" signs in Ann with Bo as her friend.
		for (int i = 0; i + 2 < args.Length; i += 3)
		{
			// All accounts share one friends list, so friends listed before or after --user still
			// belong to the signed-in account.
			var user = new Account { id = args[i + 1], name = args[i + 2], friends = friends };
			if (args[i] == "--user")
			{
				FB.account = user;
			}
			else
			{
				friends.Add(user);
			}
		}
		bool quit = false;
		Application.quitting += () => quit = true;
		Scenes.Open(new GameServer(), new MatchServer());
		for (string line = Console.ReadLine(); line != null && !quit; line = Console.ReadLine())
		{
			Run(line);
		}
	}

	public static void Run(string command)
	{
		// The command is split into at most two parts, so the argument may hold spaces, as in
		// "click Main Camera".
		string[] words = command.Trim().Split(' ', 2);
		string arg = words.Length > 1 ? words[1] : string.Empty;
		switch (words[0])
		{
		case "click":
			GameObject target = GameObject.Find(arg);
			Button button = target ? target.GetComponent<Button>() : null;
			if (button)
			{
				button.onClick.Invoke();
			}
			else
			{
				Console.WriteLine("no active button " + arg);
			}
			break;
		// A pressed key or button counts only in the next frame, so a wait must follow before the
		// game sees it.
		case "key":
			Input.Press(Enum.Parse<KeyCode>(arg));
			break;
		case "button":
			CnInputManager.Press(arg);
			break;
		case "wait":
			// The invariant culture lets "0.5" parse in any locale; "wait 1" runs about 60 frames
			// of Engine.frameTime.
			Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture));
			break;
		case "show":
			Show();
			break;
		}
	}

	static void Show()
	{
		Console.WriteLine("scene " + SceneManager.GetActiveScene().name);
		foreach (GameObject go in Engine.objects)
		{
			if (go.activeInHierarchy)
			{
				string line = go.name + " " + go.transform.position;
				Text text = go.GetComponent<Text>();
				Slider slider = go.GetComponent<Slider>();
				Image image = go.GetComponent<Image>();
				// Text and image are listed only while enabled, while a slider always shows its
				// value.
				line += text && text.enabled ? " text \"" + text.text + "\"" : string.Empty;
				line += slider ? " slider " + slider.value.ToString("0.00", CultureInfo.InvariantCulture) : string.Empty;
				line += image && image.enabled ? " image " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture) + (image.sprite ? " sprite" : string.Empty) : string.Empty;
				Console.WriteLine(line);
			}
		}
		foreach ((Rect rect, Texture texture) in GUI.drawn)
		{
			Console.WriteLine("gui " + texture.name + " " + rect);
		}
	}
}
