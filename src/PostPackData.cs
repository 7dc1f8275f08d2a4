/*
 * Pairs an action id with a string payload; both are plain public strings.
 */
using UnityEngine;

public class PostPackData
{
	public string actionId; // remoteId
	public string data; //jsondata
	
	public PostPackData ()
	{
	}
}
