using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using LitJson;

/// <summary>
/// Posts batches of actions to the backbone and hands its reply text to the callback on a later
/// frame. Requests are encrypted when App.param.ActionRequestEncrypted is set and the player is not
/// an admin; callers decrypt the replies themselves.
/// </summary>
public class BackboneService : MonoBehaviour
{
	/// <summary>
	/// Time of the last request sent for a player activity; the idle call waits for quiet after it.
	/// </summary>
	public static DateTime lastBackboneSession = DateTime.MinValue;

	void Awake ()
	{
		if (SESSION.backboneService == null) {
			SESSION.backboneService = this;
		}
	}

	/// <summary>
	/// Sends one action; it doesn't count as player activity.
	/// </summary>
	public void Send (PostPackData data, Action<string> callback)
	{
		SendBatch (new List<PostPackData> () { data }, callback, false);
	}

	/// <summary>
	/// Sends the actions in one request:
	/// {"uid":..,"tid":..,"sid":..,"batch":[{"actionId":..,"data":"<json text>"}, ..]}.
	/// </summary>
	public void SendBatch (List<PostPackData> batch, Action<string> callback, bool isActivity)
	{
		if (isActivity) {
			lastBackboneSession = DateTime.Now;
		}

		List<Dictionary<string, string>> actions = new List<Dictionary<string, string>> ();
		foreach (PostPackData p in batch) {
			actions.Add (new Dictionary<string, string> () { { "actionId", p.actionId }, { "data", p.data } });
		}
		Dictionary<string, object> request = new Dictionary<string, object> ();
		request.Add ("uid", SESSION.uid);
		request.Add ("tid", SESSION.sm.GetTempId ());
		request.Add ("sid", SESSION.sessionId);
		request.Add ("batch", actions);

		string body = JsonMapper.ToJson (request);
		if (App.param.ActionRequestEncrypted && !SESSION.isAdmin) {
			body = EncryptResponse (body);
		}
		StartCoroutine (post (body, callback));
	}

	private IEnumerator post (string body, Action<string> callback)
	{
		Dictionary<string, string> headers = new Dictionary<string, string> () { { "Content-Type", "text/plain; charset=utf-8" } };
		WWW www = new WWW (App.param.backboneURL, Encoding.UTF8.GetBytes (body), headers);
		yield return www;
		if (www.error != null) {
			App.logError ("Backbone request failed: " + www.error);
			callback (string.Empty);
		} else {
			callback (www.text);
		}
	}

	/// <summary>
	/// Throws on text that isn't encrypted, e.g. plain JSON.
	/// </summary>
	public string DecryptResponse (string text)
	{
		return GameUtils.DecompressString (Uri.UnescapeDataString (text));
	}

	public string EncryptResponse (string text)
	{
		return Uri.EscapeDataString (GameUtils.CompressString (text));
	}
}
