/*
 * Sends score-server requests as form posts to url. PostAction records the action name and starts
 * the matching coroutine. Every coroutine posts the same shared public fields plus that action, so
 * callers must set fbid, the scores and the rest before calling. Responses go back to the
 * FacebookManager singleton: a display name for LOADPROFILE, score texts for OWNSCORE, and raw
 * JSON for the friends and global lists. The save and post actions only log their reply, and
 * errors are logged with no further step.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;
using Facebook.MiniJSON;
using System.Collections.Generic;

public class NetworkClient : MonoBehaviour {
	public string url = "http://www.game-scores.example/gameapi.php";

	public string   fbid = string.Empty;
	public string   displayname = string.Empty;
	/// <summary>
	/// Sent unchanged with every request, along with modeid and token.
	/// </summary>
	public string   gameid = "1";
	public string   modeid = "1";
	public string   token = "YOUR_APP_ID";
	/// <summary>
	/// Overwritten by every PostAction call, even for names the switch does not handle.
	/// </summary>
	public string   action = string.Empty;
	public string   score = string.Empty;
	public string   subscore1 = string.Empty;
	public string   subscore2 = string.Empty;
	public string   subscore3 = string.Empty;
	public string   besttime = string.Empty;
	/// <summary>
	/// Posted only by SaveFriends.
	/// </summary>
	public string 	friendlist = string.Empty;

	public void PostAction(string pAction)
	{
		action = pAction;

		// Names must match exactly, case included; any other name starts no request.
		switch (action) {
		case "LOADPROFILE":
			StartCoroutine(LoadProfile());
			break;
		case "SAVEPROFILE":
			StartCoroutine(SaveProfile());
			break;
		case "SAVEFRIENDS":
			StartCoroutine(SaveFriends());
			break;
		case "OWNSCORE":
			StartCoroutine(OwnScore());
			break;
		case "FRIENDSCORE":
			StartCoroutine(FriendScore());
			break;
		
		case "GLOBALSCORE":
			StartCoroutine(GlobalScore());
			break;
		case "POSTSCORE":
			StartCoroutine(PostScore());
			break;	
		default:
			break;
		}
	}

	private IEnumerator LoadProfile()
	{
		// The form is built before the first yield, so it runs inside PostAction's call and
		// captures the field values as they are at that moment. Later changes to the fields do not
		// affect this request.
		WWWForm form = new WWWForm();
	    form.AddField("fbid", fbid);
	    form.AddField("displayname", displayname);
	    form.AddField("gameid", gameid);
	    form.AddField("modeid", modeid);
	    form.AddField("token", token);
	    form.AddField("action", action);
	    form.AddField("subscore1", subscore1);
	    form.AddField("subscore2", subscore2);
	    form.AddField("subscore3", subscore3);
	    form.AddField("besttime", besttime);

	    UnityWebRequest mywebrequest = UnityWebRequest.Post(url, form);
		// With chunked transfer off, the body is sent with a fixed length.
		mywebrequest.chunkedTransfer = false;
		mywebrequest.SetRequestHeader("Accept","*/*");
		mywebrequest.SetRequestHeader("User-Agent","runscope/0.1");
		// This waits for the response without blocking the frame; the code after it runs on a
		// later frame.
		yield return mywebrequest.SendWebRequest();

		if (mywebrequest.isNetworkError || mywebrequest.isHttpError) {
			Debug.Log("LoadProfile Error downloading: " + mywebrequest.error);
		} else {
			Debug.Log("MyDisplayName: " + mywebrequest.downloadHandler.text);
			// The trimmed body is taken as the display name. An empty body keeps the current name,
			// and the profile is saved back either way.
			if (mywebrequest.downloadHandler.text.Trim() != string.Empty) {
				FacebookManager.Instance().displayName = mywebrequest.downloadHandler.text.Trim();
			}
			FacebookManager.Instance().SaveProfile();
			
		}
		// The request is disposed on both paths, after the response has been read.
		mywebrequest.Dispose();
	}

	private IEnumerator SaveProfile()
	{
		WWWForm form = new WWWForm();
	    form.AddField("fbid", fbid);
	    form.AddField("displayname", displayname);
	    form.AddField("gameid", gameid);
	    form.AddField("modeid", modeid);
	    form.AddField("token", token);
	    form.AddField("action", action);
	    form.AddField("subscore1", subscore1);
	    form.AddField("subscore2", subscore2);
	    form.AddField("subscore3", subscore3);
	    form.AddField("besttime", besttime);

	    UnityWebRequest mywebrequest = UnityWebRequest.Post(url, form);
		mywebrequest.chunkedTransfer = false;
		mywebrequest.SetRequestHeader("Accept","*/*");
		mywebrequest.SetRequestHeader("User-Agent","runscope/0.1");
		yield return mywebrequest.SendWebRequest();

		if (mywebrequest.isNetworkError || mywebrequest.isHttpError) {
			Debug.Log("Error downloading: " + mywebrequest.error);
		} else {
			Debug.Log("web: " + mywebrequest.downloadHandler.text);
		}
		mywebrequest.Dispose();
	}


	private IEnumerator SaveFriends()
	{
		WWWForm form = new WWWForm();
	    form.AddField("fbid", fbid);
	    form.AddField("displayname", displayname);
	    form.AddField("gameid", gameid);
	    form.AddField("modeid", modeid);
	    form.AddField("token", token);
	    form.AddField("action", action);
	    form.AddField("subscore1", subscore1);
	    form.AddField("subscore2", subscore2);
	    form.AddField("subscore3", subscore3);
	    form.AddField("besttime", besttime);
	    // This is the only request that carries friendlist; the reply is only logged.
	    form.AddField("friendlist", friendlist);

	    UnityWebRequest mywebrequest = UnityWebRequest.Post(url, form);
		mywebrequest.chunkedTransfer = false;
		mywebrequest.SetRequestHeader("Accept","*/*");
		mywebrequest.SetRequestHeader("User-Agent","runscope/0.1");
		yield return mywebrequest.SendWebRequest();

		if (mywebrequest.isNetworkError || mywebrequest.isHttpError) {
			Debug.Log("savefriends Error downloading: " + mywebrequest.error);
		} else {
			Debug.Log("savefriends: " + mywebrequest.downloadHandler.text);
		}
		mywebrequest.Dispose();
	}

	private IEnumerator OwnScore()  {
		WWWForm form = new WWWForm();
	    form.AddField("fbid", fbid);
	    form.AddField("displayname", displayname);
	    form.AddField("gameid", gameid);
	    form.AddField("modeid", modeid);
	    form.AddField("token", token);
	    form.AddField("action", action);
	    form.AddField("subscore1", subscore1);
	    form.AddField("subscore2", subscore2);
	    form.AddField("subscore3", subscore3);
 	    form.AddField("besttime", besttime);

	    UnityWebRequest mywebrequest = UnityWebRequest.Post(url, form);
		mywebrequest.chunkedTransfer = false;
		mywebrequest.SetRequestHeader("Accept","*/*");
		mywebrequest.SetRequestHeader("User-Agent","runscope/0.1");
		yield return mywebrequest.SendWebRequest();

		if (mywebrequest.isNetworkError || mywebrequest.isHttpError) {
			Debug.Log("Error downloading: " + mywebrequest.error);
		} else {
			Debug.Log("personal score: " + mywebrequest.downloadHandler.text);
			// The body must be a JSON object holding besttime and subscore1 to subscore3. A
			// missing key throws before the texts are set. The Text references must already be
			// assigned on FacebookManager, as LeaderboardClick does.
			Dictionary<string, object> dict =(Dictionary<string, object> )Json.Deserialize(mywebrequest.downloadHandler.text);
			FacebookManager.Instance().ScoreText.text = dict["besttime"].ToString();
			FacebookManager.Instance().SubScore1Text.text= dict["subscore1"].ToString();
			FacebookManager.Instance().SubScore2Text.text= dict["subscore2"].ToString();
			FacebookManager.Instance().SubScore3Text.text= dict["subscore3"].ToString();
		}
		mywebrequest.Dispose();
	}

	private IEnumerator FriendScore()  {
		WWWForm form = new WWWForm();
	    form.AddField("fbid", fbid);
	    form.AddField("displayname", displayname);
	    form.AddField("gameid", gameid);
	    form.AddField("modeid", modeid);
	    form.AddField("token", token);
	    form.AddField("action", action);
	    form.AddField("subscore1", subscore1);
	    form.AddField("subscore2", subscore2);
	    form.AddField("subscore3", subscore3);
 	    form.AddField("besttime", besttime);

	    UnityWebRequest mywebrequest = UnityWebRequest.Post(url, form);
		mywebrequest.chunkedTransfer = false;
		mywebrequest.SetRequestHeader("Accept","*/*");
		mywebrequest.SetRequestHeader("User-Agent","runscope/0.1");
		yield return mywebrequest.SendWebRequest();

		if (mywebrequest.isNetworkError || mywebrequest.isHttpError) {
			Debug.Log("Error downloading: " + mywebrequest.error);
		} else {
			Debug.Log("friends score: " + mywebrequest.downloadHandler.text);
			// The raw body is stored before GetFriendsPlayingThisGame is called, so that call
			// works from this response.
			FacebookManager.Instance().friendsScoreJSON = mywebrequest.downloadHandler.text;
			FacebookManager.Instance().GetFriendsPlayingThisGame();
			
		}
		mywebrequest.Dispose();
	}

	private IEnumerator GlobalScore()  {
		WWWForm form = new WWWForm();
	    form.AddField("fbid", fbid);
	    form.AddField("displayname", displayname);
	    form.AddField("gameid", gameid);
	    form.AddField("modeid", modeid);
	    form.AddField("token", token);
	    form.AddField("action", action);
	    form.AddField("subscore1", subscore1);
	    form.AddField("subscore2", subscore2);
	    form.AddField("subscore3", subscore3);
 	    form.AddField("besttime", besttime);

	    UnityWebRequest mywebrequest = UnityWebRequest.Post(url, form);
		mywebrequest.chunkedTransfer = false;
		mywebrequest.SetRequestHeader("Accept","*/*");
		mywebrequest.SetRequestHeader("User-Agent","runscope/0.1");
		yield return mywebrequest.SendWebRequest();

		if (mywebrequest.isNetworkError || mywebrequest.isHttpError) {
			Debug.Log("Error downloading: " + mywebrequest.error);
		} else {
			Debug.Log("global score: " + mywebrequest.downloadHandler.text);
			// The raw body is stored before GetGlobalPlayingThisGame is called, so that call sees
			// this response.
			FacebookManager.Instance().globalScoreJSON = mywebrequest.downloadHandler.text;
			FacebookManager.Instance().GetGlobalPlayingThisGame();
			
		}
		mywebrequest.Dispose();
	}

	/// <summary>
	/// Posts the current score fields. The reply is only logged, so a failed post leaves no other
	/// trace.
	/// </summary>
	private IEnumerator PostScore()
	{
		WWWForm form = new WWWForm();
	    form.AddField("fbid", fbid);
	    form.AddField("displayname", displayname);
	    form.AddField("gameid", gameid);
	    form.AddField("modeid", modeid);
	    form.AddField("token", token);
	    form.AddField("action", action);
	    form.AddField("subscore1", subscore1);
	    form.AddField("subscore2", subscore2);
	    form.AddField("subscore3", subscore3);
 	    form.AddField("besttime", besttime);
		Debug.Log("PostScore subscore1: " + subscore1);
		Debug.Log("PostScore besttime: " + besttime);
	
	    UnityWebRequest mywebrequest = UnityWebRequest.Post(url, form);
		mywebrequest.chunkedTransfer = false;
		mywebrequest.SetRequestHeader("Accept","*/*");
		mywebrequest.SetRequestHeader("User-Agent","runscope/0.1");
		yield return mywebrequest.SendWebRequest();

		if (mywebrequest.isNetworkError || mywebrequest.isHttpError) {
			Debug.Log("PostScore Error downloading: " + mywebrequest.error);
		} else {
			Debug.Log("PostScore: " + mywebrequest.downloadHandler.text);
		}
		mywebrequest.Dispose();
	}

}
