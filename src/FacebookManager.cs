/*
 * Handles Facebook login and the game's leaderboards. A login tap initialises the SDK if needed
 * and asks for read permissions. AuthCallback then stores the user id in the static myfbid, and
 * GetMyFBProfile reads the user's name. LoadProfile posts that name through the NetworkClient on
 * the same GameObject, and GameScene loads while this object survives the change. The server calls
 * share one pattern: set fbid and displayname on NetworkClient, then call PostAction with an
 * action name. Leaderboards are parsed from JSON into ScoreItem lists, handed to leaderboardUI,
 * and then each row's picture is fetched from the Graph API.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using Facebook.MiniJSON;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;

using ReuseScroller;

/// <summary>
/// Expects a NetworkClient component on the same GameObject; GetComponent returns null without one,
/// and the API-call methods below then throw on their first field assignment.
/// </summary>
public class FacebookManager : MonoBehaviour
{
    /// <summary>
    /// Static and read by every server call below; holds the Graph user id after AuthCallback and
    /// is null until then.
    /// </summary>
    public static string myfbid;
    public string GameScene;
    public Button loginBttn;
    public Button discBttn;
    public Button closeBttn;
    public GameObject mainPanel;
    public GameObject discPanel;
    public GameObject fbimagen;
    public string displayName;
    public string userName;
    public string userToken;
    public string score = string.Empty;
    public string subscore1 = string.Empty;
    public string subscore2 = string.Empty;
    public string subscore3 = string.Empty;
    public string besttime = string.Empty;

    public Text ScoreText;
    public Text SubScore1Text;
    public Text SubScore2Text;
    public Text SubScore3Text;
    public string friendsScoreJSON;
    public string globalScoreJSON;

    public string friendListString;

    /// <summary>
    /// Read permissions requested on every login attempt, both from InitCallback and from later
    /// button taps.
    /// </summary>
    private List<string> perms = new List<string>() { "email", "public_profile"};
    private Image curProfileIMG;

    public ReuseScroller.ExampleController leaderboardUI;

    /// <summary>
    /// Cleared and refilled on each rebuild. The same list instance goes to leaderboardUI.SetData
    /// and to the picture loader, so sprites that arrive late land in the items already shown.
    /// </summary>
    private List<ScoreItem> globalscorers = new List<ScoreItem>();
    /// <summary>
    /// Reused the same way as globalscorers, for the friends board.
    /// </summary>
    private List<ScoreItem> friendscorers= new List<ScoreItem>();

    private int listindex;

    /// <summary>
    /// Written by Awake and read by Instance().
    /// </summary>
    private static FacebookManager instance = null; 

    void Awake()
    {
        // Each FacebookManager that wakes overwrites this, so with two in a scene the last to wake
        // wins.
        instance = this;
        // Keeps this object and its NetworkClient alive across the SceneManager.LoadScene call in
        // GetMyFBProfile.
        DontDestroyOnLoad(this.gameObject);

        // Starts on the main panel; discBttn and closeBttn swap between these two panels.
        mainPanel.SetActive(true);
        discPanel.SetActive(false);

        // The first tap initialises the SDK and continues into login through InitCallback. Later
        // taps, after a cancelled or failed login, call ActivateApp and ask for the login again.
        loginBttn.onClick.AddListener(() => {
            if (!FB.IsInitialized)
            {
                FB.Init(InitCallback, OnHideUnity);
            }
            else
            {
                FB.ActivateApp();
                FB.LogInWithReadPermissions (this.perms, AuthCallback);
            }
        });

        discBttn.onClick.AddListener(() => {
            mainPanel.SetActive(false);
            discPanel.SetActive(true);
        });

        closeBttn.onClick.AddListener(() => {
            mainPanel.SetActive(true);
            discPanel.SetActive(false);
        });
       

    }

    /// <summary>
    /// Returns the instance set in Awake, or logs an error and returns null if no Awake has run
    /// yet, so callers must check for null.
    /// </summary>
    public static FacebookManager Instance()
    {
        if (instance != null)
        {
            return instance;
        }
        Debug.LogError("FBM| FacebookManager Not Initialized...");
        return null;
    }

    void Update()
    {
        // In Unity, Escape is also the Android back key, so back quits the app.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

    /// <summary>
    /// Run by FB.Init when it finishes; on success it goes straight into login, the same way a
    /// later button tap does.
    /// </summary>
    private void InitCallback()
    {
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
            FB.LogInWithReadPermissions (this.perms, AuthCallback);

        }
        else
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }

    /// <summary>
    /// Given to FB.Init; the SDK calls it when it hides or shows the game, and a timeScale of 0
    /// freezes scaled time until the game is shown again.
    /// </summary>
    private void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }
    }

    /// <summary>
    /// The scene change waits on this reply. The user's name replaces displayName, LoadProfile
    /// sends it to the game server, and only then does GameScene load.
    /// </summary>
    public void GetMyFBProfile()
    {

        string query = "/me";
        FB.API(query, HttpMethod.GET, delegate (IGraphResult result) {

            if (result.Error != null)
            {
                Debug.Log("FB.API result = null");
                return;
            }

            Debug.Log("PROFILE RAWDATA:"+result.RawResult);
            // A failed request stops above, and the login can be tapped again. Any reply that is not
            // a JSON object with a "name" key throws inside this callback before the scene load.
            Dictionary<string, object> jsonDict = (Dictionary<string, object>)Json.Deserialize(result.RawResult);

            this.displayName = jsonDict["name"].ToString();
            this.LoadProfile();

            SceneManager.LoadScene(GameScene);

        }, null);
    }

    /// <summary>
    /// Requests a 128-pixel square picture for any id and hands it to GetPicture, which puts it
    /// into fbimagen's Image.
    /// </summary>
    public void GetProfilePIC(string fbid)
    {
        FB.API("/" + fbid + "/picture?type=square&height=128&width=128", Facebook.Unity.HttpMethod.GET, this.GetPicture, default(Dictionary<string, string>));
    }
    private void GetPicture(IGraphResult result)
    {
        if (result.Error == null)
        {
            Image fbimg = fbimagen.GetComponent<Image>();

            // Cuts a fixed 128x128 rect, the size requested, with pivot (0,0) at the bottom-left;
            // an error reply leaves the old sprite.
            fbimg.sprite = Sprite.Create(result.Texture, new Rect(0, 0, 128, 128), new Vector2());

        }
    }

    /// <summary>
    /// Static form that writes into the Image the caller passes; an error reply leaves that image
    /// unchanged.
    /// </summary>
    public static void LoadFacebookProfile(string fbid, Image image)
    {
        FB.API("/" + fbid + "/picture?type=square&height=128&width=128", Facebook.Unity.HttpMethod.GET
            , delegate
            (IGraphResult result) {
                if (result.Error == null)
                {
                    image.sprite = Sprite.Create(result.Texture, new Rect(0, 0, 128, 128), new Vector2());
                }

            }, default(Dictionary<string, string>));
    }

    /// <summary>
    /// Sends one Graph request per entry of the board given. Each entry's sprite is filled later,
    /// in whatever order the replies arrive.
    /// </summary>
    public void LoadFacebookProfilePICS(List<ScoreItem> scorers)
    {
        foreach (ScoreItem sc in scorers)
        {

            // Each lambda captures its own sc, because a foreach variable is per-iteration in C# 5
            // and later, so every reply fills the item it was requested for.
            FB.API("/" + sc.fbId + "/picture?type=square&height=128&width=128", Facebook.Unity.HttpMethod.GET
               , delegate
               (IGraphResult result) {
                   if (result.Error == null)
                   {
                       Debug.Log("FriendID2:" + sc.fbId);
                       sc.spritepf = Sprite.Create(result.Texture, new Rect(0, 0, 128, 128), new Vector2());

                   }

               }, default(Dictionary<string, string>));
        }

    }

    /// <summary>
    /// globalScoreJSON must already hold an object with a "data" array of entries with fbid,
    /// displayname, subscore1-3, score and besttime keys. A missing key throws KeyNotFoundException
    /// and leaves globalscorers partly filled.
    /// </summary>
    public void GetGlobalPlayingThisGame()
    {
        // Cleared first so repeated calls rebuild the board instead of appending to it.
        globalscorers.Clear();


        Dictionary<string, object> jsonDict = (Dictionary<string, object>)Json.Deserialize(globalScoreJSON);
        List<System.Object> players = (List<System.Object>)jsonDict["data"];
        int index = 0;

        foreach (System.Object player in players)
        {
            // Incremented before use, so rank is 1-based in the server's order; the third entry
            // gets "3".
            index++;

            string fbId = ((Dictionary<string, System.Object>)player)["fbid"].ToString();

            string displayName = ((Dictionary<string, System.Object>)player)["displayname"].ToString();

            string subscore1 = ((Dictionary<string, System.Object>)player)["subscore1"].ToString();
            string subscore2 = ((Dictionary<string, System.Object>)player)["subscore2"].ToString();
            string subscore3 = ((Dictionary<string, System.Object>)player)["subscore3"].ToString();
            string rank = index.ToString();
            string score = ((Dictionary<string, System.Object>)player)["score"].ToString();

            // The server writes besttime with a dot, whatever the device's culture, or decimal.Parse
            // throws. It is rounded to two places, e.g. "12.3456" becomes "12.35".
            string besttimeText = Math.Round(decimal.Parse(((Dictionary<string, System.Object>)player)["besttime"].ToString(), CultureInfo.InvariantCulture),2).ToString();
            // Each item holds an empty Sprite until its picture reply arrives.
            ScoreItem SI = new ScoreItem();
            SI.spritepf = new Sprite();
            SI.fbId = fbId;
            SI.displayName = displayName;
            SI.cupsGold = subscore1;
            SI.cupsSilver = subscore2;
            SI.cupsBronze = subscore3;
            SI.rank = rank;
            // The board's score field shows the rounded best time.
            SI.score = besttimeText;

            globalscorers.Add(SI);
        }

        // An empty board neither reaches SetData nor sends picture requests, so the UI keeps what
        // it showed before.
        if (globalscorers.Count > 0)
        {
            // here hook to Slot

            Debug.Log("to load pictures");

            leaderboardUI.SetData(globalscorers);


            LoadFacebookProfilePICS(globalscorers);
        }

    }
    /// <summary>
    /// Merges two sources: the user's Graph friends, and the entries in friendsScoreJSON matched to
    /// them by fbid. friendsScoreJSON must hold a "data" array by the time the Graph reply arrives.
    /// </summary>
    public void GetFriendsPlayingThisGame()
    {
        string query = "/me/friends";
        FB.API(query, HttpMethod.GET, delegate (IGraphResult result) {

            if (result.Error != null)
            {
                Debug.Log("FB.API result = null");
                return;
            }

            Debug.Log("RAWDATA:" + result.RawResult);

            Dictionary<string, object> jsonDict = (Dictionary<string, object>)Json.Deserialize(result.RawResult);
            List<System.Object> friends = (List<System.Object>)jsonDict["data"];
            // Cleared only after the reply parses, so a failed request leaves the previous friends
            // board in place.
            friendscorers.Clear();


            Dictionary<string, object> jsonDict2 = (Dictionary<string, object>)Json.Deserialize(this.friendsScoreJSON);
            List<System.Object> players = (List<System.Object>)jsonDict2["data"];

            // Rebuilt during the loop as comma-joined ids, e.g. friends 11, 22 and 33 give
            // "11,22,33".
            friendListString = string.Empty;

            foreach (System.Object friend in friends)
            {
                string fbId = ((Dictionary<string, System.Object>)friend)["id"].ToString();
                Debug.Log("Found ID:" + fbId);

                friendListString += string.IsNullOrEmpty(friendListString) ? fbId : ("," + fbId);

                string displayName = ((Dictionary<string, System.Object>)friend)["name"].ToString();

                // A friend with no score entry keeps these "0" values. Rank stays "0" for every
                // friend, since no score entry sets it.
                string subscore1 = "0";
                string subscore2 = "0";
                string subscore3 = "0";
                string rank = "0";
                string score = "0";
                foreach (System.Object player in players)
                {
                    Debug.Log("f score" + ((Dictionary<string, System.Object>)player)["fbid"].ToString());
                    // The scan has no break, so if an fbid appears twice the last match wins; the
                    // cost is friends times score entries.
                    if(((Dictionary<string, System.Object>)player)["fbid"].ToString()==fbId){
                        subscore1 = ((Dictionary<string, System.Object>)player)["subscore1"].ToString();
                        subscore2 = ((Dictionary<string, System.Object>)player)["subscore2"].ToString();
                        subscore3 = ((Dictionary<string, System.Object>)player)["subscore3"].ToString();
                        score = ((Dictionary<string, System.Object>)player)["score"].ToString();
                    }
                }

                Debug.Log("Nombre:" + displayName);

                ScoreItem SI = new ScoreItem();
                SI.spritepf = new Sprite();
                SI.fbId = fbId;
                SI.displayName = displayName;
                SI.cupsGold = subscore1;
                SI.cupsSilver = subscore2;
                SI.cupsBronze = subscore3;
                SI.rank = rank;
                SI.score = score;

                friendscorers.Add(SI);
            }

            if (friendscorers.Count > 0){
                // here hook to Slot

                Debug.Log("to load pictures");

                leaderboardUI.SetData(friendscorers);

                LoadFacebookProfilePICS(friendscorers);
            }
        }, default(Dictionary<string, string>));
    }
    /// <summary>
    /// Only refreshes friendListString from Graph and sends it with SaveFriends; no board is built.
    /// SaveProfile starts this.
    /// </summary>
    public void GetFriendsList()
    {
        string query = "/me/friends";
        FB.API(query, HttpMethod.GET, delegate (IGraphResult result) {

            if (result.Error != null)
            {
                Debug.Log("FB.API result = null");
                return;
            }

            Dictionary<string, object> jsonDict = (Dictionary<string, object>)Json.Deserialize(result.RawResult);
            List<System.Object> friends = (List<System.Object>)jsonDict["data"];

            friendListString = string.Empty;


            foreach (System.Object friend in friends)
            {
                //joint the friends fbids
                string fbId = ((Dictionary<string, System.Object>)friend)["id"].ToString();
                friendListString += string.IsNullOrEmpty(friendListString) ? fbId : ("," + fbId);
            }


            // An empty friends list sends nothing; SaveFriends repeats the same check.
            if (!string.IsNullOrEmpty(friendListString))
                this.SaveFriends();
           

        }, default(Dictionary<string, string>));
    }

    /// <summary>
    /// Returns an empty string when the key is missing. A present value that is not a string, such
    /// as a number MiniJSON parsed as long or double, makes the cast throw InvalidCastException.
    /// </summary>
    private string getDataValueForKey(Dictionary<string, object> dict, string key)
    {
        object temp = null;
        if (dict.TryGetValue(key, out temp))
        {
            return (string)temp;
        }
        return string.Empty;
    }

    /// <summary>
    /// Logs the locale field of a Graph user reply; an error reply only logs and returns.
    /// </summary>
    private void UserCallBack(IGraphResult result) {
        if (result.Error != null)
        {
            Debug.Log("FB.API result = null");
            return;
        }


        Debug.Log(result.RawResult);
        IDictionary users = Json.Deserialize(result.RawResult) as IDictionary;
        Debug.Log("PAIS: [" + users["locale"].ToString() + "]");
        return;

    }

    /// <summary>
    /// Success is decided by FB.IsLoggedIn rather than by the result, so a cancelled or failed
    /// attempt only logs, and the button can try again.
    /// </summary>
    private void AuthCallback(ILoginResult result)
    {
        if (FB.IsLoggedIn)
        {
            // AccessToken class will have session details
            var aToken = Facebook.Unity.AccessToken.CurrentAccessToken;
            Debug.Log("FB UserId:"+ aToken.UserId);

            // Range(100,1000) returns 100 to 999, and "0000" pads to four digits, e.g. 345 becomes
            // "0345".
            this.displayName += UnityEngine.Random.Range(100,1000).ToString("0000");
            this.userName = aToken.UserId;
            this.userToken = aToken.UserId;


            // Must be set before GetMyFBProfile, because LoadProfile in its callback sends myfbid.
            FacebookManager.myfbid = this.userToken;

            this.GetMyFBProfile();


        }
        else
        {
            Debug.Log("User cancelled login");
        }

    }

    private void FBShare()
    {
    }
    /// <summary>
    /// Cancellation and error share one branch; otherwise the post id is logged when present.
    /// </summary>
    private void ShareCallback(IShareResult result)
    {
        if (result.Cancelled || !String.IsNullOrEmpty(result.Error))
        {
            Debug.Log("ShareLink Error: " + result.Error);
        }
        else if (!String.IsNullOrEmpty(result.PostId))
        {
            // Print post identifier of the shared content
            Debug.Log(result.PostId);
        }
        else
        {
            // Share succeeded without postID
            Debug.Log("ShareLink success!");
        }
    }
    //WEB API
    IEnumerator Post(string url, string bodyJsonString)
    {
        // Sends the string as a raw UTF-8 JSON body; only the status code is logged. Runs only
        // when started as a coroutine.
        var request = new UnityWebRequest(url, "POST");
        byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(bodyJsonString);
        request.uploadHandler = new UploadHandlerRaw(bodyRaw);
        request.downloadHandler = new DownloadHandlerBuffer();
        request.SetRequestHeader("Content-Type", "application/json");

        yield return request.SendWebRequest();
        Debug.Log("Status Code: " + request.responseCode);
    }

    /// <summary>
    /// Fetches a page as a coroutine; network and HTTP errors are only logged.
    /// </summary>
    IEnumerator GetText()
    {
        UnityWebRequest www = UnityWebRequest.Get("http://www.my-server.com");
        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
        }
        else
        {
            // Show results as text
            Debug.Log(www.downloadHandler.text);

            // Or retrieve results as binary data
            byte[] results = www.downloadHandler.data;
        }
    }
	//// API CALLS

    public void LoadProfile()
    {
        Debug.Log("GAME API");
        // Every server call below follows this shape: fill NetworkClient fields, then name the
        // action in PostAction.
        NetworkClient nc = this.gameObject.GetComponent<NetworkClient>();
        nc.fbid = FacebookManager.myfbid;
        nc.displayname = this.displayName;
        // Sent from GetMyFBProfile just before GameScene loads.
        nc.PostAction("LOADPROFILE");
    }
    /// <summary>
    /// Posts SAVEPROFILE, then starts GetFriendsList, which posts SAVEFRIENDS once its Graph reply
    /// arrives.
    /// </summary>
    public void SaveProfile()
    {
        Debug.Log("GAME API");
        NetworkClient nc = this.gameObject.GetComponent<NetworkClient>();
        nc.fbid = FacebookManager.myfbid;
        nc.displayname = this.displayName;
        nc.PostAction("SAVEPROFILE");

        this.GetFriendsList();
    }
    public void PostScore()
    {
        Debug.Log( "GAME API");
        NetworkClient nc = this.gameObject.GetComponent<NetworkClient>();
        nc.fbid = FacebookManager.myfbid;
        nc.displayname = this.displayName;
        // Cup totals are read from PlayerScore's statics and sent as strings.
        nc.subscore1 = PlayerScore.totalGoldCups.ToString();
        nc.subscore2 = PlayerScore.totalSilverCups.ToString();
        nc.subscore3 = PlayerScore.totalBronzeCups.ToString();
        // The invariant culture keeps a dot separator, matching the invariant parse in
        // GetGlobalPlayingThisGame. On a comma-decimal device, 12.5 is still sent as "12.5".
        nc.besttime = PlayerScore.GetUserBestTime().ToString(CultureInfo.InvariantCulture);

        nc.PostAction("POSTSCORE");
    }
    public void SaveFriends()
    {
        // Guards direct callers too; an empty list never reaches the server.
        if (!string.IsNullOrEmpty(this.friendListString))
        {
            Debug.Log("GAME API (FRIENDLIST):"+this.friendListString);
            NetworkClient nc = this.gameObject.GetComponent<NetworkClient>();
            nc.fbid = FacebookManager.myfbid;
            nc.displayname = this.displayName;
            nc.friendlist = this.friendListString;
            nc.PostAction("SAVEFRIENDS");
        }
    }
	/// <summary>
	/// GetScore, GetFriendsScore and GetGlobalScore send the same two fields under OWNSCORE,
	/// FRIENDSCORE and GLOBALSCORE.
	/// </summary>
	public void GetScore()
    {
        Debug.Log("GAME API");
        NetworkClient nc = this.gameObject.GetComponent<NetworkClient>();
        nc.fbid = FacebookManager.myfbid;
        nc.displayname = this.displayName;
        nc.PostAction("OWNSCORE");
    }
    public void GetFriendsScore()
    {
        Debug.Log("GAME API");
        NetworkClient nc = this.gameObject.GetComponent<NetworkClient>();
        nc.fbid = FacebookManager.myfbid;
        nc.displayname = this.displayName;
        nc.PostAction("FRIENDSCORE");
    }
    public void GetGlobalScore()
    {
        Debug.Log("GAME API");
        NetworkClient nc = this.gameObject.GetComponent<NetworkClient>();
        nc.fbid = FacebookManager.myfbid;
        nc.displayname = this.displayName;
        nc.PostAction("GLOBALSCORE");
    }

}
