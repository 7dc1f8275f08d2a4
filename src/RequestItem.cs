/*
 * Holds one request row: request id, type, user id, name and a checked flag.
 */
using UnityEngine;

public class RequestItem
{
	public string reqid;
	public string type;
	public string uid;
	public string name;
	public bool isChecked;
	
	public RequestItem ()
	{
	}
}
