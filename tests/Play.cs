/*
 * Finds things in Host.scene by component or name and taps GUITexture buttons at the centre of
 * their screen rectangles, so tests act through the screen as a player would. Global looks
 * GlobalController up by tag on every read.
 */
using System.Linq;
using UnityEngine;

// what a player does and sees, through the example's scenes
static class Play
{
	/// <summary>
	/// Unity's bool conversion skips objects without T, giving null when none has one.
	/// </summary>
	public static T Script<T>() where T : Component { return Host.scene.Select(o => o.GetComponent<T>()).FirstOrDefault(c => c); }

	public static bool Shown(string name) { return Host.scene.Any(o => o.name == name); }

	public static GUITexture Button(string name) { return Host.scene.First(o => o.name == name).GetComponent<GUITexture>(); }

	/// <summary>
	/// Null when the material has no texture.
	/// </summary>
	public static string Material(string name) { return Scenes.materials.First(m => m.name == name).mainTexture?.name; }

	public static void Tap(GUITexture button)
	{
		Rect r = button.GetScreenRect();
		Scenes.Tap(r.x + r.width / 2, r.y + r.height / 2);
	}

	public static GlobalController Global { get { return GameObject.FindWithTag("GlobalController").GetComponent<GlobalController>(); } }
}
