using UnityEngine;
using System.Collections;

public class CircleController : MonoBehaviour {
	public GameObject text;
	public GameObject line;

	private bool isRun;

	public void setText(string num) {
		text.GetComponent<TextMesh>().text = num;
	}

	/// <summary>
	/// Shows the line to the circle; from then on the ball turns with the circle.
	/// </summary>
	public void doRun() {
		line.SetActive(true);
		isRun = true;
	}

	public bool isRuning() {
		return isRun;
	}

	public void doFlick() {
		StartCoroutine(flick(0.5f));
	}

	void Update() {
		if (isRun && !Params.isStop) {
			transform.Rotate(Vector3.back * (-Params.rotateSpeed * Params.direct) * Time.deltaTime, Space.Self);
		}
	}

	// A ball that touches another stops play
	void OnTriggerEnter2D(Collider2D other) {
		Params.isStop = true;
	}

	/// <summary>
	/// Hides and shows the ball every overTime seconds until play stops, then leaves it shown.
	/// </summary>
	private IEnumerator flick(float overTime) {
		SpriteRenderer sprite = GetComponent<SpriteRenderer>();
		while (!Params.isStop) {
			float startTime = Time.time;
			while (Time.time < startTime + overTime && !Params.isStop) {
				yield return null;
			}
			sprite.enabled = !sprite.enabled;
		}
		sprite.enabled = true;
	}
}
