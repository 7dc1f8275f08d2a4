// The typed commands: what a player's clicks, the page's calls and the device would do.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
	public static class Commands
	{
		const BindingFlags all = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		public const string Help = "commands: wait S | show | press NAME[#N] METHOD [ARG...] | set NAME[#N] MEMBER[.MEMBER] VALUE|@NAME.MEMBER"
			+ " | get NAME[#N] MEMBER[.MEMBER] | offline | online | load SCENE | quit";

		/// <summary>
		/// Runs one command line; false once the game has quit.
		/// </summary>
		public static bool Run (string line)
		{
			var w = line.Split (new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0)
				return true;
			Console.WriteLine ("> " + string.Join (" ", w));
			try {
				switch (w [0]) {
				case "wait":
					EngineLoop.Run (float.Parse (w [1], CultureInfo.InvariantCulture));
					break;
				case "show":
					Show ();
					break;
				case "press":
					Press (w [1], w [2], w.Skip (3).ToArray ());
					break;
				case "set":
					Resolve (w [1], w [2], Join (w, 3));
					break;
				case "get":
					Console.WriteLine ("= " + Resolve (w [1], w [2], null));
					break;
				case "offline":
					Application.internetReachability = NetworkReachability.NotReachable;
					break;
				case "online":
					Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
					break;
				case "load":
					SceneManager.LoadScene (w [1]);
					EngineLoop.Step ();
					break;
				case "quit":
					Quit ();
					return false;
				default:
					if (!w [0].StartsWith ("#"))
						Console.WriteLine ("? " + Help);
					break;
				}
			} catch (Exception e) {
				string at = "";
				if (e is TargetInvocationException && e.InnerException != null) {
					e = e.InnerException;
					at = " " + (e.StackTrace ?? "").Split ('\n') [0].Trim ();
				}
				Console.WriteLine ("? " + (e is IndexOutOfRangeException && w.Length < 3 ? Help : e.GetType ().Name + ": " + e.Message + at));
			}
			return true;
		}

		/// <summary>
		/// OnApplicationQuit, then a second of frames so what it sends goes out.
		/// </summary>
		public static void Quit ()
		{
			EngineLoop.Quit ();
			EngineLoop.Run (1);
		}

		/// <summary>
		/// Prints every non-empty Text of the active objects as "Path/Name: text", the GUI labels,
		/// and the pictures that are set, grouped as "object=picture xN".
		/// </summary>
		static void Show ()
		{
			var pictures = new List<string> ();
			foreach (var go in EngineLoop.AllGameObjects ())
				if (go.transform.parent == null)
					Walk (go.transform, go.name, pictures);
			foreach (var label in GUI.Labels)
				Console.WriteLine ("GUI: " + label);
			if (pictures.Count > 0)
				Console.WriteLine ("pictures: " + string.Join (", ", pictures.GroupBy (p => p).Select (g => g.Count () > 1 ? g.Key + " x" + g.Count () : g.Key)));
		}

		static void Walk (Transform t, string path, List<string> pictures)
		{
			if (!t.gameObject.activeSelf)
				return;
			var text = t.GetComponent<Text> ();
			if (text != null && text.text != "")
				Console.WriteLine (path + ": " + text.text);
			var raw = t.GetComponent<RawImage> ();
			if (raw != null && raw.texture != null)
				pictures.Add (t.name + "=" + raw.texture.name);
			var image = t.GetComponent<Image> ();
			if (image != null && image.sprite != null)
				pictures.Add (t.name + "=" + image.sprite.name);
			foreach (Transform child in t)
				Walk (child, path + "/" + child.name, pictures);
		}

		/// <summary>
		/// Calls the method on the first component of the object that has it; the last string
		/// parameter takes the rest of the line. A coroutine is started; a returned value is printed.
		/// </summary>
		static void Press (string name, string method, string[] args)
		{
			object target;
			Type type;
			Find (name, c => Method (c.GetType (), method, args.Length) != null, out target, out type);
			if (target == null)
				throw new ArgumentException ("no object named " + name);
			MethodInfo m = Method (type, method, args.Length);
			if (m == null)
				throw new MissingMethodException (type.Name, method);
			var ps = m.GetParameters ();
			var values = new object[ps.Length];
			for (int i = 0; i < ps.Length; i++)
				values [i] = i >= args.Length ? ps [i].DefaultValue : Convert (i == ps.Length - 1 ? Join (args, i) : args [i], ps [i].ParameterType);
			object result = m.Invoke (m.IsStatic ? null : target, values);
			if (result is IEnumerator routine && target is MonoBehaviour mb)
				mb.StartCoroutine (routine);
			else if (m.ReturnType != typeof(void))
				Console.WriteLine ("= " + result);
		}

		static MethodInfo Method (Type type, string name, int argc)
		{
			for (Type t = type; t != null; t = t.BaseType)
				foreach (var m in t.GetMethods (all))
					if (m.Name == name && m.GetParameters ().Count (p => !p.IsOptional) <= argc && (argc <= m.GetParameters ().Length || m.GetParameters ().Last ().ParameterType == typeof(string)))
						return m;
			return null;
		}

		/// <summary>
		/// Follows the member path from the object's first component that has the first member,
		/// or from a public static member of the type of that name; sets the last member when a value is given, and
		/// returns its value.
		/// </summary>
		static object Resolve (string name, string path, string value)
		{
			var members = path.Split ('.');
			object target;
			Type type;
			Find (name, c => Member (c.GetType (), members [0]) != null, out target, out type);
			return Follow (target, type, members, 0, value);
		}

		static object Follow (object obj, Type type, string[] members, int i, string value)
		{
			MemberInfo m = Member (type, members [i], obj == null ? BindingFlags.Static | BindingFlags.Public : all);
			if (m == null)
				throw new MissingMemberException (type.Name, members [i]);
			var field = m as FieldInfo;
			var prop = m as PropertyInfo;
			Type mtype = field != null ? field.FieldType : prop.PropertyType;
			object current = field != null ? field.GetValue (obj) : prop.GetValue (obj);
			if (i == members.Length - 1) {
				if (value == null)
					return current;
				current = value.StartsWith ("@") ? Reference (value.Substring (1), mtype) : Convert (value, mtype);
			} else {
				object inner = Follow (current, current.GetType (), members, i + 1, value);
				if (value == null || !mtype.IsValueType)
					return inner;
			}
			if (field != null)
				field.SetValue (obj, current);
			else
				prop.SetValue (obj, current);
			return current;
		}

		/// <summary>
		/// "@NAME.MEMBER": the value of another object's or type's member.
		/// </summary>
		static object Reference (string spec, Type type)
		{
			int dot = spec.IndexOf ('.');
			object v = Resolve (spec.Substring (0, dot), spec.Substring (dot + 1), null);
			return v == null || type.IsInstanceOfType (v) ? v : Convert (v.ToString (), type);
		}

		/// <summary>
		/// A field or property; of a type (no object) only the public static ones.
		/// </summary>
		static MemberInfo Member (Type type, string name, BindingFlags flags = all)
		{
			for (Type t = type; t != null; t = t.BaseType) {
				MemberInfo m = (MemberInfo)t.GetField (name, flags) ?? t.GetProperty (name, flags);
				if (m != null)
					return m;
			}
			return null;
		}

		/// <summary>
		/// NAME[#N]: the Nth live object of that name, active or not, and its first component that
		/// fits; else the type of that name in the game.
		/// </summary>
		static void Find (string spec, Func<Component, bool> fits, out object target, out Type type)
		{
			string name = spec;
			int hash = spec.LastIndexOf ('#');
			if (hash > 0 && int.TryParse (spec.Substring (hash + 1), out int n))
				name = spec.Substring (0, hash);
			else
				n = 1;
			GameObject go = EngineLoop.AllGameObjects ().Where (x => x.name == name).Skip (n - 1).FirstOrDefault ();
			if (go != null) {
				target = go.GetComponentsInChildren<Component> (true).FirstOrDefault (c => c.gameObject == go && fits (c));
				if (target == null)
					throw new MissingMemberException (name + " has no component with that member");
				type = target.GetType ();
				return;
			}
			target = null;
			type = typeof(GameLoader).Assembly.GetTypes ().FirstOrDefault (t => t.Name == name);
			if (type == null)
				throw new ArgumentException ("no object or type named " + spec);
		}

		static object Convert (string s, Type type)
		{
			if (s == "null" && !type.IsValueType)
				return null;
			return type == typeof(object) ? s : System.ComponentModel.TypeDescriptor.GetConverter (type).ConvertFromInvariantString (s);
		}

		static string Join (string[] words, int from)
		{
			return string.Join (" ", words.Skip (from));
		}
	}
}
