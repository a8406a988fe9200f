// The start's command reader: passes a player's clicks, taps and waits to the running scene and prints what the screen shows.
using System.Globalization;
using System.IO;
using UnityEngine;

public class Commands
{
	private const int framesPerSecond = 60;

	private readonly TextWriter output;
	/// <summary>
	/// Holds the name of the scene last reported. RunFrames compares it with Host.sceneName after
	/// every frame, so each change is printed once as "Scene: ...".
	/// </summary>
	private string scene;

	public Commands(TextWriter output)
	{
		this.output = output;
		scene = Host.sceneName;
	}

	// runs one command line; false once it is quit
	public bool Run(string line)
	{
		// Splits off only the command word, so the rest keeps its inner spaces: "until Game Over
		// 5" gives "until" and "Game Over 5". A blank line runs nothing and keeps the reader
		// going.
		string[] words = line.Trim().Split(' ', 2, System.StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
		{
			return true;
		}
		string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
		switch (words[0])
		{
			case "click":
				Message(rest, "OnClick", null);
				break;
			case "send":
				// Splits into at most three parts, so a value may hold spaces. A missing value
				// stays null, and the message is then sent without an argument.
				string[] parts = rest.Split(' ', 3, System.StringSplitOptions.RemoveEmptyEntries);
				Message(parts.Length > 0 ? parts[0] : string.Empty, parts.Length > 1 ? parts[1] : string.Empty, parts.Length > 2 ? parts[2] : null);
				break;
			case "slide":
				Slide(rest);
				break;
			case "touch":
				Touch(rest);
				break;
			case "wait":
				if (Number(rest, out float seconds))
				{
					// The cast truncates, so 0.1 s gives 6 frames. Anything under 1/60 s, or
					// negative, runs no frame.
					RunFrames((int)(seconds * framesPerSecond));
				}
				break;
			case "until":
				Until(rest);
				break;
			case "look":
				Look();
				break;
			case "quit":
				return false;
			default:
				output.WriteLine("Unknown command: " + words[0]);
				break;
		}
		return true;
	}

	// false, with a note, where the text is no number
	private bool Number(string text, out float number)
	{
		bool read = float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
		if (!read)
		{
			output.WriteLine("Not a number: " + text);
		}
		return read;
	}

	private GameObject Find(string path)
	{
		GameObject found = GameObject.Find(path);
		if (found == null)
		{
			output.WriteLine("Nothing active at " + path);
		}
		return found;
	}

	private void Message(string path, string message, string value)
	{
		GameObject target = Find(path);
		if (target == null)
		{
			return;
		}
		// The argument's type is chosen by trying int, then bool, and otherwise keeping the
		// string. So "3" arrives as an int, "true" as a bool, and "0.5" as a string, because float
		// is never tried.
		if (value == null)
		{
			target.SendMessage(message, SendMessageOptions.DontRequireReceiver);
		}
		else if (int.TryParse(value, out int number))
		{
			target.SendMessage(message, number, SendMessageOptions.DontRequireReceiver);
		}
		else if (bool.TryParse(value, out bool state))
		{
			target.SendMessage(message, state, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			target.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
		}
		// One frame runs after the message, so its effects are in place before the next command
		// reads the screen.
		RunFrames(1);
	}

	private void Slide(string rest)
	{
		string[] parts = rest.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
		GameObject slider = Find(parts.Length > 0 ? parts[0] : string.Empty);
		if (slider != null)
		{
			UISlider bar = slider.GetComponent<UISlider>();
			if (bar == null)
			{
				output.WriteLine("No slider at " + parts[0]);
			}
			else if (Number(parts.Length > 1 ? parts[1] : string.Empty, out float value))
			{
				bar.value = value;
				RunFrames(1);
			}
		}
	}

	private void Touch(string path)
	{
		GameObject target = Find(path);
		if (target != null)
		{
			Host.Press(Camera.main.WorldToScreenPoint(target.transform.position));
			RunFrames(1);
		}
	}

	private void Until(string rest)
	{
		// The last word becomes the time limit only if it parses as a number. So "until Game Over
		// 5" waits 5 s for "Game Over", while "until Go!" waits the default 60 s. Text that itself
		// ends in a number, as in "until Move 2", loses that number to the limit.
		float seconds = 60;
		int split = rest.LastIndexOf(' ');
		if (split > 0 && float.TryParse(rest.Substring(split + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out float limit))
		{
			seconds = limit;
			rest = rest.Substring(0, split);
		}
		// Shows is checked before each frame, so text already on screen returns at once without
		// running a frame.
		for (int frame = 0; frame < seconds * framesPerSecond; frame++)
		{
			if (Shows(rest))
			{
				output.WriteLine("Shown: " + rest);
				return;
			}
			RunFrames(1);
		}
		output.WriteLine("Not shown within " + seconds + " s: " + rest);
	}

	public void RunFrames(int frames)
	{
		for (int i = 0; i < frames; i++)
		{
			Host.RunFrame();
			if (Host.sceneName != scene)
			{
				scene = Host.sceneName;
				output.WriteLine("Scene: " + scene);
				// The extra frame after a scene change is not counted in frames, so a wait that
				// spans a load lasts one frame longer.
				Host.RunFrame();
			}
		}
	}

	// true where a label on screen shows the text
	public bool Shows(string text)
	{
		foreach (GameObject item in Host.Objects())
		{
			UILabel label = item.GetComponent<UILabel>();
			// Matches a substring of the label's text, so "Roll" is found in "Roll the dice".
			// Inactive and off-screen labels are ignored.
			if (label != null && item.activeInHierarchy && label.text.Contains(text) && InView(item))
			{
				return true;
			}
		}
		return false;
	}

	// a label is seen through the camera above it (NGUI's), anything else through the main camera
	private static bool InView(GameObject item)
	{
		Transform owner = item.transform;
		while (owner != null && owner.GetComponent<Camera>() == null)
		{
			owner = owner.parent;
		}
		Camera view = owner != null ? owner.GetComponent<Camera>() : Camera.main;
		Vector3 point = view.WorldToScreenPoint(item.transform.position);
		// The point must fall inside the camera's pixel rectangle. A perspective camera also needs
		// it in front of the camera (positive depth), while an orthographic camera accepts any
		// depth.
		return point.x >= 0 && point.x <= view.pixelWidth && point.y >= 0 && point.y <= view.pixelHeight && (view.orthographic || point.z > 0);
	}

	private static string PathOf(Transform item)
	{
		return item.parent == null ? item.name : PathOf(item.parent) + "/" + item.name;
	}

	private void Look()
	{
		output.WriteLine("In scene " + Host.sceneName + ":");
		foreach (GameObject item in Host.Objects())
		{
			if (!item.activeInHierarchy)
			{
				continue;
			}
			UILabel label = item.GetComponent<UILabel>();
			if (label != null && label.text.Length != 0 && InView(item))
			{
				output.WriteLine("label " + PathOf(item.transform) + ": " + label.text);
			}
			ChessInfo chess = item.GetComponent<ChessInfo>();
			if (chess != null)
			{
				output.WriteLine("chess " + item.name + ": " + chess.currentPosition);
			}
			DiceController dice = item.GetComponent<DiceController>();
			if (dice != null)
			{
				output.WriteLine("dice: " + dice.number);
			}
		}
	}
}
