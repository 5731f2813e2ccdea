/*
 * Checks the first start: the defaults written to PlayerPrefs and GlobalController's sizes. Going
 * to customise and back home must keep the first GlobalController as the only one and leave the
 * saved sound setting alone. The assembly attribute runs all tests one at a time, since they share
 * static scene and PlayerPrefs state.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests
{
	[Fact]
	public void FirstRunWritesTheDefaultsAndAReloadedCopyGoes()
	{
		Scenes.Start();
		GlobalController first = Play.Global;
		Assert.Equal(("homeScene", "new"), (Host.levelName, PlayerPrefs.GetString("version2")));
		Assert.Equal((0f, 0, 0), (PlayerPrefs.GetFloat("heighestDistance"), PlayerPrefs.GetInt("totalCollectedCoins"), PlayerPrefs.GetInt("selectedRider")));
		Assert.Equal(("on", "true"), (PlayerPrefs.GetString("sound"), PlayerPrefs.GetString("showAd")));
		Assert.Equal((320f, 160f, 80f, 40f), (first.xlSize, first.lSize, first.mSize, first.sSize));

		// "off" is saved before the home screen loads again, so the check below shows the default
		// is not written twice.
		PlayerPrefs.SetString("sound", "off");
		Play.Tap(Play.Button("carSceneBtnClick"));
		Play.Tap(Play.Script<CustomiseController>().backBtn);
		Assert.Equal(0, Application.loadedLevel);
		// Single throws if the reloaded home scene holds a second GlobalController, so the
		// reloaded copy must be gone.
		Assert.Same(first, Host.scene.Select(o => o.GetComponent<GlobalController>()).Single(g => g));
		Assert.Equal("off", PlayerPrefs.GetString("sound"));
	}
}
