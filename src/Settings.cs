/*
 * Holds each pack's current and highest open level in static fields read from PlayerPrefs on first
 * use, with 1 when a key is missing. It writes them back a pair at a time and flushes the store.
 * The other members are fixed scene names and direct calls on AudioSource.
 */
using UnityEngine;

public class Settings {
	public static int TOTAL_LEVEL = 140;

	public static string MENU = "Menu";
	public static string PASSED = "Passed";
	public static string FAILED = "Failed";

	// The pack the player chose: the menu scene sets it
	public static int currentPack = 1;

	public static int currentLevel = PlayerPrefs.GetInt("currentLevel", 1);
	public static int currentLevel2 = PlayerPrefs.GetInt("currentLevel2", 1);
	public static int passLevel = PlayerPrefs.GetInt("passLevel", 1);
	public static int passLevel2 = PlayerPrefs.GetInt("passLevel2", 1);

	public static void saveCurrentLevel() {
		PlayerPrefs.SetInt("currentLevel", currentLevel);
		PlayerPrefs.SetInt("currentLevel2", currentLevel2);
		PlayerPrefs.Save();
	}

	public static void savePassLevel() {
		PlayerPrefs.SetInt("passLevel", passLevel);
		PlayerPrefs.SetInt("passLevel2", passLevel2);
		PlayerPrefs.Save();
	}

	public static void playSound(AudioSource sound) {
		sound.Play();
	}

	public static void playBgMusic(AudioSource music) {
		music.Play();
	}

	public static void stopBgMusic(AudioSource music) {
		music.Stop();
	}
}
