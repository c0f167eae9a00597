/*
 * Turns one typed line into simulated player input on the objects the scenes build. Run splits the
 * line into words, lowercases the first word and sends the line to one handler. Handlers find
 * their target by name through Engine.Find and act on buttons, pointer handlers, input fields,
 * Input keys or the mouse, then hand time to Engine.Frame or Engine.Run. A usage mistake is thrown
 * as UsageException, which Run catches and prints, so a bad line never stops the session; only
 * quit returns false.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The typed commands, one a line: what a player's touches, keys and eyes do.
/// wait SECONDS | click NAME | tap NAME [COUNT] | type NAME TEXT | key KEYCODE | hold SECONDS [X Y] | show NAME | quit
/// </summary>
public static class Commands
{
	/// <summary>Runs one command; false once the game should stop (quit).</summary>
	public static bool Run(string line)
	{
		// Empty entries are dropped, so repeated spaces make no blank words; a blank line has no
		// words and is ignored while the game keeps running.
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return true;
		// Only the command word is case-insensitive; object names and typed text keep their case.
		string command = words[0].ToLowerInvariant();
		try
		{
			switch (command)
			{
				case "quit":
					Application.Quit();
					return false;
				case "wait":
					// wait gives Number no fallback, so a missing or unparsable number throws a
					// usage message instead of waiting.
					Engine.Run(Number(words, 1));
					break;
				case "click":
					Click(words);
					break;
				case "tap":
					Tap(words);
					break;
				case "type":
					Type(words, line);
					break;
				case "key":
					Key(words);
					break;
				case "hold":
					Hold(words);
					break;
				case "show":
					Show(words);
					break;
				default:
					Console.WriteLine("Unknown command '" + words[0] + "' (wait, click, tap, type, key, hold, show, quit)");
					break;
			}
		}
		catch (UsageException e)
		{
			// Only usage errors are caught here; any other exception from a handler leaves Run.
			Console.WriteLine(e.Message);
		}
		return true;
	}

	class UsageException : Exception
	{
		public UsageException(string message) : base(message) { }
	}

	/// <summary>
	/// Parses words[index] with the invariant culture, so "2.5" works and "2,5" does not. A missing
	/// word gives the fallback, but the default NaN fallback marks the number as required and
	/// throws. A word that is present but unparsable throws even when a fallback exists: "tap Door"
	/// gives 1, while "tap Door x" throws.
	/// </summary>
	static float Number(string[] words, int index, float fallback = float.NaN)
	{
		float value;
		if (index >= words.Length && !float.IsNaN(fallback)) return fallback;
		if (index < words.Length && float.TryParse(words[index], NumberStyles.Float, CultureInfo.InvariantCulture, out value)) return value;
		throw new UsageException(words[0] + ": expected a number at '" + (index < words.Length ? words[index] : "") + "'");
	}

	/// <summary>
	/// The object name is always the second word; a missing name or an unknown object throws, so
	/// callers never get null.
	/// </summary>
	static GameObject Named(string[] words)
	{
		if (words.Length < 2) throw new UsageException(words[0] + ": expected an object name");
		GameObject go = Engine.Find(words[1]);
		if (go == null) throw new UsageException("No object named '" + words[1] + "'");
		return go;
	}

	/// <summary>
	/// Fetches a component the command needs or throws a message built from what, such as "Door is
	/// not a button".
	/// </summary>
	static T Need<T>(GameObject go, string what)
	{
		T component = go.GetComponent<T>();
		if (component == null) throw new UsageException(go.name + " is not " + what);
		return component;
	}

	static void Click(string[] words)
	{
		GameObject go = Named(words);
		Button button = Need<Button>(go, "a button");
		// An inactive or non-interactable button is only reported; the click below is still
		// delivered straight to the Button.
		if (!go.activeInHierarchy || !button.interactable) Console.WriteLine(go.name + " is " + (go.activeInHierarchy ? "not interactable" : "not active"));
		button.OnPointerClick(new PointerEventData());
	}

	/// <summary>A touch on the object: pointer down, a frame, pointer up and click, a frame; COUNT times.</summary>
	static void Tap(string[] words)
	{
		GameObject go = Named(words);
		// COUNT defaults to 1 and the cast truncates, so "tap X 2.7" taps twice, and a zero or
		// negative count taps nothing.
		int count = (int)Number(words, 2, 1);
		if (!go.activeInHierarchy) throw new UsageException(go.name + " is not active");
		// The loop also ends early once Engine.QuitRequested is set, for example when a tap ends
		// the game.
		for (int i = 0; i < count && !Engine.QuitRequested; i++)
		{
			// Every handler on the object gets its own event. The frame between down and up lets
			// scripts see the press held for one frame.
			foreach (IPointerDownHandler handler in go.GetComponents<IPointerDownHandler>()) handler.OnPointerDown(new PointerEventData());
			Engine.Frame();
			foreach (IPointerUpHandler handler in go.GetComponents<IPointerUpHandler>()) handler.OnPointerUp(new PointerEventData());
			foreach (IPointerClickHandler handler in go.GetComponents<IPointerClickHandler>()) handler.OnPointerClick(new PointerEventData());
			Engine.Frame();
		}
	}

	static void Type(string[] words, string line)
	{
		GameObject go = Named(words);
		InputField field = Need<InputField>(go, "an input field");
		// The text is cut from the raw line instead of joining words, so inner spacing survives.
		// For "type Name  hello  world", rest is "Name  hello  world" and the field gets "hello
		// world".
		string rest = line.Trim().Substring(words[0].Length).TrimStart();
		field.text = rest.Substring(words[1].Length).Trim();
	}

	static void Key(string[] words)
	{
		KeyCode key;
		// Key names parse case-insensitively; a bad or missing name lists every KeyCode name.
		if (words.Length < 2 || !Enum.TryParse(words[1], true, out key))
			throw new UsageException("key: expected one of " + string.Join(", ", Enum.GetNames(typeof(KeyCode))));
		// The key is down for one frame and up for the next, so per-frame checks see both the
		// press and the release.
		Input.SetKey(key, true);
		Engine.Frame();
		Input.SetKey(key, false);
		Engine.Frame();
	}

	static void Hold(string[] words)
	{
		float seconds = Number(words, 1);
		// A missing X or Y falls back to that screen axis's centre, for example 640 and 360 on a
		// 1280×720 screen.
		Input.mousePosition = new Vector3(Number(words, 2, Screen.width / 2f), Number(words, 3, Screen.height / 2f), 0);
		Input.SetMouseButton(0, true);
		// Mouse button 0 stays down for all the waited seconds, then is released for one frame.
		Engine.Run(seconds);
		Input.SetMouseButton(0, false);
		Engine.Frame();
	}

	/// <summary>Prints what the object shows: active or not, text, sprite, a disabled image, slider value, a locked button.</summary>
	static void Show(string[] words)
	{
		GameObject go = Named(words);
		// activeInHierarchy is used, so an object under an inactive parent reads "inactive".
		List<string> parts = new List<string> { go.activeInHierarchy ? "active" : "inactive" };
		Text text = go.GetComponent<Text>();
		InputField field = go.GetComponent<InputField>();
		Button button = go.GetComponent<Button>();
		// For a button the image is taken from button.image rather than searched on the object.
		Image image = button != null ? button.image : go.GetComponent<Image>();
		SpriteRenderer spriteRenderer = go.GetComponent<SpriteRenderer>();
		Slider slider = go.GetComponent<Slider>();
		if (text != null) parts.Add("text \"" + text.text + "\"");
		if (field != null) parts.Add("text \"" + field.text + "\"");
		// An Image's sprite wins over a SpriteRenderer's. If the Image has no sprite, the renderer
		// is not consulted and no sprite is printed.
		Sprite sprite = image != null ? image.sprite : spriteRenderer != null ? spriteRenderer.sprite : null;
		if (sprite != null) parts.Add("sprite " + sprite.name);
		if (image != null && !image.enabled) parts.Add("image disabled");
		// Printed with the invariant culture as value and maximum, such as "value 3/10".
		if (slider != null) parts.Add("value " + slider.value.ToString(CultureInfo.InvariantCulture) + "/" + slider.maxValue.ToString(CultureInfo.InvariantCulture));
		if (button != null && !button.interactable) parts.Add("not interactable");
		Console.WriteLine(go.name + ": " + string.Join(", ", parts));
	}
}
