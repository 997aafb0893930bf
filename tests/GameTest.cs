// Shared by the tests: loads the example's scenes into the stand-in engine and plays them as
// the host does. The engine is static, so the tests run one at a time.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest
{
	static bool registered;

	protected static MissionControl Mission { get { return Find("_Main").GetComponent<MissionControl>(); } }

	// Loads a scene with the given int prefs and a clean input state; Start runs on the first frame.
	protected static void Load(string scene, params (string key, int value)[] prefs)
	{
		if (!registered)
		{
			// The project root, where Assets/ lies, is the working directory, as for the example.
			string root = AppContext.BaseDirectory;
			while (!Directory.Exists(Path.Combine(root, "Assets"))) root = Path.GetDirectoryName(root);
			Directory.SetCurrentDirectory(root);
			Scenes.Register();
			registered = true;
		}
		PlayerPrefs.DeleteAll();
		foreach (var pref in prefs) PlayerPrefs.SetInt(pref.key, pref.value);
		Input.touches = new Touch[0];
		Input.SetAxis("Vertical", 0);
		Time.timeScale = 1;
		EngineHost.Errors.Clear();
		SceneManager.LoadScene(scene);
	}

	// The level after its first frame, when every Start has run.
	protected static MissionControl Started()
	{
		Load("Game01_Level01");
		Frames(1);
		return Mission;
	}

	protected static void Frames(int n)
	{
		for (int i = 0; i < n; i++) EngineHost.RunFrame();
		Assert.Empty(EngineHost.Errors);
	}

	protected static GameObject Find(string name) { return EngineHost.SceneObjects.First(o => o.name == name); }

	protected static void Key(KeyCode key)
	{
		Input.SetKey(key, true);
		Frames(1);
		Input.SetKey(key, false);
		Frames(1);
	}

	protected static void Click(float x, float y)
	{
		Input.mousePosition = new Vector3(x, y, 0);
		Input.SetMouseButton(0, true);
		Frames(1);
		Input.SetMouseButton(0, false);
		Frames(1);
	}

	// A finger on the middle of a touch button, in touch coordinates (origin bottom-left).
	protected static void Touch(string button)
	{
		Rect r = Find(button).GetComponent<Joystick>().RealRect;
		Input.touches = new[] { new Touch { position = new Vector2(r.x + r.width / 2, Screen.height - (r.y + r.height / 2)) } };
	}

	protected static void Untouch() { Input.touches = new Touch[0]; }

	protected static bool Drawn(string text) { return EngineHost.LastGui.Any(e => e.EndsWith(" " + text)); }
}
