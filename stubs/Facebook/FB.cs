// Stand-in for the Facebook SDK: sign-in and the social graph, answered from a JSON graph file
// (FB.LoadGraph); every callback arrives on a later frame, and payments are not available.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using MiniJSON;
using UnityEngine;

namespace Facebook.Unity
{
	public static class FB
	{
		static readonly JsonSerializerOptions json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
		static readonly string[] edges = { "permissions", "friends", "invitable_friends", "apprequests", "ids_for_business" };
		static JsonObject graph = new JsonObject();
		static int lastId;

		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn
		{
			get { return AccessToken.CurrentAccessToken != null; }
		}

		public static string AppId
		{
			get { return (string)graph["appId"]; }
		}

		/// <summary>
		/// The url GetAppLink answers: the file's "appLink" until the host sets another.
		/// </summary>
		public static string AppLinkUrl { get; set; }

		/// <summary>
		/// What the last ShareLink posted.
		/// </summary>
		public static string LastShareLink { get; private set; }
		public static string LastShareTitle { get; private set; }
		public static string LastShareDescription { get; private set; }
		public static string LastSharePicture { get; private set; }

		/// <summary>
		/// Loads the graph file and resets all state; with null, the graph holds a logged-out user
		/// and nothing else.
		/// </summary>
		public static void LoadGraph(string path)
		{
			graph = path == null ? new JsonObject() : JsonNode.Parse(File.ReadAllText(path)).AsObject();
			IsInitialized = false;
			AccessToken.CurrentAccessToken = null;
			AppLinkUrl = (string)graph["appLink"] ?? string.Empty;
			LastShareLink = LastShareTitle = LastShareDescription = LastSharePicture = null;
		}

		public static void Init(InitDelegate onInitComplete)
		{
			Debug.Log("[FB] Init");
			EngineLoop.NextFrame(() =>
			{
				IsInitialized = true;
				if ((bool?)graph["loggedIn"] == true)
				{
					SignIn();
				}
				onInitComplete();
			});
		}

		public static void ActivateApp()
		{
			Debug.Log("[FB] ActivateApp");
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			LogIn(permissions, callback);
		}

		public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			LogIn(permissions, callback);
		}

		/// <summary>
		/// Logs in as the file's user with the permissions the file grants; without a user the
		/// login is cancelled.
		/// </summary>
		static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			Debug.Log("[FB] LogIn asking " + string.Join(",", permissions));
			EngineLoop.NextFrame(() =>
			{
				if (graph["user"] != null)
				{
					SignIn();
				}
				var token = AccessToken.CurrentAccessToken;
				var raw = token == null ? "{\"cancelled\":true}" : Serialize(new { user_id = token.UserId, access_token = token.TokenString });
				callback(new FBResult(raw) { AccessToken = token, Cancelled = token == null });
			});
		}

		static void SignIn()
		{
			var uid = (string)graph["user"]["id"];
			var granted = (graph["permissions"] ?? new JsonArray()).AsArray().Where(p => (string)p["status"] == "granted");
			AccessToken.CurrentAccessToken = new AccessToken
			{
				UserId = uid,
				TokenString = "token-" + uid,
				Permissions = granted.Select(p => (string)p["permission"]).ToList()
			};
			Debug.Log("[FB] logged in as " + uid);
		}

		/// <summary>
		/// Answers by path, the query string ignored: "/{id}" the user or a friend (DELETE removes
		/// that app request), "/{uid}/{edge}" {"data":[...]} from the file; anything else an error.
		/// </summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			Debug.Log("[FB] API " + method + " " + query);
			var path = query.Split('?')[0].Trim('/').Split('/');
			var uid = (string)graph["user"]?["id"];
			JsonNode reply = null;
			if (path.Length == 1 && method == HttpMethod.GET)
			{
				reply = path[0] == uid ? graph["user"] : Find(graph["friends"], path[0]);
			}
			else if (path.Length == 1 && method == HttpMethod.DELETE)
			{
				var request = Find(graph["apprequests"], path[0]);
				if (request != null)
				{
					graph["apprequests"].AsArray().Remove(request);
					reply = new JsonObject { ["success"] = true };
				}
			}
			else if (path.Length == 2 && method == HttpMethod.GET && path[0] == uid && edges.Contains(path[1]))
			{
				reply = new JsonObject { ["data"] = graph[path[1]]?.DeepClone() ?? new JsonArray() };
			}
			var result = reply == null
				? new FBResult("{\"error\":{\"message\":\"Unknown path\"}}") { Error = "Unknown path: " + method + " " + query }
				: new FBResult(reply.ToJsonString(json));
			Answer(callback, result);
		}

		static JsonNode Find(JsonNode list, string id)
		{
			return list?.AsArray().FirstOrDefault(x => (string)x["id"] == id);
		}

		/// <summary>
		/// Sends a request to the given ids, or to the file's friends when none are given.
		/// </summary>
		public static void AppRequest(string message, OGActionType? actionType = null, string objectId = null, IEnumerable<string> to = null, IEnumerable<object> filters = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			var ids = to != null ? to.ToList() : (graph["friends"] ?? new JsonArray()).AsArray().Select(f => (string)f["id"]).ToList();
			var id = (++lastId + 7000).ToString();
			Debug.Log("[FB] AppRequest to " + string.Join(",", ids));
			Answer(callback, new FBResult(Serialize(new { request = id, to = ids })) { RequestID = id, To = ids });
		}

		public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, FacebookDelegate<IShareResult> callback)
		{
			LastShareLink = contentURL.OriginalString;
			LastShareTitle = contentTitle;
			LastShareDescription = contentDescription;
			LastSharePicture = photoURL.OriginalString;
			var postId = (string)graph["user"]?["id"] + "_" + (++lastId + 7000);
			Debug.Log("[FB] ShareLink \"" + contentTitle + "\" " + LastShareLink + " picture " + LastSharePicture);
			Answer(callback, new FBResult(Serialize(new { postId = postId })) { PostId = postId });
		}

		public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback)
		{
			Debug.Log("[FB] GetAppLink " + AppLinkUrl);
			Answer(callback, new FBResult(Serialize(new { url = AppLinkUrl })) { Url = AppLinkUrl });
		}

		static string Serialize(object value)
		{
			return JsonSerializer.Serialize(value, json);
		}

		static void Answer<T>(FacebookDelegate<T> callback, FBResult result) where T : IResult
		{
			if (callback != null)
			{
				EngineLoop.NextFrame(() => callback((T)(object)result));
			}
		}

		public static class Mobile
		{
			public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null)
			{
				Debug.Log("[FB] AppInvite " + appLinkUrl.OriginalString);
				Answer(callback, new FBResult("{\"didComplete\":true}"));
			}

			public static void RefreshCurrentAccessToken()
			{
				Debug.Log("[FB] RefreshCurrentAccessToken");
			}
		}

		public static class Canvas
		{
			/// <summary>
			/// Payments are not available: the answer is always an error.
			/// </summary>
			public static void Pay(string product, string action, int quantity, int? quantityMin, int? quantityMax, string requestId, string pricepointId, string testCurrency, FacebookDelegate<IPayResult> callback)
			{
				Debug.Log("[FB] Canvas.Pay " + product + ": payments are not available");
				Answer(callback, new FBResult("{\"error_message\":\"Payments are not available\"}") { Error = "Payments are not available" });
			}
		}
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; set; }

		public string UserId { get; set; }
		public string TokenString { get; set; }
		public IEnumerable<string> Permissions { get; set; }
	}

	public interface IAppInviteResult : IResult
	{
	}

	/// <summary>
	/// The result of every call: the raw reply, its parsed object and the fields of that call.
	/// </summary>
	public class FBResult : ILoginResult, IShareResult, IPayResult, IAppRequestResult, IGraphResult, IAppLinkResult, IAppInviteResult
	{
		public FBResult(string raw)
		{
			RawResult = raw;
			ResultDictionary = Json.Deserialize(raw) as Dictionary<string, object>;
		}

		public string Error { get; set; }
		public IDictionary<string, object> ResultDictionary { get; set; }
		public string RawResult { get; set; }
		public bool Cancelled { get; set; }
		public AccessToken AccessToken { get; set; }
		public string PostId { get; set; }
		public long ErrorCode { get; set; }
		public string RequestID { get; set; }
		public IEnumerable<string> To { get; set; }
		public IList<object> ResultList { get; set; }
		public Texture2D Texture { get; set; }
		public string Url { get; set; }
		public string TargetUrl { get; set; }
		public string Ref { get; set; }
		public IDictionary<string, object> Extras { get; set; }
	}
}
