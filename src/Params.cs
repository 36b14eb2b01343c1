using UnityEngine;

public class Params {
	// The level being played, copied from its Level
	public static int type;
	public static int mode;
	public static float rotateTime_1;
	public static float rotateSpeed_1;
	public static float rotateTime_2;
	public static float rotateSpeed_2;
	public static int initBallNum;
	public static int ballNum;

	// Play state
	public static float rotateSpeed;
	public static int direct = 1;
	public static bool isStop;
	public static bool isPassed;
	public static bool isGameOver;
	public static bool closedLevel;

	/// <summary>
	/// Loads level n of the current pack and clears the play state. Speeds rise with the level; the
	/// figure types, and in pack 2 the modes, come round within the first levels.
	/// </summary>
	public static void init(int n) {
		Level level = new Level(40 + n / 2, 80 + n / 2, 3, 2, 2 + n % 4, 6 + n % 6, (n - 1) % 6, Settings.currentPack == 1 ? 0 : (n - 1) / 6 % 4);
		type = level.type;
		mode = level.mode;
		rotateTime_1 = level.rotateTime_1;
		rotateSpeed_1 = level.rotateSpeed_1;
		rotateTime_2 = level.rotateTime_2;
		rotateSpeed_2 = level.rotateSpeed_2;
		initBallNum = level.initBallNum;
		ballNum = level.ballNum;

		rotateSpeed = rotateSpeed_1;
		direct = 1;
		isStop = false;
		isPassed = false;
		isGameOver = false;
		closedLevel = false;
	}
}
