/*
 * Runs one scene from the command line. The first argument picks which scene Scenes builds and the
 * second sets the pack. Each typed line then becomes a tap, an Escape key or a run of frames
 * through Host, and show prints the scene's state after it. Reading stops once the scene changes
 * or input ends.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: builds a scene and runs it frame by frame on typed lines, printing what the screen
/// would show after each.
/// </summary>
public class Program {
	public static int Main(string[] args) {
		// With no argument or an unknown one, the program prints usage and exits with 1 before any
		// scene is built.
		if (args.Length == 0 || (args[0] != "choose" && args[0] != "game")) {
			Console.WriteLine("usage: choose|game [pack], then lines: tap [X Y], back, wait S");
			return 1;
		}
		// The menu scene, not in this code, chooses the pack
		Settings.currentPack = args.Length > 1 ? int.Parse(args[1]) : 1;
		if (args[0] == "game") {
			Scenes.game();
		} else {
			Scenes.choose();
		}
		string scene = Application.loadedLevelName;
		// One frame runs first, so Awake and Start have run before the first printout.
		Host.frame();
		show(scene);
		string line;
		// A scene load takes effect at the end of a frame, so the loop ends right after the line
		// whose action changed the scene name.
		while (Application.loadedLevelName == scene && (line = Console.ReadLine()) != null) {
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			float x = 0, y = 0, seconds;
			// A bare "tap" taps at (0, 0), the values x and y start with. && binds tighter than
			// ||, so the number checks apply only to the three-word form.
			if (line.Trim() == "tap" || words.Length == 3 && words[0] == "tap" && float.TryParse(words[1], out x) && float.TryParse(words[2], out y)) {
				Host.press(x, y);
				Host.release(x, y);
			} else if (line.Trim() == "back") {
				Host.key(KeyCode.Escape);
			} else if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], out seconds)) {
				Host.run(seconds);
			} else {
				Console.WriteLine("unknown: " + line);
				// continue skips the printout for a line that did nothing.
				continue;
			}
			show(scene);
		}
		return 0;
	}

	private static void show(string scene) {
		Console.WriteLine("> scene " + Application.loadedLevelName + "; pack 1: level " + Settings.currentLevel + ", open to " + Settings.passLevel
			+ "; pack 2: level " + Settings.currentLevel2 + ", open to " + Settings.passLevel2);
		foreach (GameObject go in Host.objects.Where(go => go.activeInHierarchy)) {
			SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
			TextMesh text = go.GetComponent<TextMesh>();
			// An object is listed if it has an enabled sprite or a TextMesh, so a sprite hidden by
			// blinking drops out of the list.
			if (sprite != null && sprite.enabled || text != null) {
				Vector3 p = go.transform.position;
				Color c = text != null ? text.color : sprite.color;
				Console.WriteLine("  {0} {1}at ({2:0.#}, {3:0.#}) turn {4:0}, colour ({5:0.##}, {6:0.##}, {7:0.##})",
					go.name, text != null ? "\"" + text.text + "\" " : "", p.x, p.y, go.transform.rotation.eulerAngles.z, c.r, c.g, c.b);
			}
		}
	}
}
