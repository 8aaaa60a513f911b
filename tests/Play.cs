using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the example does and runs its commands, returning what they print.</summary>
static class Play
{
	static readonly string prefsFile = Path.Combine(Path.GetTempPath(), "game-tests-prefs.txt");

	/// <summary>Level 0 from fresh prefs, with these "key int value" lines saved beforehand.</summary>
	public static string Start(params string[] prefs)
	{
		File.WriteAllLines(prefsFile, prefs);
		return Capture(() => Game.Start(prefsFile));
	}

	public static string Run(params string[] commands) => Capture(() =>
	{
		foreach (var command in commands)
			Game.Run(command);
	});

	static string Capture(Action action)
	{
		var output = new StringWriter();
		var console = Console.Out;
		Console.SetOut(output);
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(console);
		}
		return output.ToString().Replace("\r", "");
	}

	public static string Saved => File.ReadAllText(prefsFile);
	public static GameObject Find(string name) => Engine.Find(name);
	public static T Get<T>(string name) where T : Component => (T)Find(name).GetComponent(typeof(T));
	public static Vector3 At(string name) => Find(name).transform.position;
	public static float Life => Get<UISlider>("LifeSlider").sliderValue;

	/// <summary>Every stage up to 15 cleared.</summary>
	public static string[] AllCleared()
	{
		var lines = new string[15];
		for (int i = 0; i < 15; i++)
			lines[i] = "StageClear" + (i + 1) + " int 1";
		return lines;
	}

	/// <summary>Safe grabs, one every two seconds.</summary>
	public static string Grabs(int count)
	{
		var output = "";
		for (int i = 0; i < count; i++)
			output += Run("tap 400", "wait 2");
		return output;
	}
}
