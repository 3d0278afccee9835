using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;

/// <summary>
/// TCP link to the match server, read once per frame on the main thread. Outgoing messages end with
/// '&gt;'.
/// </summary>
public class MatchNetworkClient : MonoBehaviour
{
	public string hostserver;
	public int hostport;

	public MyGameManager gm;

	private Socket clientSocket;
	public bool connected = false;

	private byte[] receiveBuffer = new byte[4096];

	// Use this for initialization
	void Start ()
	{
        SetupClient();
	}

	private string[] SplitMessages(string msg)
	{
		return msg.Split(new string[] { ">" }, StringSplitOptions.RemoveEmptyEntries);

	}
	// Update is called once per frame
	void Update ()
	{
		if (!connected)
		{
			Debug.Log("CLIENT DISCINNECTED");
			return;
		}
        string message = string.Empty;

        try
        {
			// Blocks for up to the 300 ms ReceiveTimeout. A timeout throws and is logged below.
			int len = clientSocket.Receive(receiveBuffer);
			// Zero bytes means the server closed the connection.
			if (len == 0) this.connected = false;
			byte[] tmpBuff = new byte[len];
			Buffer.BlockCopy(receiveBuffer, 0, tmpBuff, 0, len);

			message = Encoding.UTF8.GetString(tmpBuff, 0, tmpBuff.Length);
            
            string[] msglist = SplitMessages(message);

			// Keeps text up to the first ']', the end of the first JSON array, so only the first
			// state in the packet is parsed. A packet with no state, such as a lone EXIT, leaves
			// nothing to parse.
			message = message.Substring(0,message.IndexOf("]")+1);

			Debug.Log(message);

			MatchState[] mList = message.Length > 0 ? JsonHelper.getJsonArray<MatchState>(message) : new MatchState[0];
			if (mList.Length>0)
			{
				// Both players' fields are copied into gm.
				gm.curRoundTime = mList[0].currentRoundTime;
                gm.p1maxHealth = mList[0].playerAmaxHealth;
                gm.p1health = mList[0].playerAhealth;
                gm.p2maxHealth = mList[0].playerBmaxHealth;
                gm.p2health = mList[0].playerBhealth;
			}

			foreach (string s in msglist)
			{
				Debug.Log(s);
				// After EXIT the acknowledgement is sent, the socket closed, heartbeats stop, and
				// Update returns early from then on.
				if (s.StartsWith("EXIT::"))
				{
					this.connected = false;
					this.SendData("EXIT::player@mail.example::OK>");
					this.clientSocket.Close();
				}

			}
			if (connected)
			{
				SendData("INFO::player@mail.example::I AM ALIVE>");

			}

            
        }
        catch (Exception ex)
        {
            Debug.Log("ERROR 1:" + ex.Message);
			Debug.Log(message);

        }
    }
	void OnDestroy()
	{
		this.clientSocket.Close();
	}
	private void SetupClient()
	{
		Debug.Log("CLIENT STARTED");
		this.clientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
		Connect();

	}
	private void Connect()
	{
		try
		{
            this.clientSocket.Connect(new IPEndPoint(IPAddress.Parse(this.hostserver), this.hostport));
            // Set after Connect, so it does not bound the connect call itself.
            this.clientSocket.ReceiveTimeout = 300;
            // Stays false if Connect throws. Update then only logs, and nothing reconnects.
            this.connected = true;

			this.SendData("MATCH::player@mail.example::MATCH>");

        }
        catch (SocketException error)
		{
			Debug.Log(error.Message);

		}
	}

	private void SendData(string msg)
	{
		Byte[] bytesSent = GetResponse(msg);
		this.clientSocket.Send(bytesSent);
	}

	/// <summary>
	/// ASCII encoding turns any non-ASCII character into '?'.
	/// </summary>
	public byte[] GetResponse(string s)
	{
        ASCIIEncoding encoding = new ASCIIEncoding();
        return encoding.GetBytes(s);
    }

}
