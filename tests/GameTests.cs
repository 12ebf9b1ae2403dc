/*
 * Plays the game end to end through the frame loop: each test sets the CoreController statics it
 * relies on, loads a scene or stage, runs frames with named keys held, and checks positions, shown
 * texts, static counters and the clip names in AudioSource.played. The statics carry over between
 * loads, so the earlier steps of a test set up its later checks.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class GameTests {

	/// <summary>
	/// The text that the named object's Text shows.
	/// </summary>
	static string Shown(string name) {
		return GameObject.Find(name).GetComponent<Text>().text;
	}

	[Fact]
	public void TitleMenuPicksStageWithWrapThenStartsOrExits() {
		CoreController.selectStage = 30;
		CoreController.score = 7;
		CoreController.playerCount = 1;
		CoreController.continueCount = 2;
		Load("Title");
		// Going up from 30 wraps to 1, and going down from 1 wraps back to 30.
		Run(51, "Up");
		Assert.Equal(1, CoreController.selectStage);
		Run(21, "Down");
		Assert.Equal(30, CoreController.selectStage);
		// A held key does not step every frame: 20 more frames of Down leave 30, and the next
		// frame steps to 29.
		Run(20, "Down");
		Assert.Equal(30, CoreController.selectStage);
		Run(1, "Down");
		Assert.Equal(29, CoreController.selectStage);
		Run(21, "Right");
		Assert.Equal("<  EXIT  >", Shown("Menu"));
		Run(21, "Left");
		Assert.Equal("<  START  >", Shown("Menu"));
		Run(1, "Space");
		// Space starts the 30-frame Transition, and its end loads TestProject at the chosen stage
		// with score 0, 5 lives and no continues.
		Run(30);
		Assert.Equal("TestProject", Application.loadedLevelName);
		Assert.Equal(29, CoreController.stage);
		Assert.Equal(0L, CoreController.score);
		Assert.Equal(5, CoreController.playerCount);
		Assert.Equal(0, CoreController.continueCount);

		Load("Title");
		Run(51, "Right");
		// With EXIT shown, Z decides, and the end of the fade sets quitRequested.
		Run(1, "Z");
		Run(30);
		Assert.True(Application.quitRequested);
	}

	[Fact]
	public void StageFileGivesBlocksByCode() {
		Stage(14, false);
		Run(1);
		// stage14: 35 blocks, two of them obstacles (code 3) in the top row.
		Assert.Equal(35, Blocks().Count);
		Assert.Equal(33, CoreController.stageBlockCount);
		// Row 4 is "066gg22gggggg44": orange, plain, iron, plain, plain, plain, purple.
		int[] life = { 1, 1, 3, 1, 1, 1, 1 };
		int[] bullet = { 3, 0, 0, 0, 0, 0, 1 };
		string[] material = { "block7", "block0", "block3", "block0", "block0", "block0", "block5" };
		for(int i = 0; i < 7; i++) {
			BlockController block = Block(1 + 2 * i, 4).GetComponent<BlockController>();
			Assert.Equal(life[i], Field<int>(block, "life"));
			Assert.Equal(bullet[i], Field<int>(block, "bulletState"));
			Assert.Equal(material[i], block.GetComponent<Renderer>().material.name);
		}
		// Column 0 of the row holds no block, and the obstacle at column 1 of row 0 has life -1.
		Assert.Null(Block(0, 4));
		Assert.Equal(-1, Field<int>(Block(1, 0).GetComponent<BlockController>(), "life"));

		for(int stage = 1; stage <= 30; stage++) {
			Stage(stage, false);
			Run(1);
			// Every stage file gives at least one block that counts toward clearing.
			Assert.True(CoreController.stageBlockCount > 0, "stage " + stage);
		}
	}

	[Fact]
	public void ReadyHoldsCoreBallAndBarFor170Frames() {
		Stage(1, false);
		Run(170, "Left");
		// Through the 170 READY frames nothing moves despite Left; on frame 171 the bar steps 0.3
		// toward +x and the Core sits on it.
		Assert.Equal(new Vector3(0f, 0f, 27f), Position("Bar"));
		Assert.Equal(new Vector3(0f, 0.5f, 25.5f), Position("Ball"));
		Assert.Contains("banner", AudioSource.played);
		Run(1, "Left");
		Assert.Equal(new Vector3(0.3f, 0f, 27f), Position("Bar"));
		Assert.Equal(Position("Bar"), Position("Core"));
	}

	[Fact]
	public void BarMovesClampsCarriesAndLaunchesTheBall() {
		Stage(1, false);
		Run(171);
		Run(1, "Left");
		Assert.Equal(0.3f, Position("Bar").x, 4);
		Run(1, "Left", "Z");
		// Z slows a step to 0.1; a diagonal moves 0.3/√2 on each axis, Right toward −x and Up
		// toward −z.
		Assert.Equal(0.4f, Position("Bar").x, 4);
		Run(1, "Right", "Up");
		Assert.Equal(0.4f - 0.3f / 1.41421356f, Position("Bar").x, 4);
		Assert.Equal(27f - 0.3f / 1.41421356f, Position("Bar").z, 4);
		Run(60, "Left", "Up");
		// The bar stops at x ±10.64 and z 20 to 27.2, and the ball rides 1.5 lower in z and 0.5
		// up.
		Assert.Equal(new Vector3(10.64f, 0f, 20f), Position("Bar"));
		Assert.Equal(new Vector3(10.64f, 0.5f, 18.5f), Position("Ball"));
		Run(120, "Right", "Down");
		Assert.Equal(new Vector3(-10.64f, 0f, 27.2f), Position("Bar"));
		Run(1, "Space");
		// Space launches the ball at speed 11, after which it no longer follows the bar.
		Assert.Equal(11f, Ball.GetComponent<Rigidbody>().velocity.magnitude, 4);
		Run(10, "Left");
		Assert.NotEqual(Position("Bar").x, Position("Ball").x);

		CoreController.isMuteki = true;
		CoreController.mutekiCounter = 10;
		// Escape kills the Core unless isMuteki is set.
		Run(1, "Escape");
		Assert.False(CoreController.isDeath);
		CoreController.isMuteki = false;
		Run(1, "Escape");
		Assert.True(CoreController.isDeath);
	}

	static float Heading(Vector3 v) {
		return Mathf.Atan2(v.z, v.x) * Mathf.Rad2Deg;
	}

	[Fact]
	public void BallOffTheBarFollowsTheHitOffset() {
		Stage(1);
		foreach(float offset in new float[] { 0f, 1f, -1f }) {
			Throw(offset, 25.8f, new Vector3(0f, 0f, 10f));
			Run(6);
			// Straight up is -90; a full half-width (2) of offset turns it 80 degrees.
			Assert.Equal(-90f + offset * 40f, Heading(Ball.GetComponent<Rigidbody>().velocity), 2);
			Assert.Equal(10f, Ball.GetComponent<Rigidbody>().velocity.magnitude, 3);
		}
		Assert.Contains("bar", AudioSource.played);
	}

	[Fact]
	public void BallIsLostAtTheBackWallAndOutsideTheField() {
		Stage(1);
		// From z 28.5, moving +z, the ball meets the back wall within 5 frames and isDeath is set;
		// a ball at z −2.5, past the top wall at −0.5, is lost on the first frame.
		Throw(8f, 28.5f, new Vector3(0f, 0f, 10f));
		Run(5);
		Assert.True(CoreController.isDeath);

		Stage(1);
		Throw(0f, -2.5f, Vector3.zero);
		Run(1);
		Assert.True(CoreController.isDeath);
	}

	[Fact]
	public void BallNudgesANearAxisHeadingAfterAWall() {
		Stage(1);
		// Toward the right wall; off it the heading is -1 degree, along a block row.
		float a = 179f * Mathf.Deg2Rad;
		Throw(-12f, 14f, new Vector3(Mathf.Cos(a), 0f, -Mathf.Sin(a)) * 10f);
		Run(4);
		// Pushed 2 degrees further from the row, still toward -z.
		Assert.Equal(-3f, Heading(Ball.GetComponent<Rigidbody>().velocity), 1);
		Assert.True(Ball.GetComponent<Rigidbody>().velocity.x > 0f);
		Assert.Contains("wall", AudioSource.played);
	}

	[Fact]
	public void SpeedUpStopsAt40() {
		BallController.speed = 39.9f;
		BallController.speedUp(0.05f);
		Assert.Equal(39.95f, BallController.speed, 4);
		// 39.95 + 0.1 would pass 40, so speed is set to 40.
		BallController.speedUp(0.1f);
		Assert.Equal(40f, BallController.speed);
	}

	[Fact]
	public void BlockHitsScoreByTypeStageAndContinues() {
		Stage(14);
		CoreController.continueCount = 2;
		long score = 0;
		// Row 4: orange 300, plain 100, iron 50 a hit and 500 last, purple 150; times 14 * 97.
		int[] column = { 1, 3, 5, 5, 5, 13 };
		int[] points = { 300, 100, 50, 50, 500, 150 };
		for(int i = 0; i < column.Length; i++) {
			GameObject block = Block(column[i], 4);
			Shoot(block);
			// Each hit adds points × 14 × 97, the factor this stage gives with continueCount 2.
			score += points[i] * 14 * 97;
			Assert.Equal(score, CoreController.score);
			// Only the iron block survives, through the first two of its three hits.
			Assert.Equal(i == 2 || i == 3, block != null);
		}
		// 33 countable blocks minus the 4 broken leaves 29.
		Assert.Equal(29, CoreController.stageBlockCount);
		Assert.Equal("" + score, Shown("Score"));

		// An obstacle never breaks: 10 a hit.
		GameObject obstacle = Block(1, 0);
		obstacle.transform.position = new Vector3(0f, 0f, 12f);
		Shoot(obstacle);
		Shoot(obstacle);
		// Each hit on the obstacle adds 10 × 14 × 97, and it stays without changing the count.
		Assert.Equal(score + 2 * 10 * 14 * 97, CoreController.score);
		Assert.True(obstacle != null);
		Assert.Equal(29, CoreController.stageBlockCount);
	}

	[Fact]
	public void LastBlockClearsTheStageThenTheNextOne() {
		Stage(1);
		CoreController.stageBlockCount = 1;
		Shoot(Block(0, 1));
		// 100 for the block and a clearing bonus of 10000, both × 99 at stage 1.
		Assert.Equal(100 * 99 + 10000 * 99, CoreController.score);
		Assert.True(CoreController.isClear);
		Run(20);
		Assert.Equal(0f, Position("FINISH").x);
		// FINISH reaches x 0 by frame 20, and by frame 90 stage 2 has loaded with its count equal
		// to its blocks.
		Run(70);
		Assert.Equal("TestProject", Application.loadedLevelName);
		Assert.Equal(2, CoreController.stage);
		Assert.Equal(Blocks().Count, CoreController.stageBlockCount);

		Stage(30);
		CoreController.stageBlockCount = 1;
		Shoot(Block(2, 5));
		Run(90);
		// Clearing stage 30 goes to Ending with stage 31.
		Assert.Equal("Ending", Application.loadedLevelName);
		Assert.Equal(31, CoreController.stage);
	}

	[Fact]
	public void ShootingBlocksFireAfterTheirDelays() {
		Stage(25, false);
		// Blocks start on the second frame; purple and orange first fire 480 to 719 frames on.
		Run(481);
		Assert.DoesNotContain("shot", AudioSource.played);
		Run(120);
		// Blue fires 600 frames on, red 700, needle 800.
		foreach(string clip in new[] { "ring", "red_burst", "needle_burst" }) {
			Assert.DoesNotContain(clip, AudioSource.played);
			Run(1);
			Assert.Contains(clip, AudioSource.played);
			Run(99);
		}
		Assert.Contains("shot", AudioSource.played);
		Assert.NotNull(GameObject.Find("Bullet(Clone)"));
	}

	/// <summary>
	/// Takes a bullet from ObjectPool.instance, made from the bulletPrefab of the block at (0, 1),
	/// placed at the given spot.
	/// </summary>
	static GameObject Bullet(Vector3 at) {
		GameObject prefab = Block(0, 1).GetComponent<BlockController>().bulletPrefab;
		GameObject bullet = ObjectPool.instance.GetGameObject(prefab, at);
		bullet.GetComponent<BulletController>().Init();
		return bullet;
	}

	[Fact]
	public void BulletsKillTheCoreAndGoBackToThePool() {
		Stage(1);
		GameObject bullet = Bullet(new Vector3(5f, 0f, 14f));
		ObjectPool.instance.Release(bullet);
		// A released bullet is handed out again: the same object comes back, moved to the new
		// spot.
		Assert.Same(bullet, Bullet(Position("Core")));
		Assert.Equal(Position("Core"), bullet.transform.position);
		CoreController.isMuteki = true;
		CoreController.mutekiCounter = 10;
		Run(1);
		// While invincible, the Core survives the touch and the bullet stays active.
		Assert.False(CoreController.isDeath);
		Assert.True(bullet.activeInHierarchy);

		ObjectPool.instance.Release(bullet);
		CoreController.isMuteki = false;
		Run(1);
		Bullet(Position("Core"));
		Run(1);
		// Without invincibility the same touch kills the Core and leaves the bullet inactive.
		Assert.True(CoreController.isDeath);
		Assert.False(bullet.activeInHierarchy);

		Bullet(new Vector3(13f, 0f, 14f));
		Run(1);
		// A bullet at x 13, against the wall, goes inactive within a frame.
		Assert.False(bullet.activeInHierarchy);

		Bullet(new Vector3(5f, 0f, 14f));
		Run(1000);
		Assert.True(bullet.activeInHierarchy);
		Run(1);
		// A bullet left alone stays active for 1000 frames and goes inactive on the next.
		Assert.False(bullet.activeInHierarchy);
	}

	[Fact]
	public void DeathCostsALifeAndRespawnsInvincible() {
		Stage(1);
		Run(1, "Escape");
		Assert.True(CoreController.isDeath);
		Assert.Contains("death", AudioSource.played);
		Assert.False(GameObject.Find("Ball").GetComponent<Renderer>().enabled);
		Run(60);
		Assert.Equal(5, CoreController.playerCount);
		Run(1);
		// Death lasts 61 frames, with the ball hidden; on the last one the Core respawns with one
		// life fewer, the ball back at its start at rest, and the see-through material.
		Assert.Equal(4, CoreController.playerCount);
		Assert.Equal("4", Shown("Lives"));
		Assert.False(CoreController.isDeath);
		Assert.Contains("respawn", AudioSource.played);
		Assert.Equal(new Vector3(0f, 0.5f, 25.5f), Position("Ball"));
		Assert.Equal(Vector3.zero, Ball.GetComponent<Rigidbody>().velocity);
		Assert.Equal("core_see_through", GameObject.Find("Core").GetComponent<Renderer>().material.name);
		Run(149, "Escape");
		Assert.True(CoreController.isMuteki);
		Assert.False(CoreController.isDeath);
		// Invincibility lasts 150 frames from respawn; even with Escape held, the Core lives until
		// it ends.
		Run(1);
		Assert.False(CoreController.isMuteki);
		Assert.Equal("core", GameObject.Find("Core").GetComponent<Renderer>().material.name);
		Run(1, "Escape");
		Assert.True(CoreController.isDeath);
	}

	/// <summary>
	/// With one life left, the death brings up the continue menu after 61 frames, and 21 more
	/// frames pass before the menu is used.
	/// </summary>
	static void LoseLastLife() {
		CoreController.playerCount = 1;
		Run(1, "Escape");
		Run(61);
		Assert.True(CoreController.isContinue);
		Run(21);
	}

	[Fact]
	public void ContinueRestartsTheStageAndGameOverGoesToTitle() {
		Stage(3);
		LoseLastLife();
		Assert.Equal("<  CONTINUE  >", Shown("ContinueMenu"));
		Run(1, "Space");
		Run(30);
		Assert.Equal("TestProject", Application.loadedLevelName);
		Assert.Equal(3, CoreController.stage);
		Assert.Equal(5, CoreController.playerCount);
		// Continuing restarts stage 3 with 5 lives and counts one continue.
		Assert.Equal(1, CoreController.continueCount);

		// Lets the reloaded stage's READY pass before the next loss.
		Run(172);
		LoseLastLife();
		Run(21, "Right");
		Assert.Equal("<  GAME OVER  >", Shown("ContinueMenu"));
		Run(1, "Space");
		Run(30);
		Assert.Equal("Title", Application.loadedLevelName);
		// GAME OVER leads to Title and leaves continueCount as it was.
		Assert.Equal(1, CoreController.continueCount);
	}

	[Fact]
	public void EndingKeyGoesBackToTitleWithTheGameReset() {
		CoreController.selectStage = 4;
		CoreController.score = 99L;
		CoreController.stage = 31;
		Load("Ending");
		// Space held for the first 29 frames, inside the 30-frame opening fade, changes nothing.
		Run(29, "Space");
		Run(31);
		Assert.Equal("Ending", Application.loadedLevelName);
		Run(1, "Fire1");
		Assert.Contains("decide", AudioSource.played);
		Run(30);
		Assert.Equal("Title", Application.loadedLevelName);
		Assert.Equal(0L, CoreController.score);
		// Returning resets score to 0 and stage to selectStage.
		Assert.Equal(4, CoreController.stage);
	}

	[Fact]
	public void MusicFollowsTheStageBand() {
		int[] stages = { 9, 10, 19, 20 };
		string[] clips = { "bgm_stage1-9", "bgm_stage10-19", "bgm_stage10-19", "bgm_stage20-30" };
		for(int i = 0; i < stages.Length; i++) {
			Stage(stages[i], false);
			// Music starts on the 20th frame, with the clip for the stage's band: 1-9, 10-19 or
			// 20-30.
			Run(19);
			Assert.Empty(AudioSource.played.FindAll(clip => clip.StartsWith("bgm")));
			Run(1);
			Assert.Equal(clips[i], GameObject.Find("SoundAudioSource").GetComponent<AudioSource>().clip.name);
			Assert.Contains(clips[i], AudioSource.played);
		}
	}

	[Fact]
	public void RankingLineHoldsVersionScoreContinuesStageAndTime() {
		CoreController.score = 1234L;
		CoreController.continueCount = 2;
		CoreController.stage = 31;
		string[] parts = CoreController.getRankingString().Split(',');
		Assert.Equal(new[] { "1.0.0", "1234", "2", "31" }, parts[..4]);
		// The fields are version, score, continueCount, stage, and the time as
		// yyyy/MM/dd_HH:mm:ss.
		Assert.Matches(@"^\d{4}/\d{2}/\d{2}_\d{2}:\d{2}:\d{2}$", parts[4]);
	}
}
