using System;
using System.IO;

/// <summary>
/// One run of the game's host on its own data folder, driven by the console commands.
/// </summary>
public class Session
{
	public readonly string DataPath;

	public Session(string dataPath = null)
	{
		DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "mathbattle-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(DataPath);
		GameHost.Boot(DataPath);
	}

	public string Do(params string[] commands)
	{
		StringWriter output = new StringWriter();
		foreach (string command in commands)
			GameHost.Execute(command, output);
		return output.ToString();
	}
}
