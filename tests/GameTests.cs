/*
 * Drives the two scenes that Scenes builds through Host, frame by frame. It checks the scene name,
 * Settings, Params, PlayerPrefs and the active objects. Each test first writes the pack and the
 * saved progress through progress, then builds a scene and runs one frame so its scripts have had
 * Awake and Start. All of this state is static or saved to PlayerPrefs, so every test sets it
 * afresh and the tests run one at a time.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The game keeps its state in static fields
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests {
	/// <summary>
	/// The gap between level buttons, 38 * 2 / 6 ≈ 12.67, so seven columns span x from -38 to 38.
	/// </summary>
	static float STEP = 38f * 2 / 6;

	static void progress(int pack, int level, int pass) {
		Settings.currentPack = pack;
		Settings.currentLevel = Settings.currentLevel2 = level;
		Settings.passLevel = Settings.passLevel2 = pass;
		Settings.saveCurrentLevel();
		Settings.savePassLevel();
	}

	static void choose(int pack, int level, int pass) {
		progress(pack, level, pass);
		Scenes.choose();
		Host.frame();
	}

	static void game(int pack, int level) {
		progress(pack, level, level);
		Scenes.game();
		Host.frame();
	}

	static void tap(float x, float y) {
		Host.press(x, y);
		Host.release(x, y);
	}

	// Level n's button on the page that shows it
	static float[] at(int n) {
		// Seven columns by ten rows make 70 levels a page. Level 75 has column 74 % 7 = 4, so x ≈
		// 12.67, and row 74 % 70 / 7 = 0, so y = 84: the top row of the second page.
		return new float[] { (n - 1) % 7 * STEP - 38, 84 - (n - 1) % 70 / 7 * STEP };
	}

	static LevelButtonController[] buttons() {
		// activeSelf leaves out the inactive template, so only the copies come back, in the order
		// they were made.
		return Host.objects.Where(o => o.activeSelf).Select(o => o.GetComponent<LevelButtonController>()).Where(b => b != null).ToArray();
	}

	static float page(float x) {
		// x = 30 hits nextBt and x = -30 hits previewBt, both at y = -50; 0.3 s, or 18 frames,
		// pass before the board's x is read.
		tap(x, -50);
		Host.run(0.3f);
		return named("board").transform.localPosition.x;
	}

	static CircleController[] balls(bool running) {
		// Also skips the inactive ball template; running separates balls that have had doRun from
		// those still waiting.
		return Host.objects.Where(o => o.activeSelf).Select(o => o.GetComponent<CircleController>()).Where(b => b != null && b.isRuning() == running).ToArray();
	}

	static GameObject named(string name) {
		return Host.objects.First(o => o.name == name);
	}

	static float turn(Component c) {
		return c.transform.rotation.eulerAngles.z;
	}

	// Shoots each ball when the one before has landed and no ball is within 20 degrees of where it lands
	static void landAll() {
		int shots = 0;
		// 3600 frames are 60 s of play, and the loop also stops as soon as the scene leaves Game.
		for (int f = 0; f < 3600 && Application.loadedLevelName == "Game"; f++) {
			CircleController[] running = balls(true);
			// Math.Min(turn, 360 - turn) is the distance from 0 degrees either way: a ball at 350
			// is 10 away and holds the shot back.
			if (shots < Params.ballNum && running.Length == Params.initBallNum + shots && running.All(b => Math.Min(turn(b), 360 - turn(b)) > 20)) {
				tap(0, 0);
				shots++;
			} else {
				Host.frame();
			}
		}
	}

	static void fail() {
		tap(0, 0);
		tap(0, 0);
		Host.run(0.3f);
		// The scene is expected to still be Game 0.3 s after the two shots; the further 0.5 s lets
		// it change.
		Assert.Equal("Game", Application.loadedLevelName);
		Host.run(0.5f);
	}

	[Fact]
	public void chooserOpensOnTheCurrentLevelsPage() {
		choose(1, 72, 80);
		LevelButtonController[] bts = buttons();
		Assert.Equal(Enumerable.Range(1, 140).Select(n => "" + n), bts.Select(b => b.text.GetComponent<TextMesh>().text));
		// The index is the level minus 1: with passLevel 80, level 80's button takes taps and
		// level 81's does not.
		Assert.True(bts[79].collider2D.enabled);
		Assert.False(bts[80].collider2D.enabled);
		// Level 140, past the open levels, is expected grey at 145/255 per channel, and the
		// current level 72 is expected to have red text.
		Assert.Equal(new Color(145f / 255, 145f / 255, 145f / 255), bts[139].GetComponent<SpriteRenderer>().color);
		Assert.Equal(new Color(1, 0, 0), bts[71].text.GetComponent<TextMesh>().color);
		// Level 72 lies beyond the 70 levels of the first page, so the board is expected to start
		// on the second page, at x = -123.
		Assert.Equal(-123f, named("board").transform.localPosition.x);
	}

	[Fact]
	public void pagesTurnWithinTheTwoPages() {
		choose(1, 1, 1);
		Assert.Equal(-123f, page(30));
		// A second next on the last page, and later a second back on the first, are expected to
		// leave the board where it was.
		Assert.Equal(-123f, page(30));
		Assert.Equal(0f, page(-30));
		Assert.Equal(0f, page(-30));
	}

	[Theory]
	[InlineData(1)]
	[InlineData(2)]
	public void pickingAnOpenLevelSavesItForThePack(int pack) {
		choose(pack, 1, 80);
		tap(30, -50);
		Host.run(0.3f);
		tap(at(75)[0], at(75)[1]);
		Assert.Equal("Menu", Application.loadedLevelName);
		// Only the chosen pack's current level is expected to become 75; the other pack's stays 1.
		Assert.Equal(pack == 1 ? 75 : 1, Settings.currentLevel);
		Assert.Equal(pack == 2 ? 75 : 1, Settings.currentLevel2);
		Assert.Equal(75, PlayerPrefs.GetInt(pack == 1 ? "currentLevel" : "currentLevel2", 0));
	}

	[Fact]
	public void lockedLevelsAndMovedPressesPickNothing() {
		choose(1, 1, 10);
		tap(at(11)[0], at(11)[1]);
		// A press on level 2 and a release on level 3 are expected to pick neither, as is the tap
		// on the locked level 11.
		Host.press(at(2)[0], at(2)[1]);
		Host.release(at(3)[0], at(3)[1]);
		Assert.Equal("ChooseLevel", Application.loadedLevelName);
		Assert.Equal(1, Settings.currentLevel);
	}

	[Fact]
	public void homeAndEscapeGoToTheMenu() {
		choose(1, 1, 1);
		tap(0, -50);
		Assert.Equal("Menu", Application.loadedLevelName);
		choose(1, 1, 1);
		Host.key(KeyCode.Escape);
		Assert.Equal("Menu", Application.loadedLevelName);
		game(1, 1);
		Host.key(KeyCode.Escape);
		Assert.Equal("Menu", Application.loadedLevelName);
	}

	[Fact]
	public void aGameStartsFromItsLevel() {
		// Level 5: three initial balls, eleven in the queue, figure type 4 (man1 turning)
		game(1, 5);
		// Turns are taken relative to the first running ball: the three initial balls are expected
		// 120 degrees apart.
		Assert.Equal(new double[] { 0, 120, 240 }, balls(true).Select(b => Math.Round(turn(b) - turn(balls(true)[0]))));
		// In the order they were made, the waiting balls are expected to read 11 down to 1.
		Assert.Equal(Enumerable.Range(1, 11).Select(n => "" + n).Reverse(), balls(false).Select(b => b.text.GetComponent<TextMesh>().text));
		Assert.Equal("5", named("mainCircleText").GetComponent<TextMesh>().text);
		Assert.True(named("man1").activeSelf && !named("man2").activeSelf && !named("man3").activeSelf);
		Host.run(0.5f);
		// 30 frames of 1/60 s at 42 degrees a second make 21 degrees.
		Assert.InRange(turn(balls(true)[0]), 20, 22);
		Assert.InRange(turn(named("man1").transform), 20, 22);
		tap(0, 0);
		Host.run(0.1f);
		CircleController shot = balls(true).Last();
		Assert.Equal("11", shot.text.GetComponent<TextMesh>().text);
		Assert.Equal(25f, shot.transform.position.y);
		// 42 and 82 match Params.init's 40 + n / 2 and 80 + n / 2 for level 5 in integer division.
		Assert.Equal(42f, Params.rotateSpeed);
		Host.run(3);
		Assert.Equal(82f, Params.rotateSpeed);
	}

	[Fact]
	public void modesTurnTheDirectionAndBlink() {
		// Pack 2, level 7: mode 1, each landing turns the direction round
		game(2, 7);
		Host.run(0.5f);
		tap(0, 0);
		Host.run(0.1f);
		Assert.Equal(-1, Params.direct);
		// Level 13: mode 2, the initial balls blink until play stops
		game(2, 13);
		Host.run(0.55f);
		// 0.55 s is past the first 0.5 s blink, so every initial ball is expected hidden; another
		// 0.5 s is expected to show them again.
		Assert.All(balls(true), b => Assert.False(b.GetComponent<SpriteRenderer>().enabled));
		Host.run(0.5f);
		Assert.All(balls(true), b => Assert.True(b.GetComponent<SpriteRenderer>().enabled));
		tap(0, 0);
		tap(0, 0);
		Host.run(0.3f);
		Assert.True(Params.isStop);
		Assert.Equal(1, Params.direct);
		Assert.All(balls(true), b => Assert.True(b.GetComponent<SpriteRenderer>().enabled));
	}

	[Theory]
	[InlineData(12, 13, 13)]
	[InlineData(140, 1, 140)]
	public void landingEveryBallPassesTheLevel(int level, int next, int pass) {
		game(1, level);
		landAll();
		Assert.Equal("Passed", Application.loadedLevelName);
		// The second case expects passing the last level, 140, to wrap the current level to 1
		// while passLevel stays 140.
		Assert.Equal(next, Settings.currentLevel);
		Assert.Equal(pass, Settings.passLevel);
		Assert.Equal(pass, PlayerPrefs.GetInt("passLevel", 0));
		Assert.Equal(next, PlayerPrefs.GetInt("currentLevel", 0));
	}

	[Fact]
	public void aBallOnABallFailsTheLevel() {
		game(2, 12);
		fail();
		Assert.Equal("Failed", Application.loadedLevelName);
		Assert.Equal(12, Settings.currentLevel2);
		Assert.Equal(12, Settings.passLevel2);
		Assert.Equal(12, PlayerPrefs.GetInt("currentLevel2", 0));
	}

	[Fact]
	public void adsHideTheBannerInGameAndShowTheInterstitialAfterFourLevels() {
		AdmobUtils.showAdmobBanner();
		// With playCount at 3, the first failed level is expected to bring it to 4.
		AdmobUtils.playCount = 3;
		AdmobUtils.interstitial = null;
		game(1, 12);
		Assert.False(AdmobUtils.bannerView.isShown);
		fail();
		Assert.True(AdmobUtils.bannerView.isShown);
		Assert.Equal(4, AdmobUtils.playCount);
		// No ad is ready yet: this level only loads one
		game(1, 12);
		fail();
		Assert.Equal(4, AdmobUtils.playCount);
		Assert.True(AdmobUtils.isInterstitialLoaded());
		game(1, 12);
		fail();
		// On the third try an ad has been loaded, and playCount is expected to go back to 0.
		Assert.Equal(0, AdmobUtils.playCount);
	}
}
