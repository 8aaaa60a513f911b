// The engine's part of running the game: loads level 0 and steps the frames on typed commands.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Game
{
	/// <summary>
	/// Numbers are read and printed with the invariant culture, so "0.5" means the same on any
	/// machine.
	/// </summary>
	static readonly CultureInfo invariant = CultureInfo.InvariantCulture;

	/// <summary>Loads level 0 with its PlayerPrefs kept in prefsFile.</summary>
	public static void Start(string prefsFile)
	{
		// This is set before the level is built, so anything the first frame reads from
		// PlayerPrefs comes from this file; setting it also drops values already read.
		PlayerPrefs.file = prefsFile;
		Engine.Load(Level.Build);
		// One frame runs at once, which wakes and starts the level's scripts before the first
		// command.
		Engine.Step();
	}

	static float Number(string text) => float.Parse(text, invariant);

	/// <summary>
	/// "true" and "false" become a bool and anything else a float; Engine.Call converts the float
	/// to the method's parameter type, so "3" reaches an int parameter as 3.
	/// </summary>
	static object Argument(string text) => text == "true" || text == "false" ? bool.Parse(text) : (object)Number(text);

	/// <summary>Runs one command line; false once the game has quit.</summary>
	public static bool Run(string line)
	{
		// Text after '#' is dropped and repeated spaces are ignored, so "wait 2  # pause" gives
		// [wait, 2] and a blank line steps nothing.
		var words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return true;
		switch (words[0])
		{
			case "wait":
				// Engine.Run rounds the seconds to whole frames of 1/30 s, so "wait 1" steps 30
				// frames.
				Engine.Run(Number(words[1]));
				break;
			case "tap":
				// The touch lasts exactly one Step, at the screen's horizontal centre (240) and
				// the given y.
				Input.released = new Touch { position = new Vector2(Screen.width / 2f, Number(words[1])) };
				Engine.Step();
				Input.released = null;
				break;
			case "key":
				Input.keys.Add(words[1]);
				if (words.Length > 2)
					Engine.Run(Number(words[2]));
				else
					Engine.Step();
				Input.keys.Clear();
				break;
			case "send":
				var receiver = Engine.Find(words[1]);
				if (Engine.IsActive(receiver))
					receiver.SendMessage(words[2], words.Length > 3 ? Argument(words[3]) : null);
				break;
			case "hit":
				// Both names need an enabled collider on an active object; then each side gets
				// OnTriggerEnter with the other's collider, and otherwise nothing is sent.
				var colliders = new[] { Touching(words[1]), Touching(words[2]) };
				if (colliders.All(c => c))
				{
					colliders[0].gameObject.SendMessage("OnTriggerEnter", colliders[1]);
					colliders[1].gameObject.SendMessage("OnTriggerEnter", colliders[0]);
				}
				break;
			case "bump":
				Touching(words[1])?.gameObject.SendMessage("OnCollisionEnter", new Collision { relativeVelocity = new Vector3(Number(words[2]), 0, 0) });
				break;
			case "show":
				// Words after show are joined back together, so a name with spaces such as "Main
				// Camera" works.
				Console.WriteLine(words.Length > 1 ? Show(string.Join(" ", words.Skip(1))) : Show());
				break;
			case "prefs":
				foreach (var entry in PlayerPrefs.entries)
					Console.WriteLine(string.Format(invariant, "{0}={1}", entry.Key, entry.Value));
				break;
			case "quit":
				// Every script gets OnApplicationQuit, and false tells the caller to stop reading
				// commands.
				Engine.Broadcast("OnApplicationQuit");
				return false;
			default:
				Console.WriteLine("unknown command: " + words[0]);
				break;
		}
		return true;
	}

	/// <summary>The enabled collider of the active object of that name: only such an object touches.</summary>
	static Collider Touching(string name)
	{
		var touching = Engine.Find(name);
		var collider = Engine.IsActive(touching) ? (Collider)touching.GetComponent(typeof(Collider)) : null;
		return collider && collider.enabled ? collider : null;
	}

	static string Show(string name)
	{
		var shown = Engine.Find(name);
		if (!shown)
			return name + ": gone";
		var t = shown.transform;
		return string.Format(invariant, "{0} active={1} pos={2} euler={3} scale={4}", name, Engine.IsActive(shown).ToString().ToLower(), t.position, t.rotation.eulerAngles, t.localScale);
	}

	static string Show()
	{
		// Objects come in creation order, each giving up to three lines; newlines in label text
		// are escaped so every entry stays on one line.
		var lines = Engine.Objects.Where(Engine.IsActive).SelectMany(o => new[]
		{
			o.GetComponent(typeof(UILabel)) is UILabel label ? o.name + ": " + label.text.Replace("\n", "\\n") : null,
			o.GetComponent(typeof(UISlider)) is UISlider slider ? o.name + ": slider " + slider.sliderValue.ToString("0.##", invariant) : null,
			o.GetComponent(typeof(UISprite)) is UISprite sprite ? o.name + ": sprite " + sprite.spriteName : null,
		}).Where(l => l != null).ToList();
		var music = BGM.musicAudio;
		if (music)
			lines.Add(string.Format(invariant, "music: {0} volume {1:0.00} {2}", music.clip ? music.clip.name : "none", music.volume, music.isPlaying ? "playing" : "stopped"));
		return string.Join(Environment.NewLine, lines);
	}
}
