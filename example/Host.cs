// The start: plays Unity's part. It builds the scene, runs frames of 1/60 s and turns host commands
// (one per line on standard input) into the input, messages and physics events the engine would deliver.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public static class Host
{
	const float Frame = 1f / 60f;

	/// <summary>Frames take their real 1/60 s, so replies from the network arrive as in the game.</summary>
	public static bool realTime;

	public static void Main()
	{
		realTime = true;
		Scene.Build();
		Engine.Step(Frame);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (line.Trim() == "quit") break;
			try
			{
				Console.Write(Run(line));
			}
			catch (Exception e)
			{
				Console.WriteLine("error: " + e.Message);
			}
		}
		Engine.Quit();
	}

	/// <summary>Runs one host command and returns what it prints.</summary>
	public static string Run(string line)
	{
		// A PATH with spaces is written in quotes: send "UI Root" ClosePopup NoNetworkPopup
		Match m = Regex.Match(line.Trim(), "^(\\S+) \"([^\"]*)\"\\s*(.*)$");
		string[] w = !m.Success ? line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries)
			: m.Groups[3].Value == "" ? new[] { m.Groups[1].Value, m.Groups[2].Value } : new[] { m.Groups[1].Value, m.Groups[2].Value, m.Groups[3].Value };
		if (w.Length == 0 || w[0].StartsWith("#")) return "";
		switch (w[0])
		{
			case "frames":
				Frames(int.Parse(w[1]));
				return "";
			case "tap":
				// NGUI taps only an enabled collider (a chest popup's skip waits for the roll).
				GameObject tapped = Find(Rest(w, 1));
				Collider collider = tapped.GetComponent<Collider>();
				if (collider == null || collider.enabled) tapped.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
				Frames(1);
				return "";
			case "send":
				Find(w[1]).SendMessage(w[2].Split(' ')[0], w[2].Contains(' ') ? w[2].Substring(w[2].IndexOf(' ') + 1) : null, SendMessageOptions.DontRequireReceiver);
				Frames(1);
				return "";
			case "swipe":
				Swipe(w[1]);
				return "";
			case "touch":
				Swipe(null);
				return "";
			case "key":
				Input.keysDown.Add((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true));
				Frames(1);
				return "";
			case "hit":
				Character.Instance.SendMessage("OnTriggerEnter", Find(Rest(w, 1)).GetComponent<Collider>(), SendMessageOptions.DontRequireReceiver);
				Frames(1);
				return "";
			case "type":
				GUI.typed[int.Parse(w[1])] = w.Length > 2 ? w[2] : "";
				Frames(1);
				return "";
			case "pick":
				GUI.picked[0] = int.Parse(w[1]);
				Frames(1);
				return "";
			case "show":
				return Show();
			default:
				return "unknown command: " + w[0] + "\n";
		}
	}

	static string Rest(string[] w, int from) { return string.Join(" ", w.Skip(from)); }

	public static void Frames(int n)
	{
		System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		for (int i = 0; i < n; i++)
		{
			Engine.Step(Frame);
			int ahead = (int)((i + 1) * Frame * 1000 - clock.ElapsedMilliseconds);
			if (realTime && ahead > 0) System.Threading.Thread.Sleep(ahead);
		}
	}

	/// <summary>Frames until the condition holds (waiting for real replies from the network), at most max.</summary>
	public static bool FramesUntil(Func<bool> condition, int max = 600)
	{
		for (int i = 0; i < max && !condition(); i++)
		{
			Engine.Step(Frame);
			System.Threading.Thread.Sleep(2);
		}
		return condition();
	}

	/// <summary>A touch that begins at the screen's centre and moves 200 pixels the given way, or a tap.</summary>
	static void Swipe(string dir)
	{
		Vector2 start = new Vector2(Screen.width / 2, Screen.height / 2);
		Vector2 d = dir == "up" ? new Vector2(0, 200) : dir == "down" ? new Vector2(0, -200) : dir == "left" ? new Vector2(-200, 0) : dir == "right" ? new Vector2(200, 0) : Vector2.zero;
		Input.touchList.Add(new Touch { position = start, phase = TouchPhase.Began });
		Frames(1);
		Input.touchList.Add(new Touch { position = start + d, phase = TouchPhase.Ended });
		Frames(1);
	}

	/// <summary>An object by its path from a root ("UI Root/MainMenuUI/Play") or by a unique name.</summary>
	public static GameObject Find(string path)
	{
		GameObject go = GameObject.Find(path);
		if (go == null)
		{
			go = UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject)
				.FirstOrDefault(g => g.name == path || PathOf(g.transform).EndsWith("/" + path));
		}
		if (go == null) throw new ArgumentException("no active object " + path);
		return go;
	}

	static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

	/// <summary>The active UI under the UI root: each object's path with its label text or sprite name.</summary>
	public static string Show()
	{
		StringBuilder sb = new StringBuilder();
		sb.AppendLine("top screen: " + UIScreenController.Instance.GetTopScreenName());
		Show(UIScreenController.Instance.transform, "", sb);
		return sb.ToString();
	}

	static void Show(Transform t, string prefix, StringBuilder sb)
	{
		if (!t.gameObject.activeInHierarchy) return;
		string path = prefix + t.name;
		UILabel label = t.GetComponent<UILabel>();
		UISprite sprite = t.GetComponent<UISprite>();
		Collider collider = t.GetComponent<Collider>();
		if (label != null && label.enabled) sb.AppendLine(path + ": \"" + label.text + "\"");
		else if (sprite != null && sprite.enabled) sb.AppendLine(path + ": [" + sprite.spriteName + "]");
		else if (collider != null && collider.enabled) sb.AppendLine(path + ": (button)");
		foreach (Transform child in t) Show(child, path + "/", sb);
	}
}
