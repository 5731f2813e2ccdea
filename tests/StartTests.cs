using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests
{
	[Fact]
	public void FirstRunWritesTheDefaultsAndAReloadedCopyGoes()
	{
		Host.Reset();
		Host.SetScreen(480, 800);
		Host.Scene(0, "homeScene", () => new GameObject("GlobalController") { tag = "GlobalController" }.AddComponent<GlobalController>());
		Host.Load(0);
		Host.Frame(1 / 30f);
		GlobalController first = GameObject.FindWithTag("GlobalController").GetComponent<GlobalController>();
		Assert.Equal("new", PlayerPrefs.GetString("version2"));
		Assert.Equal((0f, 0, 0), (PlayerPrefs.GetFloat("heighestDistance"), PlayerPrefs.GetInt("totalCollectedCoins"), PlayerPrefs.GetInt("selectedRider")));
		Assert.Equal(("on", "true"), (PlayerPrefs.GetString("sound"), PlayerPrefs.GetString("showAd")));
		Assert.Equal((320f, 160f, 80f, 40f), (first.xlSize, first.lSize, first.mSize, first.sSize));

		PlayerPrefs.SetString("sound", "off");
		Application.LoadLevel(0);
		Host.Frame(1 / 30f);
		Host.Frame(1 / 30f);
		Assert.Single(Host.scene);
		Assert.Same(first, GameObject.FindWithTag("GlobalController").GetComponent<GlobalController>());
		Assert.Equal("off", PlayerPrefs.GetString("sound"));
	}
}
