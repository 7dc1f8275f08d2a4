using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asset bundles served from Resources: a bundle is a Resources folder, and loading it only marks
/// it loaded.
/// </summary>
public class AssetManager : MonoBehaviour
{
	public static AssetManager instance = null;

	public bool isReady = false;

	private List<string> loadedBundles = new List<string> ();

	void Awake ()
	{
		instance = this;
		isReady = true;
	}

	public void LoadBundle (string name)
	{
		if (!loadedBundles.Contains (name)) {
			loadedBundles.Add (name);
		}
	}

	public bool IsBundleLoaded (string name)
	{
		return loadedBundles.Contains (name);
	}

	public Object GetAssetFromBundle (string bundle, string asset)
	{
		return Resources.Load (bundle + "/" + asset);
	}
}
