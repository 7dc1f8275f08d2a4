// Stand-in for the toolkit's Facebook helpers: profile picture urls through the configured graph address.
using System.Collections.Generic;

namespace DordadexToolkit
{
	public static class FBUtil
	{
		public static string GetPictureURL(string uid, int width, int height, string type)
		{
			return App.param.fbgraphapi + uid + "/picture?width=" + width + "&height=" + height;
		}

		/// <summary>
		/// The url of a Graph "picture" object: {"data":{"url":...}}.
		/// </summary>
		public static string DeserializePictureURLObject(object picture)
		{
			var data = (Dictionary<string, object>)((Dictionary<string, object>)picture)["data"];
			return (string)data["url"];
		}
	}
}
