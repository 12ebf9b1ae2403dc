/*
 * Drives the game from standard input: Main loads Title, then for each "N KEY..." line holds just
 * those keys for N frames and prints the line Status builds from the frame count, level, active
 * Texts, Bar and Ball positions, block count and the sounds played since the last status.
 */
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: loads Title, then reads "N KEY…" lines from standard input, holds those keys for N
/// frames and prints a status line after each.
/// </summary>
public static class Program {

	public static void Main() {
		Scenes.Register();
		// Register must come first, because LoadLevel outside a frame builds the scene at once
		// from Application.scenes.
		Application.LoadLevel("Title");
		string line;
		while((line = Console.ReadLine()) != null) {
			string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			int frames;
			if(words.Length == 0 || !int.TryParse(words[0], out frames)) {
				Console.WriteLine("expected: N KEY...");
				continue;
			}
			Input.held.Clear();
			for(int i = 1; i < words.Length; i++) {
				Input.held.Add(words[i]);
			}
			// An N of 0 only changes the held keys and prints the status.
			for(int i = 0; i < frames; i++) {
				Application.RunFrame();
				if(Application.quitRequested) {
					Console.WriteLine("quit");
					return;
				}
			}
			Console.WriteLine(Status());
		}
	}

	static string Position(string name) {
		GameObject go = GameObject.Find(name);
		if(go == null) {
			return "";
		}
		// Invariant culture keeps a dot as the decimal mark; only x and z are printed, and a
		// missing or inactive object adds nothing.
		return string.Format(CultureInfo.InvariantCulture, " | {0}=({1:F2}, {2:F2})", name, go.transform.position.x, go.transform.position.z);
	}

	public static string Status() {
		StringBuilder status = new StringBuilder("frame " + Application.frameCount + " " + Application.loadedLevelName);
		foreach(Text text in Scenes.texts) {
			if(text != null && text.gameObject.activeInHierarchy) {
				status.Append(" | " + text.gameObject.name + "=" + text.text);
			}
		}
		status.Append(Position("Bar") + Position("Ball"));
		if(Application.loadedLevelName == "TestProject") {
			status.Append(" | blocks=" + CoreController.stageBlockCount);
		}
		status.Append(" | sounds=" + string.Join(",", AudioSource.played));
		AudioSource.played.Clear();
		return status.ToString();
	}
}
