using System;
using UnityEngine;

/// <summary>
/// The start: registers the scenes, loads Preload and runs the game on commands read from standard
/// input, one a line, until quit or the end of the input (which closes the game like quit).
/// </summary>
public static class Program
{
	public static void Main()
	{
		Scenes.Register();
		Engine.LoadScene("Preload");
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			Console.WriteLine("> " + line);
			if (!Commands.Run(line)) break;
		}
		if (!Engine.QuitRequested) Application.Quit();
	}
}
