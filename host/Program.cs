// The start program: builds the scene (SceneBuilder), plays frames through the Unity stand-in
// and takes typed commands, one a line, from standard input. The game's log goes to standard output.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	const float FrameTime = 0.1f;       // game time of one frame in `wait`
	const int FramesAfterCommand = 5;   // frames played after each command so Start/coroutines move on
	const float FrameTimeAfterCommand = 0.02f;

	static List<Button> lastButtons = new List<Button>();
	static List<InputField> lastInputs = new List<InputField>();

	public static void Main(string[] args)
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;

		SceneBuilder.Build();
		// Start, the first map and the first downloads.
		Frames(50, FrameTimeAfterCommand);
		Console.WriteLine("Ready. Type 'help' for the commands.");

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
				continue;
			Console.WriteLine("> " + line);
			if (!Command(line))
				break;
			Frames(FramesAfterCommand, FrameTimeAfterCommand);
		}
	}

	// Runs one command; false ends the program.
	static bool Command(string line)
	{
		string[] parts = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		string cmd = parts[0].ToLowerInvariant();
		string arg = parts.Length > 1 ? parts[1].Trim() : "";
		try
		{
			switch (cmd)
			{
				case "help": Help(); break;
				case "buttons": ListButtons(); break;
				case "tap": Tap(arg); break;
				case "inputs": ListInputs(); break;
				case "type": Type(arg); break;
				case "texts": ListTexts(); break;
				case "wait": Wait(arg); break;
				case "quit": case "exit": return false;
				default: Console.WriteLine("Unknown command '" + cmd + "'. Type 'help'."); break;
			}
		}
		catch (Exception e)
		{
			// As in Unity, an exception in a handler is logged and the game goes on.
			Console.WriteLine("[Exception] " + e);
		}
		return true;
	}

	static void Help()
	{
		Console.WriteLine(
@"Commands (one a line; end of input quits):
  help            this list
  buttons         the buttons a player can tap now, numbered, with path and label
  tap N           tap button N of the last 'buttons' list (or tap TEXT: the first button whose
                  path or label contains TEXT)
  inputs          the input fields shown now, numbered
  type TEXT       type TEXT into the first input field shown (type N TEXT: into input N)
  texts           the texts shown now, with their paths
  wait S          let S seconds of game time pass (frames of 0.1 s)
  quit            end the program
After each command a few short frames run (0.1 s of game time).");
	}

	// Plays frames of the Unity stand-in.
	public static void Frames(int count, float dt)
	{
		for (int i = 0; i < count; i++)
		{
			Application.RunFrame(dt);
			// A little real time too, so downloads (WWW) can finish while game time passes.
			System.Threading.Thread.Sleep(2);
		}
	}

	static void Wait(string arg)
	{
		float seconds = float.Parse(arg, CultureInfo.InvariantCulture);
		Frames(Mathf.RoundToInt(seconds / FrameTime), FrameTime);
	}

	// Buttons a player can tap: active, interactable, not under a shown cover.
	public static List<Button> TappableButtons()
	{
		List<Button> result = new List<Button>();
		if (TapBlockerShown())
			return result; // the tap blocker covers the whole screen
		// A hidden map piece is covered by its Hidden_Image, which takes the tap in the game; the
		// start cell's first piece object, which its grid slot no longer holds, lies under the real one.
		HashSet<Button> covered = new HashSet<Button>();
		foreach (MapPieceUI piece in UnityEngine.Object.FindObjectsOfType<MapPieceUI>())
			if ((piece.Hidden_Image != null && piece.Hidden_Image.gameObject.activeInHierarchy)
				|| (piece.owner != null && MapManager.instance.MapPieces[piece.owner.Row, piece.owner.Column] != piece.owner))
				covered.Add(piece.Encounter_Button);
		// A shown full-screen window takes the taps beneath it: only the topmost one's buttons count.
		Transform window = TopWindow();
		foreach (Button b in UnityEngine.Object.FindObjectsOfType<Button>())
			if (b.enabled && b.interactable && !covered.Contains(b) && (window == null || IsUnder(b.transform, window)))
				result.Add(b);
		return result;
	}

	static bool TapBlockerShown()
	{
		return UnityEngine.Object.FindObjectOfType<TapBlocker>() != null;
	}

	// The shown full-screen window drawn last (the topmost: later in the hierarchy), or null.
	static Transform TopWindow()
	{
		FullScreenPanel[] shown = UnityEngine.Object.FindObjectsOfType<FullScreenPanel>();
		if (shown.Length == 0)
			return null;
		Transform root = shown[0].transform;
		while (root.parent != null)
			root = root.parent;
		FullScreenPanel[] drawn = root.GetComponentsInChildren<FullScreenPanel>();
		return drawn[drawn.Length - 1].transform;
	}

	static void ListButtons()
	{
		lastButtons = TappableButtons();
		if (TapBlockerShown())
			Console.WriteLine("(the tap blocker is shown: no taps now)");
		for (int i = 0; i < lastButtons.Count; i++)
			Console.WriteLine("  " + (i + 1) + ". " + Path(lastButtons[i].transform) + Label(lastButtons[i]));
		if (lastButtons.Count == 0)
			Console.WriteLine("  (no buttons)");
	}

	static void Tap(string arg)
	{
		Button target = null;
		int n;
		if (int.TryParse(arg, out n))
		{
			if (lastButtons.Count == 0)
				lastButtons = TappableButtons();
			if (n < 1 || n > lastButtons.Count)
			{
				Console.WriteLine("No button " + n + ". Type 'buttons'.");
				return;
			}
			target = lastButtons[n - 1];
		}
		else
		{
			foreach (Button b in TappableButtons())
			{
				if ((Path(b.transform) + Label(b)).IndexOf(arg, StringComparison.OrdinalIgnoreCase) >= 0)
				{
					target = b;
					break;
				}
			}
		}
		if (target == null || !TappableButtons().Contains(target))
		{
			Console.WriteLine("That button can't be tapped now. Type 'buttons'.");
			return;
		}
		Console.WriteLine("(tap " + Path(target.transform) + ")");
		target.onClick.Invoke();
	}

	static List<InputField> ShownInputs()
	{
		List<InputField> result = new List<InputField>();
		foreach (InputField f in UnityEngine.Object.FindObjectsOfType<InputField>())
			if (f.enabled && f.interactable)
				result.Add(f);
		return result;
	}

	static void ListInputs()
	{
		lastInputs = ShownInputs();
		for (int i = 0; i < lastInputs.Count; i++)
			Console.WriteLine("  " + (i + 1) + ". " + Path(lastInputs[i].transform) + " = \"" + lastInputs[i].text + "\"");
		if (lastInputs.Count == 0)
			Console.WriteLine("  (no input fields)");
	}

	static void Type(string arg)
	{
		List<InputField> inputs = ShownInputs();
		InputField target = inputs.Count > 0 ? inputs[0] : null;
		string[] parts = arg.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		int n;
		if (parts.Length == 2 && int.TryParse(parts[0], out n))
		{
			if (lastInputs.Count == 0)
				lastInputs = inputs;
			target = n >= 1 && n <= lastInputs.Count ? lastInputs[n - 1] : null;
			arg = parts[1];
		}
		if (target == null)
		{
			Console.WriteLine("No input field to type into. Type 'inputs'.");
			return;
		}
		target.text = arg;
		Console.WriteLine("(typed into " + Path(target.transform) + ")");
	}

	static void ListTexts()
	{
		foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
		{
			if (!t.enabled || string.IsNullOrEmpty(t.text))
				continue;
			Console.WriteLine("  " + Path(t.transform) + ": " + t.text.Replace("\n", " | "));
		}
	}

	// Object path from the root, e.g. Scene/Canvas/Map_Screen/MapPieceUI.
	public static string Path(Transform t)
	{
		string p = t.name;
		for (Transform q = t.parent; q != null; q = q.parent)
			p = q.name + "/" + p;
		return p;
	}

	// The texts on the button (Texts below it), else the text beside it (a Text under its parent),
	// then the pictures shown on it (sprites of its Images). A map piece also tells its place, and
	// shows its loot's picture, which hangs under the piece, not under its button.
	public static string Label(Button b)
	{
		MapPieceUI mapPiece = null;
		foreach (MapPieceUI piece in UnityEngine.Object.FindObjectsOfType<MapPieceUI>())
			if (piece.Encounter_Button == b && piece.owner != null)
				mapPiece = piece;
		Transform loot = mapPiece != null && mapPiece.owner.Loot != null && mapPiece.owner.Loot.LootUI != null
			&& IsUnder(mapPiece.owner.Loot.LootUI.transform, mapPiece.transform) ? mapPiece.owner.Loot.LootUI.transform : null;
		List<string> own = new List<string>();
		string beside = null;
		foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
		{
			if (!t.enabled || string.IsNullOrEmpty(t.text))
				continue;
			if (IsUnder(t.transform, b.transform))
				own.Add(t.text.Replace("\n", " | "));
			else if (beside == null && b.transform.parent != null && t.transform.parent == b.transform.parent)
				beside = t.text.Replace("\n", " | ");
		}
		string label = own.Count > 0 ? string.Join(" | ", own) : beside;
		// Pictures: the sprite (or, without one, the object) of each image with a sprite or a tint.
		List<string> sprites = new List<string>();
		foreach (Image i in UnityEngine.Object.FindObjectsOfType<Image>())
		{
			if (!i.enabled || !(IsUnder(i.transform, b.transform) || (loot != null && IsUnder(i.transform, loot))) || (i.sprite == null && i.color == Color.white))
				continue;
			string picture = (i.sprite != null ? i.sprite.name : i.name) + (i.color == Color.white ? "" : " " + ColorName(i.color));
			if (!sprites.Contains(picture))
				sprites.Add(picture);
		}
		if (mapPiece != null)
			label = "row " + mapPiece.owner.Row + " col " + mapPiece.owner.Column + " " + mapPiece.owner.PieceType;
		Enemy enemy = b.GetComponent<Enemy>();
		if (enemy != null)
			label = "row " + enemy.Row + " col " + enemy.Column;
		string result = "";
		if (label != null)
			result += "  \"" + label + "\"";
		if (sprites.Count > 0)
			result += "  [" + string.Join(", ", sprites) + "]";
		return result;
	}

	static string ColorName(Color c)
	{
		if (c == Color.red) return "red";
		if (c == Color.green) return "green";
		if (c == Color.blue) return "blue";
		if (c == Color.yellow) return "yellow";
		return string.Format(CultureInfo.InvariantCulture, "rgba({0:0.##},{1:0.##},{2:0.##},{3:0.##})", c.r, c.g, c.b, c.a);
	}

	static bool IsUnder(Transform t, Transform ancestor)
	{
		for (Transform q = t; q != null; q = q.parent)
			if (q == ancestor)
				return true;
		return false;
	}
}
