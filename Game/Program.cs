/*
 * Turns lines of text into actions on a simulated engine: clicks, drags, slider and input values,
 * key presses, waits, focus and network switches, plus a readable dump of the visible UI. Boot has
 * to run before Execute, because it resets the engine and the plug-in state, registers the scene
 * builders and loads the first scene. Execute parses one line and hands it to helpers that look up
 * active objects by name or hierarchy path through EngineHost.AllGameObjects. Main reads the
 * --data option, boots, then feeds standard input to Execute until quit or end of input, printing
 * each exception and carrying on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// The console host: starts the game at the Splash scene and runs typed commands, one a line
/// (show, click, drag, slide, type, key, wait, focus, net, events, quit). Tests drive the same host in process.
/// </summary>
public static class GameHost
{
	// Resets the engine and the plug-in stand-ins, registers the scenes and loads Splash.
	public static void Boot(string dataPath)
	{
		Directory.CreateDirectory(dataPath);
		EngineHost.Reset(dataPath, Path.Combine(AppContext.BaseDirectory, "Resources"));
		Localization.language = "English";   // NGUI's default table, kept when the system language has no file
		Muneris.Muneris.Reset();
		Muneris.AppEvent.AppEvents.Reset();
		Muneris.VirtualStore.VirtualStore.Reset();
		Muneris.Takeover.Takeovers.Reset();
		Muneris.VirtualStore.VirtualStore.Catalogue["premiumpack1"] = new[] { "premium_unlock" };
		PlayGameServices.Reset();
		PlayGameServices.DefinedAchievements.AddRange(SplashScene.AchievementIds());
		// Cleared before registering, so a repeated Boot, as in tests, leaves only these three
		// scene builders.
		EngineHost.Scenes.Clear();
		EngineHost.Scenes["Splash"] = SplashScene.Build;
		EngineHost.Scenes["HomePage"] = HomePageScene.Build;
		EngineHost.Scenes["PlayScreen"] = PlayScreenScene.Build;
		EngineHost.LoadScene("Splash");
	}

	// Runs one command line; false when it was quit or the game has quit.
	public static bool Execute(string line, TextWriter output)
	{
		// The limit of 3 keeps everything after the second word together: "type Name hello world"
		// gives arg "Name" and rest "hello world". Runs of spaces between the first words are
		// dropped, but spaces inside rest are kept.
		string[] parts = (line ?? "").Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length == 0)
			return !EngineHost.QuitRequested;
		string arg = parts.Length > 1 ? parts[1] : null;
		string rest = parts.Length > 2 ? parts[2] : null;
		switch (parts[0].ToLowerInvariant())
		{
			case "quit":
			case "exit":
				Application.Quit();   // as closing the app: the saves are written
				return false;
			case "show":
				Show(output);
				break;
			case "click":
				if (arg == null)
					goto default;
				// Rejoins arg and rest so a name with spaces can be clicked, e.g. "click Play
				// Button" looks up "Play Button".
				Click(output, arg + (rest != null ? " " + rest : ""));
				break;
			case "drag":
				if (rest == null)
					goto default;
				Drag(output, arg, rest);
				break;
			case "slide":
				float value;
				// Invariant culture makes "0.5" parse the same under any system locale; a missing
				// or unreadable number falls to the usage message.
				if (rest == null || !float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
					goto default;
				UISlider slider = FindComponent<UISlider>(output, arg);
				if (slider != null)
					slider.value = value;
				break;
			case "type":
				if (arg == null)
					goto default;
				UIInput input = FindComponent<UIInput>(output, arg);
				if (input != null)
					input.value = rest ?? "";
				break;
			case "key":
				KeyCode key;
				// Parsing ignores case, so "escape" matches KeyCode.Escape.
				if (arg == null || !Enum.TryParse(arg, true, out key))
					goto default;
				EngineHost.PressKey(key);
				// The engine is advanced once after the press, as it is after a successful click
				// or drag.
				EngineHost.Step();
				break;
			case "wait":
				float seconds;
				if (arg == null || !float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
					goto default;
				EngineHost.Run(seconds);
				break;
			case "focus":
				if (arg != "on" && arg != "off")
					goto default;
				EngineHost.SetFocus(arg == "on");
				break;
			case "net":
				if (arg != "on" && arg != "off")
					goto default;
				EngineHost.InternetReachable = arg == "on";
				break;
			case "events":
				foreach (string report in Muneris.AppEvent.AppEvents.Reports)
					output.WriteLine("event " + report);
				break;
			default:
				output.WriteLine("unknown command: " + line.Trim()
					+ " (show, click NAME, drag ITEM TARGET, slide NAME VALUE, type NAME TEXT, key escape|s, wait SECONDS, focus on|off, net on|off, events, quit)");
				break;
		}
		// Commands that step or run the engine can lead the game to quit, which is reported here
		// as false.
		return !EngineHost.QuitRequested;
	}

	static void Show(TextWriter output)
	{
		output.WriteLine(EngineHost.CurrentScene);
		foreach (GameObject go in EngineHost.AllGameObjects())
		{
			if (!go.activeInHierarchy)
				continue;
			UILabel label = go.GetComponent<UILabel>();
			if (label != null && label.enabled)
				output.WriteLine("label " + go.name + ": " + label.text);
			if (IsButton(go))
				output.WriteLine("button " + go.name + (CanTap(go) ? "" : " (off)"));
			UISprite bar = go.GetComponent<UISprite>();
			// Only sprites filled below 1 are listed, so full ones stay out of the dump, and
			// sprites whose parent has a UIProgressBar are skipped. The format keeps two decimals
			// at most: 0.333 prints as "0.33", 0.5 as "0.5".
			if (bar != null && bar.fillAmount < 1f && (go.transform.parent == null || go.transform.parent.GetComponent<UIProgressBar>() == null))   // practice timer, achievement bars
				output.WriteLine("bar " + go.name + ": " + bar.fillAmount.ToString("0.##", CultureInfo.InvariantCulture));
			UISlider slider = go.GetComponent<UISlider>();
			if (slider != null)
				output.WriteLine("slider " + go.name + ": " + slider.value.ToString("0.###", CultureInfo.InvariantCulture));
			UIInput input = go.GetComponent<UIInput>();
			if (input != null)
				output.WriteLine("input " + go.name + ": " + input.value);
			foreach (AudioSource source in go.GetComponents<AudioSource>())
				if (source.isPlaying && source.clip != null)
					output.WriteLine("sound " + source.clip.name);
			Animator animator = go.GetComponent<Animator>();
			if (animator != null)
			{
				string bools = AnimatorBools(animator);
				if (bools.Length > 0)
					output.WriteLine("animator " + go.name + ":" + bools);
			}
		}
	}

	// A UIButton, or a collider with a script that answers OnClick.
	static bool IsButton(GameObject go)
	{
		if (go.GetComponent<UIButton>() != null)
			return true;
		if (go.GetComponent<Collider>() == null)
			return false;
		// Walks each script's class chain up to MonoBehaviour. DeclaredOnly checks each level on
		// its own, and only a parameterless OnClick counts.
		foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>())
			for (Type type = behaviour.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
				if (type.GetMethod("OnClick", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null)
					return true;
		return false;
	}

	static bool CanTap(GameObject go)
	{
		Collider collider = go.GetComponent<Collider>();
		UIButton button = go.GetComponent<UIButton>();
		// A missing collider or missing UIButton does not block a tap; each one that is present
		// must be enabled.
		return (collider == null || collider.enabled) && (button == null || button.isEnabled);
	}

	// The Animator's bools, read from its private table (" name=value" each).
	static string AnimatorBools(Animator animator)
	{
		StringBuilder text = new StringBuilder();
		// Every field of the Animator that holds a string-to-bool dictionary is appended. The
		// names are sorted ordinally so the output keeps the same order from run to run.
		foreach (FieldInfo field in typeof(Animator).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
		{
			IDictionary<string, bool> table = field.GetValue(animator) as IDictionary<string, bool>;
			if (table == null)
				continue;
			List<string> names = new List<string>(table.Keys);
			names.Sort(StringComparer.Ordinal);
			foreach (string name in names)
				text.Append(" " + name + "=" + (table[name] ? "true" : "false"));
		}
		return text.ToString();
	}

	static string PathOf(GameObject go)
	{
		string path = go.name;
		for (Transform parent = go.transform.parent; parent != null; parent = parent.parent)
			path = parent.name + "/" + path;
		return path;
	}

	// Active objects named NAME, or whose hierarchy path ends with NAME when it holds a '/'.
	static List<GameObject> Find(string name)
	{
		List<GameObject> found = new List<GameObject>();
		foreach (GameObject go in EngineHost.AllGameObjects())
		{
			if (!go.activeInHierarchy)
				continue;
			// With a slash, "Panel/Play" matches the path "UI Root/Panel/Play", and the "/" before
			// the suffix stops it matching "MyPanel/Play". Without a slash, only the object's own
			// name is compared.
			if (name.Contains('/') ? (PathOf(go) == name || PathOf(go).EndsWith("/" + name)) : go.name == name)
				found.Add(go);
		}
		return found;
	}

	static T FindComponent<T>(TextWriter output, string name) where T : Component
	{
		List<GameObject> found = Find(name);
		foreach (GameObject go in found)
		{
			T component = go.GetComponent<T>();
			if (component != null)
				return component;
		}
		// The message tells apart a name that matched nothing from matches that lack the wanted
		// component.
		output.WriteLine(found.Count == 0 ? "no such object: " + name : "not a " + typeof(T).Name + ": " + name);
		return null;
	}

	static void Click(TextWriter output, string name)
	{
		List<GameObject> found = Find(name);
		if (found.Count == 0)
		{
			output.WriteLine("no such object: " + name);
			return;
		}
		// A real UICamera only hits colliders: objects with one are tried first.
		found.Sort((a, b) => (b.GetComponent<Collider>() != null).CompareTo(a.GetComponent<Collider>() != null));
		foreach (GameObject go in found)
			if (UICamera.Tap(go))
			{
				EngineHost.Step();
				return;
			}
		output.WriteLine("not tappable: " + name);
	}

	static void Drag(TextWriter output, string itemName, string targetName)
	{
		List<GameObject> items = Find(itemName);
		List<GameObject> targets = Find(targetName);
		if (items.Count == 0 || targets.Count == 0)
		{
			output.WriteLine("no such object: " + (items.Count == 0 ? itemName : targetName));
			return;
		}
		// When a name matches several objects, only the first item and the first target are used.
		if (!UICamera.Drag(items[0], targets[0]))
		{
			output.WriteLine("not draggable: " + itemName);
			return;
		}
		EngineHost.Step();
	}
}

public static class Program
{
	// dotnet run --project Game [-- --data DIR]; the saves go to DIR, by default ~/.mathwar
	public static int Main(string[] args)
	{
		string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".mathwar");
		for (int i = 0; i < args.Length; i++)
		{
			// Any other argument, or --data given without a value, prints the usage line and exits
			// with code 2.
			if (args[i] == "--data" && i + 1 < args.Length)
				dataPath = args[++i];
			else
			{
				Console.Error.WriteLine("usage: Game [--data DIR]   (default DIR: ~/.mathwar)");
				return 2;
			}
		}
		// UTF-8 output lets labels with non-ASCII text print as they are.
		Console.OutputEncoding = Encoding.UTF8;
		// A relative DIR is resolved against the current directory before the engine receives it.
		GameHost.Boot(Path.GetFullPath(dataPath));
		string line;
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
		{
			try
			{
				if (!GameHost.Execute(line, Console.Out))
					break;
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e);
			}
		}
		// When input ends without a quit command, the game is still closed the same way quit
		// closes it.
		if (!EngineHost.QuitRequested)
			Application.Quit();
		return 0;
	}
}
