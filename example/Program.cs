// The example host: does the Unity player's part. It registers the scenes, loads the one named
// on the command line, then runs typed commands, one a line, until quit or end of input.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	/// <summary>
	/// Shared stop flag. The quit command and Application.quitting both set it, and both the read
	/// loop and Frames check it, so a quit raised by a script also cuts short the rest of a frames,
	/// key or click command.
	/// </summary>
	static bool quit;

	const string Usage = "commands: load NAME | screen W H | frames N | key K | hold K | release K | axis NAME VALUE | tilt X Y Z | touch X Y | untouch"
		+ " | mouse X Y | click X Y | collide A B SPEED | call OBJ METHOD ARGS | set OBJ FIELD VALUE | show OBJ | pref KEY VALUE | gui | quit";

	public static void Main(string[] args)
	{
		Scenes.Register();
		Application.quitting += () => quit = true;
		// With no argument the level scene is loaded. No frame is running yet, so LoadScene builds
		// the scene at once and its objects exist before the first command is read.
		SceneManager.LoadScene(args.Length > 0 ? args[0] : "Game01_Level01");
		string line;
		// Reading ends at quit or at end of input, when ReadLine gives null.
		while (!quit && (line = Console.ReadLine()) != null)
		{
			// Empty entries are dropped, so repeated spaces never make empty words. Any exception,
			// such as a missing word, a bad number or an unknown object, prints "? " with its
			// message, and the next line is still read.
			try { Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)); }
			catch (Exception e) { Console.WriteLine("? " + e.Message); }
		}
	}

	static void Frames(int n)
	{
		// The loop stops early once quit is set, so "frames 1000" ends as soon as a script quits.
		for (int i = 0; i < n && !quit; i++) EngineHost.RunFrame();
	}

	/// <summary>
	/// The invariant culture makes "0.5" parse as a half whatever the machine's locale is.
	/// </summary>
	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static void Run(string[] w)
	{
		if (w.Length == 0) return;
		// All words after the command, joined by single spaces, so names that hold spaces survive
		// the split.
		string rest = string.Join(" ", w.Skip(1));
		switch (w[0])
		{
			case "load": SceneManager.LoadScene(rest); break;
			case "screen": Screen.width = int.Parse(w[1]); Screen.height = int.Parse(w[2]); break;
			case "frames": Frames(int.Parse(w[1])); break;
			// A tap: the key is down for exactly one frame, then up for one more, so scripts see
			// the press and the release in separate frames.
			case "key":
				Input.SetKey(Input.ParseKey(rest), true);
				Frames(1);
				Input.SetKey(Input.ParseKey(rest), false);
				Frames(1);
				break;
			case "hold": Hold(rest, true); break;
			case "release": Hold(rest, false); break;
			// The axis name may hold spaces ("Mouse X"): the value is the last word.
			case "axis": Input.SetAxis(string.Join(" ", w.Skip(1).Take(w.Length - 2)), F(w[w.Length - 1])); break;
			case "tilt": Input.acceleration = new Vector3(F(w[1]), F(w[2]), F(w[3])); break;
			// Each touch gets the current touch count as its fingerId, so successive touch
			// commands give ids 0, 1, 2 and so on; untouch clears them all.
			case "touch": Input.touches = Input.touches.Append(new Touch { fingerId = Input.touches.Length, position = new Vector2(F(w[1]), F(w[2])) }).ToArray(); break;
			case "untouch": Input.touches = new Touch[0]; break;
			case "mouse": Input.mousePosition = new Vector3(F(w[1]), F(w[2]), 0); break;
			case "click":
				Input.mousePosition = new Vector3(F(w[1]), F(w[2]), 0);
				Input.SetMouseButton(0, true);
				Frames(1);
				Input.SetMouseButton(0, false);
				Frames(1);
				break;
			case "collide":
				{
					// A's name ends where FindObject says, and B is searched from there. For
					// "collide Truck Driver View 5", A becomes Truck with next 2, B becomes
					// "Driver View" with next 4, and 5 is the speed.
					GameObject a = FindObject(w, 1, out int next);
					GameObject b = FindObject(w, next, out next);
					EngineHost.Collide(a, b, F(w[next]));
					break;
				}
			case "call": Call(w); break;
			case "set": Set(w); break;
			case "show": Show(FindObject(w, 1, out _)); break;
			// Only integer preferences can be set this way.
			case "pref": PlayerPrefs.SetInt(w[1], int.Parse(w[2])); break;
			case "gui": foreach (string element in EngineHost.LastGui) Console.WriteLine(element); break;
			case "quit": quit = true; break;
			default: Console.WriteLine(Usage); break;
		}
	}

	// Mouse0, Mouse1 and Mouse2 are the mouse buttons, as Unity names them; any other name is a key.
	static void Hold(string name, bool down)
	{
		// "Mouse1" gives button 1. A name such as "MouseX" fails the number test and is parsed as
		// a key.
		if (name.StartsWith("Mouse") && int.TryParse(name.Substring(5), out int button)) Input.SetMouseButton(button, down);
		else Input.SetKey(Input.ParseKey(name), down);
	}

	// Object names may hold spaces ("Driver View"): the longest run of words that names one wins.
	static GameObject FindObject(string[] w, int from, out int next)
	{
		// Tries the longest run first, from all remaining words down to one word. On a match, next
		// is left just past the name, so the caller can read the following words.
		for (next = w.Length; next > from; next--)
		{
			string name = string.Join(" ", w.Skip(from).Take(next - from));
			// If Find gives null, every object of the scene, inactive ones too, is compared by
			// name.
			GameObject o = GameObject.Find(name) ?? EngineHost.SceneObjects.FirstOrDefault(g => g.name == name);
			if (o != null) return o;
		}
		// The message names only the first word tried.
		throw new ArgumentException("no object " + (from < w.Length ? w[from] : string.Empty));
	}

	/// <summary>
	/// Enum names match in any case, and bool takes "true" or "false". Any other type goes through
	/// ChangeType, so "1.5" becomes a float; a type such as Vector3 throws, and the error is
	/// printed.
	/// </summary>
	static object Convert(string text, Type type)
	{
		if (type.IsEnum) return Enum.Parse(type, text, true);
		if (type == typeof(bool)) return bool.Parse(text);
		return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
	}

	static void Call(string[] w)
	{
		GameObject o = FindObject(w, 1, out int next);
		// The method name is the word right after the object's name, and every word after that is
		// one argument.
		string[] args = w.Skip(next + 1).ToArray();
		foreach (Component c in o.GetComponents<Component>())
		{
			// The first component holding a public method of that name with the same number of
			// parameters wins. Among overloads with equal counts, the first one reflection lists
			// is used.
			MethodInfo m = c.GetType().GetMethods().FirstOrDefault(x => x.Name == w[next] && x.GetParameters().Length == args.Length);
			if (m == null) continue;
			ParameterInfo[] p = m.GetParameters();
			object result;
			// Each word is converted to its parameter's type. A TargetInvocationException is
			// unwrapped, so the printed message is the script's own exception.
			try { result = m.Invoke(c, args.Select((a, i) => Convert(a, p[i].ParameterType)).ToArray()); }
			catch (TargetInvocationException e) { throw e.InnerException; }
			if (m.ReturnType != typeof(void)) Console.WriteLine("=> " + Format(result));
			return;
		}
		throw new ArgumentException("no method " + w[next] + " with " + args.Length + " arguments on " + o.name);
	}

	static void Set(string[] w)
	{
		GameObject o = FindObject(w, 1, out int next);
		foreach (Component c in o.GetComponents<Component>())
		{
			// Only public fields, instance or static, are found; properties are not. The value is
			// every word after the field name, so a string value may hold spaces.
			FieldInfo f = c.GetType().GetField(w[next], BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
			if (f == null) continue;
			f.SetValue(c, Convert(string.Join(" ", w.Skip(next + 1)), f.FieldType));
			return;
		}
		throw new ArgumentException("no field " + w[next] + " on " + o.name);
	}

	static string Format(object value)
	{
		if (value is string s) return "\"" + s + "\"";
		// A platform object prints its name when its bool test passes, and "null" otherwise.
		if (value is UnityEngine.Object u) return u ? u.name : "null";
		// This check must come before the IEnumerable one, which would list every cell: an
		// int[256,256] prints as "Int32[256,256]".
		if (value is Array grid && grid.Rank > 1) return grid.GetType().GetElementType().Name + "[" + string.Join(",", Enumerable.Range(0, grid.Rank).Select(grid.GetLength)) + "]";
		// Elements are formatted recursively. Strings never reach here, so they are not printed as
		// lists of characters.
		if (value is IEnumerable list) return "[" + string.Join(", ", list.Cast<object>().Select(Format)) + "]";
		if (value is IFormattable f) return f.ToString(null, CultureInfo.InvariantCulture);
		return value == null ? "null" : value.ToString();
	}

	static void Show(GameObject o)
	{
		Transform t = o.transform;
		// One line for the object, then each component except Transform with all its public
		// fields. Static fields are read with a null target.
		Console.WriteLine(o.name + " active=" + o.activeInHierarchy + " tag=" + o.tag + " position=" + t.position + " rotation=" + t.eulerAngles + " scale=" + t.localScale);
		foreach (Component c in o.GetComponents<Component>().Where(c => !(c is Transform)))
		{
			Console.WriteLine("  " + c.GetType().Name);
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static))
				Console.WriteLine("    " + (f.IsStatic ? "static " : string.Empty) + f.Name + " = " + Format(f.GetValue(f.IsStatic ? null : c)));
		}
	}
}
