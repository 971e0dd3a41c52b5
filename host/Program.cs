// The start: loads the saved progress, opens the menu and runs typed commands, one a line, a frame after each.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	/// <summary>
	/// Read before level 0 is built and written back only when the command loop ends, either by
	/// Engine.quit or at the end of input.
	/// </summary>
	const string SaveFile = "PlayerPrefs.txt";

	public static void Main()
	{
		PlayerPrefs.Load(SaveFile);
		Scenes.Register();
		// Load runs level 0's builder and its Start methods at once; the Frame after it lets the
		// menu settle before the first command.
		Engine.Load(0);
		Engine.Frame();
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null)
		{
			Command(line.Trim());
			// After a command that quits, no frame runs and the loop stops.
			if (!Engine.quit) Engine.Frame();
		}
		PlayerPrefs.Save(SaveFile);
	}

	static void Command(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#")) return;
		// wait reads its seconds in the invariant culture, and Run makes 60 frames of each second,
		// so wait 0.5 runs 30 frames and then Main adds one more.
		if (words[0] == "show" && words.Length == 1) Show();
		else if (words[0] == "wait" && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) Engine.Run(seconds);
		else if ((words[0] == "press" || words[0] == "release") && words.Length == 2 && Enum.TryParse(words[1], out KeyCode key))
		{
			if (words[0] == "press") Input.Press(key);
			else Input.Release(key);
		}
		else if (words[0].Contains('.') && words.Length <= 2) Click(words[0], words.Length == 2 ? words[1] : null);
		else Console.WriteLine("Unknown command: " + line);
	}

	// Calls a public method on the scene's object of that type, as a button's OnClick does.
	static void Click(string target, string arg)
	{
		string[] parts = target.Split('.');
		// The first dot ends the type name, so only types outside any namespace can be reached.
		Type type = typeof(Program).Assembly.GetType(parts[0]);
		if (type == null || !typeof(MonoBehaviour).IsAssignableFrom(type))
		{
			Console.WriteLine("Unknown type: " + parts[0]);
			return;
		}
		// Picks the first public method of that name, inherited ones included, that takes one
		// parameter if an argument was given and none otherwise.
		MethodInfo m = type.GetMethods().FirstOrDefault(x => x.Name == parts[1] && x.GetParameters().Length == (arg == null ? 0 : 1));
		UnityEngine.Object obj = UnityEngine.Object.FindObjectOfType(type);
		if (m == null) Console.WriteLine("Unknown method: " + target);
		else if (obj == null) Console.WriteLine("No " + parts[0] + " in the scene");
		else Engine.Invoke(obj, m, arg == null ? null : new[] { Convert.ChangeType(arg, m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) });
	}

	// Prints the active UI under the Canvas, then where the cars and other copies are.
	static void Show()
	{
		GameObject canvas = GameObject.Find("Canvas");
		if (canvas != null) ShowUI(canvas.transform, "");
		// Copies made by Instantiate end in (Clone), so only spawned roots are listed.
		foreach (GameObject go in Engine.Live().Where(g => g.transform.parent == null && g.name.EndsWith("(Clone)")))
		{
			Vector3 f = go.transform.forward;
			// Degrees from +z toward +x: facing (0,0,1) gives 0, (1,0,0) gives 90 and (0,0,-1)
			// gives 180.
			Console.WriteLine(go.name + " at " + go.transform.position + ", facing " + Mathf.RoundToInt((float)(Math.Atan2(f.x, f.z) * 180 / Math.PI)));
		}
	}

	static void ShowUI(Transform parent, string indent)
	{
		foreach (Transform t in parent.children.Where(c => c.gameObject.activeSelf))
		{
			GameObject go = t.gameObject;
			string line = indent + go.name;
			if (go.GetComponent<Text>() is Text text) line += ": " + text.text;
			// A fill of 0.333 prints as 0.33, and 1 prints as 1.
			if (go.GetComponent<Image>() is Image image) line += (image.enabled ? ": fill " + image.fillAmount.ToString("0.##", CultureInfo.InvariantCulture) : ": hidden") + (image.sprite != null ? " " + image.sprite.name : "");
			if (go.GetComponent<Button>() is Button button) line += button.interactable ? " [button]" : " [button, locked]";
			Console.WriteLine(line);
			ShowUI(t, indent + "  ");
		}
	}
}
