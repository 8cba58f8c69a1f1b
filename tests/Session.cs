using System;
using System.IO;
using System.Linq;
using UnityEngine;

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

	// The text of the active label NAME in `show`, or null when there is none.
	public string Label(string name)
	{
		string prefix = "label " + name + ": ";
		string line = Do("show").Split('\n').Select(l => l.TrimEnd('\r')).FirstOrDefault(l => l.StartsWith(prefix));
		return line == null ? null : line.Substring(prefix.Length);
	}

	// Answers the parental gate's sum ("43 - 33 = ?") right.
	public void PassGate()
	{
		string[] terms = Label("GateQuestionText").Split(' ');
		int a = int.Parse(terms[0]), b = int.Parse(terms[2]);
		Do("type GateAnswer " + (terms[1] == "+" ? a + b : a - b), "click GateSubmitButton", "wait 1");
	}

	// The first object named NAME, active or not.
	public static GameObject Find(string name)
	{
		return EngineHost.AllGameObjects().First(go => go.name == name);
	}

	// Whether a shown statement such as "7 × 12 = 84" is true.
	public static bool IsTrue(string statement)
	{
		string[] sides = statement.Split('=');
		string[] terms = sides[0].Trim().Split(' ');
		int a = int.Parse(terms[0]), b = int.Parse(terms[2]);
		if (terms[1] == "÷" && (b == 0 || a % b != 0))
			return false;
		int result = terms[1] == "+" ? a + b : terms[1] == "-" ? a - b : terms[1] == "×" ? a * b : a / b;
		return result == int.Parse(sides[1].Trim());
	}
}
