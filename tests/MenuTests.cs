/*
 * Checks the home screen, the customise screen (level 1) and the coin store (level 2) by tapping
 * their buttons and swiping, then reading texts, texture names, PlayerPrefs and the loaded level.
 * The store tests steer OpenIAB billing with payForTests and listen on OpenIABEventManager's
 * consume event to see which SKUs were consumed. Each test that turns payment on turns it off
 * again and removes its handler, so later tests find the store unpaid.
 */
using System.Collections.Generic;
using OnePF;
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void SoundButtonSwitchesTheMusicAndSavesIt()
	{
		Scenes.Start();
		HomeSceneController home = Play.Script<HomeSceneController>();
		Assert.True(Play.Global.audio.isPlaying);
		// The sound button saves "off" or "on", stops or starts the GlobalController music, and
		// changes its own texture.
		Play.Tap(home.soundBtnClick);
		Assert.Equal(("off", false, "soundTextureArray1"), (PlayerPrefs.GetString("sound"), Play.Global.audio.isPlaying, home.soundBtn.texture.name));
		Play.Tap(home.soundBtnClick);
		Assert.Equal(("on", true), (PlayerPrefs.GetString("sound"), Play.Global.audio.isPlaying));
	}

	[Theory]
	[InlineData("carSceneBtnClick", 1)]
	[InlineData("coinSceneBtnClick", 2)]
	[InlineData("gameSceneBtnClick", 3)]
	public void HomeButtonsOpenTheirLevels(string button, int level)
	{
		Scenes.Start();
		Play.Tap(Play.Button(button));
		Assert.Equal(level, Application.loadedLevel);
	}

	[Fact]
	public void QuitPanelBlocksTheButtonsItsNoFreesThemItsYesQuits()
	{
		Scenes.Start();
		// Escape opens the quit panel, which swallows taps on the home buttons until its No closes
		// it. Its Yes quits, seen as Host.quit.
		Scenes.Escape();
		Play.Tap(Play.Button("coinSceneBtnClick"));
		Assert.Equal(0, Application.loadedLevel);
		Play.Tap(Play.Button("quitNoBtn"));
		Assert.False(Play.Shown("quitpanel"));
		Play.Tap(Play.Button("coinSceneBtnClick"));
		Assert.Equal(2, Application.loadedLevel);

		Scenes.Start();
		Scenes.Escape();
		Play.Tap(Play.Button("quitYesBtn"));
		Assert.True(Host.quit);
	}

	[Fact]
	public void CustomiseShowsTheStatsAndBackGoesHome()
	{
		Scenes.Start();
		// 25 coins and a distance of 1500 show as "Coin: 25" and 1500 / 1000 = "1.50 km".
		PlayerPrefs.SetInt("totalCollectedCoins", 25);
		PlayerPrefs.SetFloat("heighestDistance", 1500);
		Play.Tap(Play.Button("carSceneBtnClick"));
		CustomiseController customise = Play.Script<CustomiseController>();
		Assert.Equal("Coin: 25\nHighest Distance: 1.50 km", customise.statTxt.text);
		Play.Tap(customise.backBtn);
		Assert.Equal(0, Application.loadedLevel);
	}

	[Fact]
	public void CapDressAndSkateStepAndWrapForTheBoyAndTheGirl()
	{
		Scenes.Start();
		Play.Tap(Play.Button("carSceneBtnClick"));
		CustomiseController customise = Play.Script<CustomiseController>();
		var seen = new List<string>();
		// Each cap tap steps the cap and band textures together: 1, 2, then back to 0, so there
		// are three of each.
		for (int i = 0; i < 3; i++)
		{
			Play.Tap(customise.capBtn);
			seen.Add(Play.Material("capMat") + " " + Play.Material("bandMat"));
		}
		Assert.Equal(new[] { "capTextureArr1 bandTextureArr1", "capTextureArr2 bandTextureArr2", "capTextureArr0 bandTextureArr0" }, seen);
		Play.Tap(customise.dressBtn);
		Play.Tap(customise.sketBtn);
		Assert.Equal(("dressTextureArr1", "sketTextureArr1"), (Play.Material("dressMat"), Play.Material("sketMat")));

		// Each item keeps one index for both riders. For the girl, cap goes 0 to 1, dress 1 to 2
		// and skate 1 to 2, shown on her L materials, while the boy's cap material stays at 0.
		Play.Tap(customise.playerBtn);
		Play.Tap(customise.capBtn);
		Play.Tap(customise.dressBtn);
		Play.Tap(customise.sketBtn);
		Assert.Equal(("LcapTextureArr1", "LdressTextureArr2", "sketTextureArr2", "capTextureArr0"), (Play.Material("LcapMat"), Play.Material("LdressMat"), Play.Material("sketMat"), Play.Material("capMat")));
	}

	[Fact]
	public void PlayerButtonSwitchesSavesAndReplacesTheRider()
	{
		Scenes.Start();
		Play.Tap(Play.Button("carSceneBtnClick"));
		CustomiseController customise = Play.Script<CustomiseController>();
		Assert.True(Play.Shown("riderBoy(Clone)"));
		// The player button saves selectedRider 1 and swaps the boy's clone for the girl's. A
		// second tap goes back to 0 and the boy.
		Play.Tap(customise.playerBtn);
		Assert.Equal((1, "playerBtnTextureArr1", true, false), (PlayerPrefs.GetInt("selectedRider"), customise.playerBtn.texture.name, Play.Shown("riderGirl(Clone)"), Play.Shown("riderBoy(Clone)")));
		Play.Tap(customise.playerBtn);
		Assert.Equal((0, true, false), (PlayerPrefs.GetInt("selectedRider"), Play.Shown("riderBoy(Clone)"), Play.Shown("riderGirl(Clone)")));
	}

	/// <summary>
	/// From home into level 2, returning its script.
	/// </summary>
	static coinPurchaseController OpenStore()
	{
		Scenes.Start();
		Play.Tap(Play.Button("coinSceneBtnClick"));
		return Play.Script<coinPurchaseController>();
	}

	[Fact]
	public void ArrowsAndLongSwipesStepThroughThePacksAndWrap()
	{
		// There are three packs: 0 is 1000 coins, 1 is 5000, 2 is 10000. Left from 0 wraps to 2,
		// and right from 2 wraps to 0. A 100-pixel leftward swipe goes to 1. Two rightward swipes
		// go to 0 and then wrap to 2. A 70-pixel swipe is too short to change the pack.
		coinPurchaseController store = OpenStore();
		var seen = new List<string>();
		void Look() { seen.Add(store.coinText.text + " " + store.coinPackButton.texture.name); }
		Play.Tap(store.leftButton);
		Look();
		Play.Tap(store.rightButton);
		Look();
		Scenes.Swipe(300, 700, 200, 700);
		Look();
		Scenes.Swipe(200, 700, 300, 700);
		Scenes.Swipe(200, 700, 300, 700);
		Look();
		Scenes.Swipe(200, 700, 270, 700);
		Look();
		Assert.Equal(new[] { "10000 Coins coinPackTextureArray2", "1000 Coins coinPackTextureArray0", "5000 Coins coinPackTextureArray1", "10000 Coins coinPackTextureArray2", "10000 Coins coinPackTextureArray2" }, seen);
	}

	[Fact]
	public void BuyAsksNoClosesAndYesOfflineSaysSo()
	{
		// Buy asks for the pack shown, 5000 after one right tap. Offline, yes closes the box with
		// a message and adds no coins.
		coinPurchaseController store = OpenStore();
		Play.Tap(store.rightButton);
		Play.Tap(store.coinPackButton);
		Assert.Equal("Would you like to\npurchase 5000 Coins?", store.purchaseText.text);
		Assert.True(Play.Shown("purchaseBox"));
		Play.Tap(store.noButton);
		Assert.False(Play.Shown("purchaseBox"));

		Host.SetNetwork(false);
		Play.Tap(store.buyButton);
		Play.Tap(store.yesButton);
		Host.SetNetwork(true);
		Assert.Equal(("You are not connected to internet.", false, 0), (store.msgTxt.text, Play.Shown("purchaseBox"), PlayerPrefs.GetInt("totalCollectedCoins")));
	}

	[Fact]
	public void AnUnpaidPurchaseAddsNothingAndTheBuyerMayTryAgain()
	{
		// Unpaid, the wait message stays, no coins are added and the store stays open, so buy
		// opens the box again.
		OpenIAB.payForTests(false);
		coinPurchaseController store = OpenStore();
		Play.Tap(store.buyButton);
		Play.Tap(store.yesButton);
		Assert.Equal(("Please Wait..", 0, 2), (store.msgTxt.text, PlayerPrefs.GetInt("totalCollectedCoins"), Application.loadedLevel));
		Play.Tap(store.buyButton);
		Assert.True(Play.Shown("purchaseBox"));
	}

	[Fact]
	public void APaidPurchaseAddsAndSavesTheCoinsAndGoesHome()
	{
		// Paid, 5000 coins go into coinNum and PlayerPrefs, showAd becomes "false", the game goes
		// home, and the purchase is consumed once.
		OpenIAB.payForTests(true);
		coinPurchaseController store = OpenStore();
		var consumed = new List<string>();
		System.Action<Purchase> consume = p => consumed.Add(p.Sku);
		OpenIABEventManager.consumePurchaseSucceededEvent += consume;
		Play.Tap(store.rightButton);
		Play.Tap(store.buyButton);
		Play.Tap(store.yesButton);
		OpenIABEventManager.consumePurchaseSucceededEvent -= consume;
		OpenIAB.payForTests(false);
		Assert.Equal((5000, 5000, "false", 0), (Play.Global.coinNum, PlayerPrefs.GetInt("totalCollectedCoins"), PlayerPrefs.GetString("showAd"), Application.loadedLevel));
		Assert.Equal(new[] { coinPurchaseController.COIN_5000 }, consumed);
	}

	[Fact]
	public void APurchaseStillOwnedIsConsumedOnOpening()
	{
		// A purchase made straight through OpenIAB stays owned. Opening the store queries the
		// inventory and consumes it.
		Scenes.Start();
		OpenIAB.payForTests(true);
		OpenIAB.purchaseProduct(coinPurchaseController.COIN_10000, "");
		OpenIAB.payForTests(false);
		var consumed = new List<string>();
		System.Action<Purchase> consume = p => consumed.Add(p.Sku);
		OpenIABEventManager.consumePurchaseSucceededEvent += consume;
		Play.Tap(Play.Button("coinSceneBtnClick"));
		OpenIABEventManager.consumePurchaseSucceededEvent -= consume;
		Assert.Equal(new[] { coinPurchaseController.COIN_10000 }, consumed);
	}
}
