using System;
using UnityEngine;
using MiniJSON;
using DG.Tweening;

/// <summary>
/// Special deal meta.
/// </summary>
public class DealMeta
{
	public string bundleId;
	public DateTime expires;
	public int discount;

	/// <summary>
	/// Fields keep their defaults until the caller assigns them.
	/// </summary>
	public DealMeta ()
	{
	}
}
