using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the example does (its scene builders, then Preload) in a fresh data folder,
/// drives it with the example's commands and captures what it prints.
/// </summary>
public sealed class GameRun : IDisposable
{
	public readonly string DataDir;
	private readonly StringWriter output = new StringWriter();
	private readonly TextWriter console = Console.Out;

	public GameRun(string dataDir = null)
	{
		Engine.Reset();
		OnePF.OpenIAB.Reset();
		DataDir = dataDir ?? Directory.CreateTempSubdirectory("duel-test").FullName;
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
		Application.isEditor = false;
		Application.systemLanguage = SystemLanguage.English;
		UnityEngine.Random.InitState(7);
		Console.SetOut(output);
		Scenes.Register();
		Engine.LoadScene("Preload");
	}

	/// <summary>Runs the example's commands, one a line.</summary>
	public GameRun Do(params string[] commands)
	{
		foreach (string command in commands) Commands.Run(command);
		return this;
	}

	public string Output { get { return output.ToString(); } }

	public T Get<T>(string objectName) { return Engine.Find(objectName).GetComponent<T>(); }

	/// <summary>Ends the game as a quit would (saves happen); a new GameRun on DataDir starts it again.</summary>
	public void Dispose()
	{
		string errors = string.Join("\n", Engine.Errors);
		Engine.Reset();
		Console.SetOut(console);
		Assert.True(errors.Length == 0, errors);
	}
}
