/*
 * Runs one level of the game, with all state shared through the static Params and Settings. Start
 * picks the level number for the chosen pack, has Params load it, places the balls already on the
 * circle and a numbered queue below it, and shows the figure for the level's type. Each click then
 * moves the queue up one slot and shoots the top ball to INIT_POS. Update switches the rotation
 * speed on timers and checks for failure (Params.isStop without isPassed) or a pass. Either case
 * starts failedSched, whose delayed closedLevel flag makes Update save progress and load the
 * passed or failed scene.
 */
using UnityEngine;
using System.Collections;

public class GameController : MonoBehaviour {

	public GameObject ballPrefab;
	public GameObject mainCamera;
	public GameObject mainCircleText;
	public GameObject man1;
	public GameObject man2;
	public GameObject man3;

	/// <summary>
	/// The point a shot ball travels to and the position the pre-placed balls spawn at.
	/// </summary>
	private static Vector3 INIT_POS = new Vector3(0, 25, 0);
	private static float Y_STEP = 13;
	private static float Y_QUEUE_MAX = 0;


	private float rotateTime;
	private int currentBall;
	private GameObject[] balls;

	private static float BALL_QUEUE_MOVE_SPEED = 200;
	private static float BALL_MOVE_SPEED = 400;
	
	private static Color FAILED_COLOR = new Color(200f/255, 99f/255, 99f/255);
	private static Color PASSED_COLOR = new Color(87f/255, 204f/255, 175f/255);

	private CircleController latestBallScript;

	private AudioSource injectSound;
	private AudioSource passSound;
	private AudioSource failSound;
	private AudioSource bgMusic;

	private bool isPlayFailed;

	private int currLevel;

	void Awake() {
		// Destroy admob banner
		AdmobUtils.destroyBanner();
	}

	void OnDestroy() {
		AdmobUtils.showAdmobBanner();
	}

	// Use this for initialization
	void Start () {
		Application.targetFrameRate = 60;

		//根据用户选择的类别来设置当前关卡值
		currLevel = Settings.currentPack == 1 ? Settings.currentLevel : Settings.currentLevel2;
		Params.init(currLevel);

		// Init ball
		if (Params.initBallNum > 0) {
			// The pre-placed balls are spread evenly around the circle, for example 10 balls give
			// 36 degrees each.
			float rotationStep =  360f/Params.initBallNum;

			for (int i = 0; i < Params.initBallNum; i++) {

				GameObject initBall = (GameObject) Instantiate(ballPrefab, 
				                                               INIT_POS,
				                                           	   Quaternion.Euler(0, 0, i * rotationStep));
				CircleController script = initBall.GetComponent<CircleController>();
				script.doRun();

				//level 3 or level 4
				if (Params.mode == 2 || Params.mode == 3) {
					script.doFlick();
				}
			}
		}
		
		// Init balls
		balls = new GameObject[Params.ballNum];

		// Indices run from the queue top down: with 3 balls, balls[2] sits at y 0, balls[1] at -13
		// and balls[0] at -26. The labels are i+1, so the first ball shot shows the highest
		// number.
		for (int i = balls.Length-1; i >= 0; i--) {
			Vector3 ballPos = new Vector3(0, Y_QUEUE_MAX - (balls.Length - 1 - i) * Y_STEP, 0);
			balls[i] = (GameObject) Instantiate(ballPrefab, ballPos, ballPrefab.transform.rotation);
			CircleController script = balls[i].GetComponent<CircleController>();
			script.setText("" + (i + 1));
		}

		// Set man rotate
		if (Params.type == 1) {
			man1.SetActive(true);
		} else if (Params.type == 2) {
			man2.SetActive(true);
		} else if (Params.type == 3) {
			man3.SetActive(true);
		} else if (Params.type == 4) {
			man1.SetActive(true);
			StartCoroutine(rotateMan(man1));
		} else if (Params.type == 5) {
			man3.SetActive(true);
			StartCoroutine(rotateMan(man3));
		}


		mainCircleText.GetComponent<TextMesh>().text = "" + currLevel;

		// Shooting starts from the top of the queue and counts down to index 0.
		currentBall = balls.Length -1;

		// balls[0] is the last ball to be shot, so the level is passed once its script reports
		// running.
		latestBallScript = balls[0].GetComponent<CircleController>();

		// Start needs at least four AudioSource components on this object, in the order inject,
		// pass, fail and background music, or the indexing throws.
		AudioSource[] sources = GetComponents<AudioSource>();
		injectSound = sources[0];
		passSound = sources[1];
		failSound = sources[2];
		bgMusic = sources[3];

		isPlayFailed = false;

		Settings.playBgMusic(bgMusic);
	}
	
	// Update is called once per frame
	void Update () {
		// HandAndroid menu back
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Application.LoadLevel (Settings.MENU);
			return;
		}

		// Each speed is held for its own time before switching. With the Level defaults, that is 3
		// s at 50, then 3 s at 100, and so on.
		if (Params.rotateSpeed == Params.rotateSpeed_1) {
			if (rotateTime >= Params.rotateTime_1) {
				rotateTime = 0;
				Params.rotateSpeed = Params.rotateSpeed_2;
			}
		} else {
			if (rotateTime >= Params.rotateTime_2) {
				rotateTime = 0;
				Params.rotateSpeed = Params.rotateSpeed_1;
			}
		}

		rotateTime += Time.deltaTime;

		// Check ball
		if (Input.GetMouseButtonDown(0)) {

			// Fix index bug
			if (currentBall < 0) {
				return;
			}

			// Play inject sound
			if (!Params.isStop) {
				Settings.playSound(injectSound);
			}
			
			// Move balls
			for (int j = 0; j < currentBall ; j++) {
				// Each queued ball moves to the slot of the ball above it. Time is distance over
				// speed, so one 13-unit step takes 0.065 s.
				float queueSpeedTime = (balls[j + 1].transform.localPosition.y -
				                   balls[j].transform.localPosition.y) / BALL_QUEUE_MOVE_SPEED;
				StartCoroutine(MoveObject(balls[j],
				                          balls[j].transform.localPosition,
				                          balls[j + 1].transform.localPosition,
				                          queueSpeedTime));
			}

			// A ball shot from the queue top at y 0 travels 25 units at 400, which takes 0.0625 s.
			float shootTime = (INIT_POS.y - balls[currentBall].transform.localPosition.y) / BALL_MOVE_SPEED;
			StartCoroutine(MoveObject(balls[currentBall],
			                          balls[currentBall].transform.localPosition,
			                          INIT_POS,
			                          shootTime,
			                          true));

			currentBall--;
		}

		if (Params.isStop && !Params.isPassed) {
			// This block runs on every stopped frame, so the flag keeps the music change and the
			// fail sound to the first time.
			if (!isPlayFailed) {
				isPlayFailed = true;

				Settings.stopBgMusic(bgMusic);
				Settings.playSound(failSound);
			}

			//disable man
			if (man1.activeSelf) {
				man1.SetActive(false);
			}

			if (man2.activeSelf) {
				man2.SetActive(false);
			}

			if (man3.activeSelf) {
				man3.SetActive(false);
			}

			StartCoroutine(failedSched(0.5f));
		}

		// Check game over
		if (latestBallScript.isRuning() && !Params.isStop) {
			Settings.stopBgMusic(bgMusic);
			Settings.playSound(passSound);

			//disable man
			if (man1.activeSelf) {
				man1.SetActive(false);
			}

			if (man2.activeSelf) {
				man2.SetActive(false);
			}

			if (man3.activeSelf) {
				man3.SetActive(false);
			}

			Params.isStop = true;
			Params.isPassed = true;
			StartCoroutine(failedSched(0.5f));
		}

		// Check Level
		if (Params.closedLevel) {

			AdmobUtils.showInterstitialByPlayCount();

			if (Params.isPassed) {
				// 更新当前的关卡
				if (Settings.currentPack == 1) {
					Settings.currentLevel++;

					// Advancing past the last level wraps back to level 1.
					if (Settings.currentLevel > Settings.TOTAL_LEVEL) {
						Settings.currentLevel = 1;
					}

					// passLevel only grows, so replaying an earlier level never lowers the saved
					// record.
					if (Settings.passLevel < Settings.currentLevel) {
						//更新当前的通关历史纪录
						Settings.passLevel = Settings.currentLevel;
						Settings.savePassLevel();
					}

				} else {
					Settings.currentLevel2++;

					if (Settings.currentLevel2 > Settings.TOTAL_LEVEL) {
						Settings.currentLevel2 = 1;
					}
					
					if (Settings.passLevel2 < Settings.currentLevel2) {
						//更新当前的通关历史纪录
						Settings.passLevel2 = Settings.currentLevel2;
						Settings.savePassLevel();
					}
				}
				
				Settings.saveCurrentLevel();
				
				Application.LoadLevel (Settings.PASSED);
			} else {
				Application.LoadLevel (Settings.FAILED);
			}
		}
	}

	private IEnumerator MoveObject(GameObject go,
	                              Vector3 source, 
	                              Vector3 target, 
	                              float overTime,
	                              bool isShowLine = false) {
		
		float startTime = Time.time;
		// Moves end early if the game stops. An overTime of zero skips the loop, so the Lerp never
		// divides by zero.
		while (Time.time < startTime + overTime && !Params.isStop) {
			go.transform.localPosition = Vector3.Lerp(source, target, (Time.time-startTime)/overTime);
			yield return null;
		}


		// The ball snaps exactly onto the target only when the game is still running.
		if (!Params.isStop) {
			go.transform.localPosition = target;

			// isShowLine
			if (isShowLine) {
				CircleController script = go.GetComponent<CircleController>();
				script.doRun();

				// In modes 1 and 3, each ball that lands reverses the shared rotation direction.
				if (Params.mode == 1 || Params.mode == 3) {
					Params.direct = -Params.direct;
				}
			}
		}
	}

	/// <summary>
	/// Waits overTime seconds before flagging game over and closing the level, so the pass or fail
	/// sound and state can show first.
	/// </summary>
	private IEnumerator failedSched(float overTime) {

		float startTime = Time.time;
		while (Time.time < startTime + overTime) {
			yield return null;
		}

		Params.isGameOver = true;
		Params.closedLevel = true;
		
	}

	private IEnumerator rotateMan(GameObject man) {
		while (!Params.isStop) {
			// The turn per frame scales with deltaTime, so the speed holds at any frame rate. The
			// turn also follows the live Params.rotateSpeed and direct, so speed switches and
			// reversals show at once.
			man.transform.Rotate(Vector3.back * (-Params.rotateSpeed * Params.direct) * Time.deltaTime, Space.Self);
			yield return null;
		}
	}
}
