// Stand-in for the game's score server: an HTTP server on 127.0.0.1 that reads the form NetworkClient
// posts, keeps profiles, friends and scores in memory, and answers each action from them.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Web;

public class GameServer
{
	class Player
	{
		public string fbid;
		public string displayname;
		public string[] friends = new string[0];
		public string subscore1 = "0";
		public string subscore2 = "0";
		public string subscore3 = "0";
		public string besttime;
	}

	Dictionary<string, Player> players = new Dictionary<string, Player>();
	HttpListener listener = new HttpListener();
	public string url;

	// Starts on a free port.
	public GameServer()
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		string root = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		url = root + "gameapi.php";
		listener.Prefixes.Add(root);
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	public void Stop()
	{
		listener.Close();
	}

	void Serve()
	{
		try
		{
			while (true)
			{
				HttpListenerContext context = listener.GetContext();
				NameValueCollection form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
				string reply = Answer(form);
				// An unknown action is refused.
				context.Response.StatusCode = reply == null ? 400 : 200;
				byte[] body = Encoding.UTF8.GetBytes(reply ?? "Unknown action");
				context.Response.OutputStream.Write(body, 0, body.Length);
				context.Response.Close();
			}
		}
		catch (HttpListenerException)
		{
		}
		// Stopped before the wait began.
		catch (InvalidOperationException)
		{
		}
	}

	string Answer(NameValueCollection form)
	{
		string fbid = form["fbid"] ?? string.Empty;
		if (!players.TryGetValue(fbid, out Player me))
		{
			// A player not seen before is stored with the name sent.
			me = new Player { fbid = fbid, displayname = form["displayname"] };
			players[fbid] = me;
		}
		switch (form["action"])
		{
		case "LOADPROFILE":
			return me.displayname;
		case "SAVEPROFILE":
			me.displayname = form["displayname"];
			return "OK";
		case "SAVEFRIENDS":
			me.friends = form["friendlist"].Split(',');
			return "OK";
		case "POSTSCORE":
			me.subscore1 = form["subscore1"];
			me.subscore2 = form["subscore2"];
			me.subscore3 = form["subscore3"];
			me.besttime = form["besttime"];
			return "OK";
		case "OWNSCORE":
			return JsonSerializer.Serialize(new { besttime = me.besttime ?? "0", me.subscore1, me.subscore2, me.subscore3 });
		case "FRIENDSCORE":
			return Rows(me.friends.Where(players.ContainsKey).Select(id => players[id]));
		case "GLOBALSCORE":
			// Fastest first; the client numbers the ranks from this order.
			return Rows(players.Values.Where(p => p.besttime != null).OrderBy(p => double.Parse(p.besttime, CultureInfo.InvariantCulture)));
		default:
			return null;
		}
	}

	// The score is the best time, as the client never sends one.
	static string Rows(IEnumerable<Player> rows)
	{
		return JsonSerializer.Serialize(new { data = rows.Select(p => new { p.fbid, p.displayname, p.subscore1, p.subscore2, p.subscore3, score = p.besttime ?? "0", besttime = p.besttime ?? "0" }) });
	}
}
