using System;

/// <summary>Reads commands from standard input until it ends; the first argument is the PlayerPrefs folder.</summary>
public static class Program
{
	public static void Main(string[] args)
	{
		Host host = Host.Start(args.Length > 0 ? args[0] : UnityEngine.Application.persistentDataPath);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string output = host.Do(line);
			if (output != "") Console.WriteLine(output);
		}
	}
}
