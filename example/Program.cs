using System;
using System.IO;

/// <summary>Reads commands from standard input until it ends; the first argument is the PlayerPrefs folder.</summary>
public static class Program
{
	public static void Main(string[] args)
	{
		string prefs = args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".musicplayer");
		Host host = Host.Start(prefs);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string output = host.Do(line);
			if (output != "") Console.WriteLine(output);
		}
	}
}
