// Stand-in for the match server: a TCP server on 127.0.0.1 that plays a short match with each client.
// After the client's MATCH it answers every message with the next state, the round time counting
// down and both players' health falling, and answers the message after the last state with EXIT.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

public class MatchServer
{
	TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
	public int port;
	public int states = 9;
	// Every message received, without its '>'.
	public List<string> received = new List<string>();

	// Starts on a free port.
	public MatchServer()
	{
		listener.Start();
		port = ((IPEndPoint)listener.LocalEndpoint).Port;
		new Thread(Serve) { IsBackground = true }.Start();
	}

	public void Stop()
	{
		listener.Stop();
	}

	void Serve()
	{
		try
		{
			while (true)
			{
				TcpClient client = listener.AcceptTcpClient();
				new Thread(() => Play(client)) { IsBackground = true }.Start();
			}
		}
		catch (SocketException)
		{
		}
		// Stopped before the wait began.
		catch (InvalidOperationException)
		{
		}
	}

	void Play(TcpClient client)
	{
		using (client)
		{
			NetworkStream stream = client.GetStream();
			var buffer = new byte[4096];
			string pending = string.Empty;
			int state = 0;
			for (int n = stream.Read(buffer, 0, buffer.Length); n > 0; n = stream.Read(buffer, 0, buffer.Length))
			{
				pending += Encoding.ASCII.GetString(buffer, 0, n);
				for (int end = pending.IndexOf('>'); end >= 0; end = pending.IndexOf('>'))
				{
					string message = pending.Substring(0, end);
					pending = pending.Substring(end + 1);
					lock (received)
					{
						received.Add(message);
					}
					if (message.StartsWith("EXIT::"))
					{
						return;
					}
					string reply = state < states ? "[" + JsonSerializer.Serialize(State(state++), new JsonSerializerOptions { IncludeFields = true }) + "]>" : "EXIT::server@mail.example::MATCH OVER>";
					byte[] bytes = Encoding.ASCII.GetBytes(reply);
					stream.Write(bytes, 0, bytes.Length);
				}
			}
		}
	}

	// The round starts at 60 s and loses 5 s a state; player A loses 8 health and player B 11.
	public static MatchState State(int i)
	{
		return new MatchState { currentRoundTime = 60 - 5 * i, playerAmaxHealth = 100, playerAhealth = 100 - 8 * i, playerBmaxHealth = 100, playerBhealth = 100 - 11 * i };
	}
}
