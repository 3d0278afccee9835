// Stand-in for the Facebook SDK for Unity, the sign-in service and its Graph API. It signs in the
// account that the example gives it, and answers "/me", "/me/friends" and pictures from that account.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Web;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void HideUnityDelegate(bool isUnityShown);

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod
	{
		GET,
		POST,
		DELETE
	}

	public interface IResult
	{
		string Error { get; }
		string RawResult { get; }
		bool Cancelled { get; }
	}

	public interface ILoginResult : IResult
	{
	}

	public interface IGraphResult : IResult
	{
		Texture2D Texture { get; }
	}

	public interface IShareResult : IResult
	{
		string PostId { get; }
	}

	class Result : ILoginResult, IGraphResult
	{
		public string Error { get; set; }
		public string RawResult { get; set; }
		public bool Cancelled { get; set; }
		public Texture2D Texture { get; set; }
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }
		public string UserId { get; internal set; }
	}

	// The stand-in's own extra: a Facebook user with friends, given by the example and the tests.
	public class Account
	{
		public string id;
		public string name;
		public List<Account> friends = new List<Account>();
	}

	public static class FB
	{
		// The account that a login signs in; with none, the login is cancelled.
		public static Account account;

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get; private set; }

		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
		{
			IsInitialized = true;
			onInitComplete();
		}

		public static void ActivateApp()
		{
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			IsLoggedIn = account != null;
			AccessToken.CurrentAccessToken = IsLoggedIn ? new AccessToken { UserId = account.id } : null;
			callback(new Result { Cancelled = !IsLoggedIn, RawResult = IsLoggedIn ? JsonSerializer.Serialize(new { user_id = account.id }) : null });
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, IDictionary<string, string> formData)
		{
			var result = new Result();
			string path = query.Split('?')[0];
			if (!IsLoggedIn)
			{
				result.Error = "Not logged in";
			}
			else if (path == "/me")
			{
				result.RawResult = JsonSerializer.Serialize(new { account.id, account.name });
			}
			else if (path == "/me/friends")
			{
				result.RawResult = JsonSerializer.Serialize(new { data = account.friends.Select(f => new { f.id, f.name }) });
			}
			else if (path.EndsWith("/picture"))
			{
				var size = HttpUtility.ParseQueryString(query.Substring(path.Length));
				result.Texture = new Texture2D(int.Parse(size["width"]), int.Parse(size["height"]));
				result.RawResult = string.Empty;
			}
			else
			{
				result.Error = "Unsupported request: " + query;
			}
			callback(result);
		}
	}
}
