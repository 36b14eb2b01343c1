/*
 * Builds the ChooseLevel and Game scenes from plain GameObjects. Each method opens a fresh Host
 * scene, makes the objects the scripts expect and wires them into the controllers' public fields.
 * Templates such as the level button and the ball are left inactive, so only their copies take
 * part.
 */
using UnityEngine;

/// <summary>
/// Builds the two scenes that have scripts, as their scene files would, from blank placeholders.
/// </summary>
public class Scenes {
	public static void choose() {
		Host.open("ChooseLevel");
		GameObject board = new GameObject("board");

		GameObject levelBt = button("levelBt", 0, 0);
		// Inactive, so the template itself is neither listed, hit by a tap nor counted by the
		// tests' buttons().
		levelBt.SetActive(false);
		levelBt.AddComponent<LevelButtonController>().text = text("text", levelBt, 0);

		ChooseLevelController chooser = new GameObject("chooser").AddComponent<ChooseLevelController>();
		chooser.gameObject.AddComponent<AudioSource>();
		chooser.levelBtPrefab = levelBt;
		chooser.board = board;
		chooser.previewBt = button("previewBt", -30, -50);
		chooser.homeBt = button("homeBt", 0, -50);
		chooser.nextBt = button("nextBt", 30, -50);
	}

	public static void game() {
		Host.open("Game");
		GameObject ball = sprite("ball", 0, 0);
		ball.SetActive(false);
		CircleCollider2D circle = ball.AddComponent<CircleCollider2D>();
		circle.radius = 3;
		// The hit circle sits 30 below the ball's pivot and turns with it: at a turn of 90 the
		// offset (0, -30) becomes (30, 0).
		circle.offset = new Vector2(0, -30);
		CircleController script = ball.AddComponent<CircleController>();
		script.text = text("text", ball, -30);
		script.line = sprite("line", 0, -15);
		// The parent setter keeps the world position, so the line stays 15 below the ball's pivot,
		// halfway to the hit circle.
		script.line.transform.parent = ball.transform;
		script.line.SetActive(false);

		GameController game = new GameObject("game").AddComponent<GameController>();
		for (int i = 0; i < 4; i++) {
			// inject, pass, fail, music
			game.gameObject.AddComponent<AudioSource>();
		}
		game.ballPrefab = ball;
		game.mainCamera = new GameObject("camera");
		game.mainCircleText = text("mainCircleText", null, 25);
		game.man1 = sprite("man1", 0, 25);
		game.man2 = sprite("man2", 0, 25);
		game.man3 = sprite("man3", 0, 25);
		game.man1.SetActive(false);
		game.man2.SetActive(false);
		game.man3.SetActive(false);
	}

	private static GameObject sprite(string name, float x, float y) {
		GameObject go = new GameObject(name);
		go.AddComponent<SpriteRenderer>();
		go.transform.position = new Vector3(x, y, 0);
		return go;
	}

	private static GameObject button(string name, float x, float y) {
		GameObject go = sprite(name, x, y);
		// Each button takes taps within a 10 by 10 box around its position.
		go.AddComponent<BoxCollider2D>().size = new Vector2(10, 10);
		return go;
	}

	private static GameObject text(string name, GameObject parent, float y) {
		GameObject go = new GameObject(name);
		go.AddComponent<TextMesh>();
		// The local position is set after parenting, so y is measured from the parent; a null
		// parent leaves the text at top level.
		go.transform.parent = parent?.transform;
		go.transform.localPosition = new Vector3(0, y, 0);
		return go;
	}
}
