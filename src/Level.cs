/*
 * Serializable data for one level. It holds two rotation speeds, each with the time it lasts, the
 * number of balls already on the circle and in the queue, and the type and mode values that choose
 * the figure and the play rules. The shorter constructors set type and mode to 0.
 */
using UnityEngine;

[System.Serializable]
public class Level {
	public int type;
	public int mode;
	public float rotateTime_1 = 3;//速度1的匹配时间
	public float rotateSpeed_1 = 50;
	public float rotateTime_2 = 3;//速度2的匹配时间
	public float rotateSpeed_2 = 100;
	public int initBallNum = 10;
	public int ballNum = 10;

	/// <summary>
	/// All three constructors overwrite every field, so the field initializers give no defaults to
	/// objects built through them.
	/// </summary>
	public Level(float rotateSpeed1, float rotateSpeed2, float rotateTime1, float rotateTime2, int initBallNum, int ballNum) {
		this.rotateSpeed_1 = rotateSpeed1;
		this.rotateSpeed_2 = rotateSpeed2;
		this.rotateTime_1 = rotateTime1;
		this.rotateTime_2 = rotateTime2;
		this.initBallNum = initBallNum;
		this.ballNum = ballNum;
		this.type = 0;
		this.mode = 0;
	}

	//增加类型字段
	public Level(float rotateSpeed1, float rotateSpeed2, float rotateTime1, float rotateTime2, int initBallNum, int ballNum, int type) {
		this.rotateSpeed_1 = rotateSpeed1;
		this.rotateSpeed_2 = rotateSpeed2;
		this.rotateTime_1 = rotateTime1;
		this.rotateTime_2 = rotateTime2;
		this.initBallNum = initBallNum;
		this.ballNum = ballNum;
		this.type = type;
		this.mode = 0;
	}

	//再增加玩法字段
	public Level(float rotateSpeed1, float rotateSpeed2, float rotateTime1, float rotateTime2, int initBallNum, int ballNum, int type, int mode) {
		this.rotateSpeed_1 = rotateSpeed1;
		this.rotateSpeed_2 = rotateSpeed2;
		this.rotateTime_1 = rotateTime1;
		this.rotateTime_2 = rotateTime2;
		this.initBallNum = initBallNum;
		this.ballNum = ballNum;
		this.type = type;
		this.mode = mode;
	}
}
