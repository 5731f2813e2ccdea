/*
 * Plays whole runs of the riding level, from the home screen through the countdown, riding, coins,
 * swipes, pause, a collision, and the save-me and game-over screens. The checks read what the
 * player sees and what is saved in PlayerPrefs. Each test begins with StartRun, which stores the
 * level's GameController in the static field, so the tests must run one at a time.
 * RunUntilGameOver lets frames pass until the run ends by itself.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
	/// <summary>
	/// Set by StartRun. Before StartRun it still holds the previous test's controller, or null.
	/// </summary>
	static GameController game;

	// from the home screen into a run, up to the end of the countdown
	static void StartRun(float seconds = 5)
	{
		Scenes.Start();
		Random.InitState(7);
		Play.Tap(Play.Button("gameSceneBtnClick"));
		game = Play.Script<GameController>();
		Scenes.Wait(seconds);
	}

	/// <summary>
	/// The clip on layer 0 of the boy rider's clone.
	/// </summary>
	static string RiderClip() { return Host.scene.First(o => o.name == "riderBoy(Clone)").GetComponent<Animator>().GetCurrentAnimationClipState(0)[0].clip.name; }

	static void RunUntilGameOver()
	{
		// The 3600-frame cap makes a run that never ends fail the assert below instead of looping
		// forever. One more frame passes after the flag is set, before the caller's checks.
		for (int i = 0; i < 3600 && !Play.Global.gameOverFlag; i++)
			Host.Frame(Scenes.frame);
		Assert.True(Play.Global.gameOverFlag);
		Host.Frame(Scenes.frame);
	}

	[Fact]
	public void CountdownStartsPlayAndTheGameMusicReplacesTheMenuMusic()
	{
		StartRun(4.9f);
		// At 4.9 s play has not begun and the first countdown image shows, while the level's music
		// has replaced the GlobalController's menu music.
		Assert.Equal((false, true, "start2DArray1"), (Play.Global.startgame, game.readystate.enabled, game.readystate.texture.name));
		Assert.Equal((true, false), (game.audio.isPlaying, Play.Global.audio.isPlaying));
		Scenes.Wait(0.2f);
		Assert.Equal((true, "start2DArray2"), (Play.Global.startgame, game.readystate.texture.name));
		Scenes.Wait(0.5f);
		Assert.False(game.readystate.enabled);
	}

	[Fact]
	public void TheSkateRidesAndTheRoadAndTrackMoveAhead()
	{
		StartRun();
		// With the large collider off, no obstacle can end the 24-second ride.
		game.largeColider.SetActive(false);
		GameObject firstCoin = Play.Global.roadObjArray[0] as GameObject;
		Scenes.Wait(24);
		float z = game.Skate.transform.position.z;
		// The skate has passed 450, the end of the first piece. So trackIndex has gone up once and
		// trackArray[1] now lies at 1350, three 450-long pieces along.
		Assert.InRange(z, 460, 500);
		Assert.Equal(Play.Global.totalLocalDistance, PlayerPrefs.GetFloat("heighestDistance"));
		// The text shows totalLocalDistance less 1.5, to two places.
		Assert.Equal("Distance : " + (Play.Global.totalLocalDistance - 1.5f).ToString("F2") + "m", game.distTxt.text);
		Assert.Equal(game.followObject.transform.position.z - 5, game.mainCam.transform.position.z, 0.01f);
		// The first coin is gone once passed; a destroyed GameObject tests false.
		Assert.False(firstCoin);
		Assert.Equal(4, Play.Global.roadObjArray.Count);
		// Index 1 is the object the skate checks next, so it must still be ahead of the skate.
		Assert.True(((GameObject)Play.Global.roadObjArray[1]).transform.position.z > z);
		Assert.Contains(Host.scene, o => o.tag == "CentreObs" || o.tag == "carblocker1" || o.tag == "ice_cream");
		Assert.Equal((1, 1350f), (Play.Global.trackIndex, game.trackArray[1].transform.position.z));
	}

	[Fact]
	public void ACoinTouchedCountsInTheRunAndTheTotal()
	{
		StartRun();
		GameObject coin = Play.Global.roadObjArray[0] as GameObject;
		// Putting the skate on the coin fires its trigger. coinTxt shows the run's count after a
		// dollar sign.
		game.Skate.transform.position = coin.transform.position;
		Host.Frame(Scenes.frame);
		Host.Frame(Scenes.frame);
		Assert.Equal((1, 1, "$1", false), (Play.Global.localCollectedCoin, PlayerPrefs.GetInt("totalCollectedCoins"), game.coinTxt.text, coin.activeInHierarchy));
	}

	[Fact]
	public void SwipeUpJumpsAndSwipeDownDropsTheLargeCollider()
	{
		StartRun();
		// An upward swipe of 200 pixels jumps. It plays up_down, lifts the skate above 1.5 and
		// turns it about y, so mid-turn the angle lies between 10 and 350. A second later the
		// skate is back at 0, riding.
		Scenes.Swipe(240, 300, 240, 500);
		Assert.Equal("up_down", RiderClip());
		Scenes.Wait(0.2f);
		Assert.True(game.Skate.transform.position.y > 1.5f);
		Assert.InRange(game.Skate.transform.eulerAngles.y, 10, 350);
		Scenes.Wait(1);
		Assert.Equal((0f, "ride"), (game.Skate.transform.position.y, RiderClip()));

		// A downward swipe takes the large collider away for less than 1.3 seconds.
		Scenes.Swipe(240, 500, 240, 300);
		Scenes.Wait(0.3f);
		Assert.False(game.largeColider.activeInHierarchy);
		Scenes.Wait(1);
		Assert.True(game.largeColider.activeInHierarchy);
	}

	[Fact]
	public void PauseStopsTheRunResumeGoesOnBackGoesHome()
	{
		StartRun();
		// While paused the skate keeps its z for a second. Resume brings timeScale back to 1, and
		// back after Escape goes to level 0 with time running.
		Play.Tap(game.PauseBtn);
		float z = game.Skate.transform.position.z;
		Scenes.Wait(1);
		Assert.Equal((true, false), (Play.Shown("pauseAlertBox"), game.PauseBtn.enabled));
		Assert.Equal(z, game.Skate.transform.position.z, 0.001f);
		Play.Tap(game.resumeBtn);
		Assert.Equal((false, true, 1f), (Play.Shown("pauseAlertBox"), game.PauseBtn.enabled, Time.timeScale));
		Scenes.Escape();
		Play.Tap(game.backBtn);
		Assert.Equal((0, 1f), (Application.loadedLevel, Time.timeScale));
	}

	[Fact]
	public void AnObstacleEndsTheRunAndSaveMeShowsItsPrice()
	{
		StartRun();
		// Obstacles are kept off while frames pass until an ice-cream van is in the scene. The
		// collider is then switched back on and the skate put on the van, so this collision is
		// what ends the run.
		game.largeColider.SetActive(false);
		GameObject van = null;
		for (int i = 0; i < 3600 && van == null; i++)
		{
			Host.Frame(Scenes.frame);
			van = Host.scene.FirstOrDefault(o => o.tag == "ice_cream");
		}
		game.largeColider.SetActive(true);
		game.Skate.transform.position = van.transform.position;
		RunUntilGameOver();
		Assert.Equal((true, "game_over"), (van.audio.isPlaying, RiderClip()));
		// With no coins saved, the save-me panel asks for 5 coins, and the stopped skate does not
		// move.
		Assert.Equal((true, "Would you like to survive\nwith 5 coins?"), (Play.Shown("SaveMePanel"), game.saveMsgTxt.text));
		float z = game.Skate.transform.position.z;
		Scenes.Wait(1);
		Assert.Equal(z, game.Skate.transform.position.z);
	}

	[Fact]
	public void SaveMeWithEnoughCoinsSpendsThemAndRestartsKeepingTheDistance()
	{
		StartRun();
		// 20 coins are enough to pay the 5 that save-me asks.
		PlayerPrefs.SetInt("totalCollectedCoins", 20);
		RunUntilGameOver();
		float distance = Play.Global.totalLocalDistance;
		int coins = PlayerPrefs.GetInt("totalCollectedCoins");
		// Yes reloads level 3 with a new GameController and takes 5 coins. The old distance
		// carries on, growing by 10 to 40 in six seconds, and every listed road object exists in
		// the new run.
		Play.Tap(game.yesBtn);
		GameController again = Play.Script<GameController>();
		Assert.NotSame(game, again);
		Assert.Equal((coins - 5, 15, 3, false), (PlayerPrefs.GetInt("totalCollectedCoins"), Play.Global.survivalFactor, Application.loadedLevel, Play.Global.gameOverFlag));
		Scenes.Wait(6);
		Assert.InRange(Play.Global.totalLocalDistance, distance + 10, distance + 40);
		Assert.All(Play.Global.roadObjArray.Cast<GameObject>(), o => Assert.True(o));
	}

	[Fact]
	public void SaveMeWithoutEnoughCoinsOpensTheStore()
	{
		StartRun();
		RunUntilGameOver();
		// Fewer than 5 coins, so yes leads to the store, level 2.
		Assert.True(Play.Global.coinNum < 5);
		Play.Tap(game.yesBtn);
		Assert.Equal(2, Application.loadedLevel);
	}

	[Fact]
	public void NoShowsTheResultAndGoesHomeAfterTenSecondsOrOnATap()
	{
		StartRun();
		RunUntilGameOver();
		// No hides the panel and shows the result. Home follows after ten seconds: at 9.9 s it is
		// still level 3, at 10.1 s level 0.
		Play.Tap(game.noBtn);
		Assert.False(Play.Shown("SaveMePanel"));
		Assert.Equal("You have collected " + Play.Global.localCollectedCoin + " Coins\nTotal Coins : " + PlayerPrefs.GetInt("totalCollectedCoins"), game.gmOvrCoinTxt.text);
		Assert.StartsWith("Total Distance Covered : " + ((Play.Global.totalLocalDistance - 1.5f) / 1000).ToString("F2") + " km\nHighest Dist : ", game.gmOvrDistTxt.text);
		Scenes.Wait(9.9f);
		Assert.Equal(3, Application.loadedLevel);
		Scenes.Wait(0.2f);
		Assert.Equal(0, Application.loadedLevel);

		StartRun();
		RunUntilGameOver();
		Play.Tap(game.noBtn);
		// In a second run, a tap anywhere on the result goes home at once.
		Scenes.Tap(10, 790);
		Assert.Equal(0, Application.loadedLevel);
	}
}
