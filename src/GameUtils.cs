/*
 * Standalone helpers for the game: random numbers and picks, text formatting for clocks, counters
 * and very large or small numbers, and word wrapping measured on a TextMesh. They also cover
 * gzip-plus-Base64 string packing with a length prefix, URL parameter parsing, hex colour
 * conversion, and small scene and JSON queries. Only wrapLine touches outside state, and it puts
 * the TextMesh text back before returning.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using LitJson;

public static class GameUtils
{
    public static int RandomIntInRange(int min, int max)
    {
        // The int overload of Random.Range runs here, so max is exclusive: (1, 6) yields 1 to 5,
        // and the rounding never changes the value.
        return Mathf.RoundToInt(UnityEngine.Random.Range(min, max));
    }

    public static float RandomFloatInRange(float min, float max)
    {

        // The float overload includes both ends, unlike the int one above.
        return UnityEngine.Random.Range(min, max);
    }

    public static string getClockString(double secs)
    {
        // Fractions are cut off, and minutes are not wrapped into hours: 3725.9 gives 62 minutes
        // and 5 seconds, shown as "62:05".
        int secInt = (int)secs;
        int mins = secInt / 60;
        int seconds = secInt - (mins * 60);
        string secondsStr = seconds < 10 ? "0" + seconds.ToString() : seconds.ToString();
        return mins + ":" + secondsStr;
    }

    public static GameObject GetChildWithTag(GameObject parent, string tag, bool includeInactive = false)
    {
        // GetComponentsInChildren includes the parent's own Transform, so the parent itself can
        // match. The first match in the returned order wins, and null means no match.
        Transform[] transforms = parent.GetComponentsInChildren<Transform>(includeInactive);

        foreach (Transform t in transforms)
        {
            if (t.tag == tag)
            {
                return t.gameObject;
            }
        }

        return null;
    }

    //SHORTEN NUMBERS USING SUFFIX
    public static string getFloatStringShort(float val)
    {
        string outStr = string.Empty;
        // The thresholds are strict and one decimal is kept: 1234 gives Round(12.34)=12, divided
        // by 10 gives "1.2K". Exactly 1000 stays "1000".
        if (val > 1000000)
            outStr = Mathf.Round(val / 100000) / 10 + "M";
        else if (val > 1000)
            outStr = Mathf.Round(val / 100) / 10 + "K";
        else
            outStr = val.ToString();

        return outStr;
    }


    public static void Shuffle<T>(this IList<T> list)
    {
        int n = list.Count;
        var rnd = new System.Random();

        // Fisher–Yates from the end: each pass swaps a random slot among the first n with the last
        // unsettled slot, which then stays fixed.
        while (n > 1)
        {
            int k = (rnd.Next(0, n) % n);
            n--;
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }

    public static string wrapLine(TextMesh textMesh, string s, float w)
    {
        if (w == 0
                || s.Length <= 0)
            return s;

        // Each character's width is measured by rendering it alone on the TextMesh and reading its
        // renderer bounds. cs caches each character, so it is measured only once.
        var ca = s.ToCharArray();
        var cs = new Dictionary<char, float>();
        float ccw = 0f;//current char width
        float wrd = 0f;//current word acc
        float cw = 0f;//current width
        var word = string.Empty;
        var sIn = string.Empty;

        var _sBefore = textMesh.text;
        char c;
        for (int i = 0; i < ca.Length; i++)
        {
            c = ca[i];
            if (cs.ContainsKey(c))
            {
                ccw = cs[c];
            }
            else
            {
                textMesh.text = string.Empty + c;
                ccw = textMesh.GetComponent<Renderer>().bounds.size.x;
                cs.Add(c, ccw);
            }
            // A word is flushed at each space or at the last character. Every word after the first
            // carries its leading space, and that space's width counts toward the line.
            if (c == ' '
                    || i == ca.Length - 1)
            {
                if (c != ' ')
                {
                    word += c.ToString();
                    wrd += ccw;
                }
                // Trace with width 1 per character, w 10, "aaaa bbbb cccc": 4 fits, then 4+5=9
                // fits, then 9+5=14 does not, giving "aaaa bbbb\ncccc".
                if (cw + wrd < w)
                {
                    cw += wrd;
                    sIn += word;
                }
                else
                {
                    // The new line starts with this word's width, and the word's leading space
                    // becomes the line break. The first word has no leading space, so it never
                    // breaks.
                    cw = wrd;
                    sIn += word.Replace(" ", "\n");
                }
                word = string.Empty;
                wrd = 0f;
            }

            word += c.ToString();
            wrd += ccw;
        }

        // Puts back the text that the measurements overwrote.
        textMesh.text = _sBefore;
        return sIn;
    }

    /// <summary>
    /// The output is Base64 of a 4-byte prefix holding the UTF-8 byte count, in machine byte order
    /// from BitConverter, followed by the gzip stream. DecompressString reads this same layout.
    /// </summary>
    public static string CompressString(string text)
    {
        byte[] buffer = Encoding.UTF8.GetBytes(text);
        var memoryStream = new MemoryStream();
        // leaveOpen is true so that the MemoryStream can still be read after disposing the gzip
        // stream, which writes its final block on dispose.
        using (var gZipStream = new GZipStream(memoryStream, CompressionMode.Compress, true))
        {
            gZipStream.Write(buffer, 0, buffer.Length);
        }

        memoryStream.Position = 0;

        var compressedData = new byte[memoryStream.Length];
        memoryStream.Read(compressedData, 0, compressedData.Length);

        var gZipBuffer = new byte[compressedData.Length + 4];
        Buffer.BlockCopy(compressedData, 0, gZipBuffer, 4, compressedData.Length);
        Buffer.BlockCopy(BitConverter.GetBytes(buffer.Length), 0, gZipBuffer, 0, 4);
        return Convert.ToBase64String(gZipBuffer);
    }

    public static string DecompressString(string compressedText)
    {
        byte[] gZipBuffer = Convert.FromBase64String(compressedText);
        using (var memoryStream = new MemoryStream())
        {
            // The prefix sizes the output buffer, so the whole text is decoded in one piece.
            int dataLength = BitConverter.ToInt32(gZipBuffer, 0);
            memoryStream.Write(gZipBuffer, 4, gZipBuffer.Length - 4);

            var buffer = new byte[dataLength];

            memoryStream.Position = 0;
            using (var gZipStream = new GZipStream(memoryStream, CompressionMode.Decompress))
            {
                // A Read may return less than asked for, so it is repeated until the buffer is full.
                int read = 0;
                while (read < buffer.Length)
                {
                    int n = gZipStream.Read(buffer, read, buffer.Length - read);
                    if (n == 0) break;
                    read += n;
                }
            }

            return Encoding.UTF8.GetString(buffer, 0, buffer.Length);
        }
    }
    
    public static string Base64Encode(string plainText) {
        var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
        return System.Convert.ToBase64String(plainTextBytes);
    }

    public static string Base64Decode(string base64EncodedData) {
        var base64EncodedBytes = System.Convert.FromBase64String(base64EncodedData);
        return System.Text.Encoding.UTF8.GetString(base64EncodedBytes, 0, base64EncodedBytes.Length);
    }

    public static Dictionary<string, string> parseURLParams(string pstr) {
        string[] pArr;
        
        Dictionary<string, string> pDict = new Dictionary<string, string>();
        // Values are kept as raw text without percent-decoding, and a leading "?" would stay part
        // of the first key.
        string[] ps = pstr.Split('&');
        foreach(string p in ps) {
            
            pArr = p.Split('=');
            if (pArr.Length > 1) {
                // A repeated key keeps its last value. A flag with no "=" maps to itself, and any
                // text after a second "=" is dropped.
                pDict[pArr[0]] = pArr[1];
            }
            else {
                pDict[pArr[0]] = pArr[0];
            }

        }
        return pDict;
    }

    public static IEnumerable<TKey> RandomValues<TKey, TValue>(IDictionary<TKey, TValue> dict)
    {
        var rand = new System.Random();
        // The key list is copied once, when enumeration starts. The sequence never ends, so
        // callers must bound it, for example with Take. Keys can repeat, and an empty dictionary
        // throws on the first item.
        var values = Enumerable.ToList(dict.Keys);
        int size = dict.Count;
        while (true)
        {
            yield return values[rand.Next(size)];
        }
    }

	public static bool IsMobileScreen()
	{
		if(Application.isMobilePlatform)
		{
			return true;
		}

		return false;
	}

    public static float ScreenSize() {
        // Screen.dpi is 0 when the platform cannot report it, and 0 is returned in that case.
        if (Screen.dpi != 0) {
            float width_In = Screen.width / Screen.dpi;
            float height_In = Screen.height / Screen.dpi;
            double diagonal_In = Mathf.Sqrt(Mathf.Pow(width_In, 2) + Mathf.Pow(height_In, 2));
            // This is the diagonal in inches, rounded to the nearest half. For example, 1920×1080
            // at 96 dpi gives 20 by 11.25 inches, diagonal 22.95, doubled 45.9, rounded to 46, so
            // the result is 23.
            return Mathf.Round((float) diagonal_In * 2) / 2;
        }
        else {
            return 0;
        }
    }

    public static T_KEY RandomKeyInDictionary<T_KEY, T_VALUE>(Dictionary<T_KEY,T_VALUE> dic)
    {
        // Max is exclusive, so the index stays below Count. ElementAt walks the entries one by
        // one, and an empty dictionary throws.
        return dic.ElementAt(UnityEngine.Random.Range(0, dic.Count)).Key;
    }

    // destroy all children under a game object with Destroy method!
    public static void DestroyChildren(Transform transform)
    {
        // Destroy only takes effect at the end of the frame, so the children stay attached until
        // DetachChildren runs.
        for (int i = transform.childCount - 1; i >= 0; --i)
        {
            UnityEngine.Object.Destroy(transform.GetChild(i).gameObject);
        }
        // to ensure children are really removed from the parent!
        transform.DetachChildren();
    }

    public static string TimeSpanToCounterDown(TimeSpan tm) {
        // Days are dropped: 26 hours shows as "02:00:00".
        return string.Format("{0:D2}:{1:D2}:{2:D2}", tm.Hours, tm.Minutes, tm.Seconds);
    }

    public static float calcAngle(Vector2 fromVector2, Vector2 toVector2) {
        // Vector2.Angle is unsigned, from 0 to 180. The z of the cross product gives the turn
        // direction, and counterclockwise turns become 360 minus the angle. The result is the
        // clockwise sweep from the first vector to the second: (1,0) to (0,1) gives 270, and (1,0)
        // to (0,-1) gives 90.
        float angle = Vector2.Angle(fromVector2, toVector2);
        Vector3 cross = Vector3.Cross(fromVector2, toVector2);
        
        if (cross.z > 0)
        {
            angle = 360f - angle;
        }
        return angle;
    }

    /// <summary>
    /// extention method: checks whether the jsonData array contains the key
    /// <usage> 
    /// JsonData ss = backboneJson["gameServices"];
    /// ss.JsonDataContainsKey("NewGameService")
    /// </usage>
    /// </summary>
    /// <param name="data">jsonData</param>
    /// <param name="key">key to look for in the array</param>
    /// <returns></returns>
    public static bool JsonDataContainsKey(JsonData data, string key)
    {
        bool isContain = false;
        if (data == null)
        {
            return isContain;
        }
        // Arrays and scalars are not objects and return false. Only top-level keys are checked.
        if (!data.IsObject)
        {
            return isContain;
        }
        IDictionary iD = (IDictionary)data;
        if (iD == null)
        {
            return isContain;
        }
        if (iD.Contains(key))
        {
            isContain = true;
        }
        return isContain;
    }

    public static string ToCoolNumber(this double d) {

        // The case is the floor of log10 of the magnitude, so each suffix covers three decades and
        // the sign is kept. For example, 1234567 gives 6, then 1.234567, then "1.2M". Likewise
        // 0.0042 gives -3, then 4.2, then "4.2m". "n1" formats with one decimal in the current
        // culture.
        double logA = Math.Log10(Math.Abs(d));

        if (Math.Abs(d) >= 1)
        {
            switch ((int)Math.Floor(logA))
            {
                case 0:
                case 1:
                case 2:
                    // Below 1000, the value is printed without rounding.
                    return d.ToString();
                case 3:
                case 4:
                case 5:
                    double k = d / 1000;
                    return k.ToString("n1") + "k";
                case 6:
                case 7:
                case 8:
                    double m = d / 1000000;
                    return m.ToString("n1") + "M";
                case 9:
                case 10:
                case 11:
                    double g = d / 1000000000;
                    return g.ToString("n1") + "G";
                case 12:
                case 13:
                case 14:
                    double t = d / 1000000000000;
                    return t.ToString("n1") + "T";
                case 15:
                case 16:
                case 17:
                    double p = d / 1000000000000000;
                    return p.ToString("n1") + "P";
                case 18:
                case 19:
                case 20:
                    double e = d / 1000000000000000000;
                    return e.ToString("n1") + "E";
                case 21:
                case 22:
                case 23:
                    double z = d / 1000000000000000000000d;
                    return z.ToString("n1") + "Z";
                // Every magnitude from 10^24 upward uses Y.
                default:
                    double y = d / 1000000000000000000000000d;
                    return y.ToString("n1") + "Y";
            }
        }
        else if (Math.Abs(d) > 0)
        {
            switch ((int)Math.Floor(logA))
            {
                case -3:
                case -2:
                case -1:
                    double cm = d * 1000;
                    return cm.ToString("n1") + "m";
                case -6:
                case -5:
                case -4:
                    double dm = d * 1000000;
                    return dm.ToString("n1") + "μ";
                case -9:
                case -8:
                case -7:
                    double mm = d * 1000000000;
                    return mm.ToString("n1") + "n";
                case -12:
                case -11:
                case -10:
                    double mg = d * 1000000000000;
                    return mg.ToString("n1") + "p";
                case -15:
                case -14:
                case -13:
                    double ug = d * 1000000000000000;
                    return ug.ToString("n1") + "f";
                case -18:
                case -17:
                case -16:
                    double ng = d * 1000000000000000000;
                    return ng.ToString("n1") + "a";
                case -21:
                case -20:
                case -19:
                    double pg = d * 1000000000000000000000d;
                    return pg.ToString("n1") + "z";
                default:
                    double fg = d * 1000000000000000000000000d;
                    return fg.ToString("n1") + "y";
            }
        }

        // Zero falls through both branches and prints as "0".
        return "0";
    }

    public static string ColorToHex(Color32 color32)
    {
        // Produces eight uppercase hex digits, RRGGBBAA, which HexToColor reads back.
        string hex = color32.r.ToString("X2") + color32.g.ToString("X2") + color32.b.ToString("X2") + color32.a.ToString("X2");
        return hex;
    }
	
	public static Color HexToColor(string hex)
    {
		// A leading "#" is not accepted. Six digits mean full opacity, any length other than 6 or
		// 8 gives white, and non-hex digits make byte.Parse throw.
		if (hex.Length == 6 || hex.Length == 8){
			byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
			byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
			byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
			byte a;
			if (hex.Length == 6)
				a = 255;
			else
				a = byte.Parse(hex.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);
			return new Color32(r, g, b, a);
		}
		return Color.white;
	}

}
