/*
 * Drives one level-select button. It shows the level number and can either grey the button out and
 * switch off its 2D collider, or tint it red as the current level.
 */
using UnityEngine;

public class LevelButtonController : MonoBehaviour {
	public GameObject text;
	private static Color DISBLE_COLOR = new Color(145f/255, 145f/255, 145f/255);
	private static Color CURRENT_COLOR = new Color(1, 0, 0);
	public void setText(int num) {
		text.GetComponent<TextMesh>().text = "" + num;
	}

	public void setDisable() {
		GetComponent<SpriteRenderer>().color = DISBLE_COLOR;
		text.GetComponent<TextMesh>().color = DISBLE_COLOR;
		collider2D.enabled = false;
	}

	public void setCurrentLevel() {
		GetComponent<SpriteRenderer> ().color = CURRENT_COLOR;
		text.GetComponent<TextMesh> ().color = CURRENT_COLOR;
	}
}
