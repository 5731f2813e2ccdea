// The start: what Unity's editor scenes and player do for these scripts. Scenes builds the four scenes
// with the scripts and the values an inspector would give them (placeholders named after the fields,
// blank textures); Program runs frames of 1/30 s on a 480 x 800 portrait screen, reads typed input
// and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds each of the four scenes on demand and drives them from typed commands. Start clears the
/// host, registers one build method per scene index, loads scene 0 and runs one frame so its
/// scripts have run Awake, Start and Update before the first Print. Each build method clears the
/// per-scene caches with Begin, adds its controller, sets by hand what Fill cannot make, then calls
/// Fill, which uses reflection to give every still-empty field a placeholder from Make. Tap, Swipe,
/// Escape and Wait each set input through Host and then run whole frames, and Program's loop prints
/// the screen after every command it accepts.
/// </summary>
public static class Scenes
{
	public const float frame = 1 / 30f;

	// where each GUITexture sits, as a fraction of the screen; "...Click" and "...SplashEffect" sit on
	// their button, the rest at the centre
	static readonly Dictionary<string, Vector2> at = new Dictionary<string, Vector2>
	{
		["gameSceneBtn"] = new Vector2(0.2f, 0.6f), ["coinSceneBtn"] = new Vector2(0.8f, 0.45f), ["carSceneBtn"] = new Vector2(0.8f, 0.3f),
		["soundBtn"] = new Vector2(0, 0.75f), ["quitYesBtn"] = new Vector2(0.3f, 0.9f), ["quitNoBtn"] = new Vector2(0.7f, 0.9f),
		["backBtn"] = new Vector2(0.2f, 0.12f), ["playBtn"] = new Vector2(1, 0), ["playerBtn"] = new Vector2(0, 0.7f),
		["capBtn"] = new Vector2(0.85f, 0.7f), ["dressBtn"] = new Vector2(0.85f, 0.55f), ["sketBtn"] = new Vector2(0.85f, 0.4f),
		["backButton"] = new Vector2(0, 0), ["buyButton"] = new Vector2(1, 0.2f), ["collectedCoins"] = new Vector2(1, 0.9f),
		["coinPackButton"] = new Vector2(0.5f, 0.55f), ["leftButton"] = new Vector2(0, 0.55f), ["rightButton"] = new Vector2(1, 0.55f),
		["yesButton"] = new Vector2(0.35f, 0.3f), ["noButton"] = new Vector2(0.65f, 0.3f),
		["PauseBtn"] = new Vector2(0.5f, 0.88f), ["resumeBtn"] = new Vector2(0.5f, 0.55f), ["coinImg"] = new Vector2(1, 0.95f),
		["yesBtn"] = new Vector2(0.35f, 0.4f), ["noBtn"] = new Vector2(0.65f, 0.4f),
	};

	// the panels that the scripts show and hide, and what each holds
	static readonly Dictionary<string, string[]> panels = new Dictionary<string, string[]>
	{
		["quitpanel"] = new[] { "quitYesBtn", "quitNoBtn", "quitTxt" },
		["purchaseBox"] = new[] { "purchaseView", "yesButton", "noButton", "purchaseText" },
		["BackAlertBox"] = new[] { "BackPanel", "BackYesBtn", "BackNoBtn", "BackTxt" },
		["SaveMePanel"] = new[] { "saveBg", "yesBtn", "noBtn", "saveMsgTxt" },
		["pauseAlertBox"] = new[] { "backBtn", "resumeBtn" },
		["gmOvrAlertBox"] = new[] { "gmOvrBg", "gmOvrHdrTxt", "gmOvrDistTxt", "gmOvrCoinTxt" },
	};

	// how long the scripts' texture arrays are, where not 3
	static readonly Dictionary<string, int> lengths = new Dictionary<string, int> { ["soundTextureArray"] = 2, ["playerBtnTextureArr"] = 2, ["coinTextureArray"] = 4 };

	/// <summary>
	/// Print lists these after the objects; Make adds a new Material on every call, so Begin must
	/// clear the list or an earlier scene's materials would still be printed.
	/// </summary>
	public static readonly List<Material> materials = new List<Material>();
	/// <summary>
	/// Cache of objects made by Make, by name: a second call with the same name returns the
	/// GameObject made first, so all members of a panel share one parent object.
	/// </summary>
	static readonly Dictionary<string, GameObject> named = new Dictionary<string, GameObject>();

	public static void Start()
	{
		// Clears objects, timers, prefs and input left by an earlier run before the scenes are
		// registered.
		Host.Reset();
		Host.Scene(0, "homeScene", Home);
		Host.Scene(1, "carScene", Customise);
		Host.Scene(2, "CoinPurchase", CoinStore);
		Host.Scene(3, "gameScene", Game);
		Host.SetScreen(480, 800);
		// Load builds scene 0 at once, and the frame after it runs that scene's Awake, Start and
		// first Update.
		Host.Load(0);
		Host.Frame(frame);
	}

	static void Home()
	{
		Begin();
		// The tag lets scripts find this object by FindWithTag.
		GameObject global = new GameObject("GlobalController") { tag = "GlobalController" };
		global.AddComponent<AudioSource>().name = "menu music";
		global.AddComponent<GlobalController>();
		HomeSceneController home = Add<HomeSceneController>("HomeSceneController");
		// Fill only fills GUITexture, GUIText, GameObject, Material and Texture2D fields, so the
		// ad component has to be assigned here.
		home.admob_interstial = home.gameObject.AddComponent<AdmobMIRETRA_Interstitial>();
		Fill(home);
		((GUIText)Make(typeof(GUIText), "quitTxt")).text = "Quit the game?";
		Button("quitYesBtn", home.quitYesBtnClicked);
		Button("quitNoBtn", home.quitnoBtnClicked);
	}

	static void Customise()
	{
		Begin();
		CustomiseController customise = Add<CustomiseController>("CustomiseController");
		// Prefab takes the rider out of the scene, so it neither shows nor updates until a copy is
		// instantiated.
		customise.riderBoy = Host.Prefab(new GameObject("riderBoy"));
		customise.riderGirl = Host.Prefab(new GameObject("riderGirl"));
		Fill(customise);
	}

	static void CoinStore()
	{
		Begin();
		Fill(Add<coinPurchaseController>("coinPurchaseController"));
	}

	static void Game()
	{
		Begin();
		GameController game = Add<GameController>("GameController");
		game.gameObject.AddComponent<AudioSource>().name = "game music";
		game.admob_interstial = game.gameObject.AddComponent<AdmobVNTIS_Interstitial>();
		// A trigger box with a Rigidbody, so Physics drops it to y = 0 and its overlaps call
		// OnTriggerEnter on both objects.
		game.Skate = Box("Skate", new Vector3(1.2f, 0.5f, 2), true);
		game.Skate.AddComponent<Rigidbody>();
		game.Skate.AddComponent<skateController>().gameController = game;
		// A solid box: an overlap calls OnCollisionEnter only when the other box is solid too, and
		// OnTriggerEnter when either box is a trigger.
		game.largeColider = Box("largeColider", new Vector3(1.5f, 1.5f, 1.5f), false);
		game.largeColider.AddComponent<manageTopCollider>();
		game.followObject = new GameObject("followObject");
		// All three start together at z = 1.5, so the camera's target and both boxes begin in one
		// place.
		game.Skate.transform.position = game.largeColider.transform.position = game.followObject.transform.position = new Vector3(0, 0, 1.5f);
		game.FarQuad = new GameObject("FarQuad");
		game.mainCam = new GameObject("mainCam").AddComponent<Camera>();
		game.mainCam.gameObject.AddComponent<FollowCar>().target = game.followObject.transform;
		// the pieces lie in the order that createTrack moves them: 1, 2, 0, 1, ...
		game.trackArray = new[] { 900f, 0f, 450f }.Select((z, i) =>
		{
			// track0 lies at z = 900, track1 at z = 0 and track2 at z = 450.
			GameObject piece = new GameObject("track" + i);
			piece.transform.position = new Vector3(0, 0, z);
			return piece;
		}).ToArray();
		game.riderBoy = Rider("riderBoy");
		game.riderGirl = Rider("riderGirl");
		game.Coin = Host.Prefab(Box("Coin", new Vector3(1, 1, 1), true));
		// Box sets each tag to the name, so the three obstacles carry the tags CentreObs,
		// carblocker1 and ice_cream, and the Coin prefab is appended last, at index 3.
		game.staticRoadObjArray = new[] { "CentreObs", "carblocker1", "ice_cream" }.Select(tag => Host.Prefab(Box(tag, new Vector3(2, 1, 2), false))).Append(game.Coin).ToArray();
		// Index 2 is the ice_cream object, so only that obstacle carries a sound.
		game.staticRoadObjArray[2].AddComponent<AudioSource>().name = "ice-cream van";
		Fill(game);
	}

	// an object tagged with its name, standing in a box
	static GameObject Box(string name, Vector3 size, bool trigger)
	{
		GameObject go = new GameObject(name) { tag = name };
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		// Lifts the box so that its bottom rests on the transform: a height of 0.5 gives a centre
		// at 0.25 and a span from y = 0 to 0.5.
		box.center = new Vector3(0, size.y / 2, 0);
		box.isTrigger = trigger;
		return go;
	}

	static GameObject Rider(string name)
	{
		GameObject rider = Host.Prefab(new GameObject(name));
		rider.AddComponent<riderController>();
		// The bools jumpBool and gameOverBool choose a clip by name; while neither is set, the
		// idle clip ride plays.
		Animator animator = rider.AddComponent<Animator>();
		animator.idle = "ride";
		animator.clips["jumpBool"] = "up_down";
		animator.clips["gameOverBool"] = "game_over";
		return rider;
	}

	static void Begin()
	{
		// Without this, Make would hand back objects from the scene before, which Load has
		// destroyed.
		materials.Clear();
		named.Clear();
	}

	static T Add<T>(string name) where T : MonoBehaviour, new() { return new GameObject(name).AddComponent<T>(); }

	// what an inspector holds: a placeholder for each empty GUITexture, GUIText, GameObject, Material
	// and Texture2D field, and arrays as long as the script indexes them
	static void Fill(MonoBehaviour script)
	{
		Type[] kinds = { typeof(GUITexture), typeof(GUIText), typeof(GameObject), typeof(Material), typeof(Texture2D) };
		// Only fields that are still null are filled, so values set earlier, such as riderBoy in
		// the car scene, are kept.
		foreach (FieldInfo f in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => f.GetValue(script) == null))
		{
			Type kind = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
			if (!kinds.Contains(kind))
				continue;
			if (!f.FieldType.IsArray)
			{
				f.SetValue(script, Make(kind, f.Name));
				continue;
			}
			// Arrays hold 3 items unless lengths says otherwise: coinTextureArray gets 4 textures,
			// named coinTextureArray0 to coinTextureArray3.
			Array items = Array.CreateInstance(kind, lengths.GetValueOrDefault(f.Name, 3));
			for (int i = 0; i < items.Length; i++)
				items.SetValue(Make(kind, f.Name + i), i);
			f.SetValue(script, items);
		}
	}

	static object Make(Type kind, string name)
	{
		if (kind == typeof(Texture2D))
			return new Texture2D(1, 1) { name = name };
		if (kind == typeof(Material))
		{
			materials.Add(new Material { name = name });
			return materials.Last();
		}
		if (named.TryGetValue(name, out GameObject made))
			return made;
		GameObject go = named[name] = new GameObject(name);
		// Panel names appear in no list, so the recursive Make for the parent stops after one
		// level.
		string panel = panels.FirstOrDefault(p => p.Value.Contains(name)).Key;
		if (panel != null)
			go.transform.parent = ((GameObject)Make(typeof(GameObject), panel)).transform;
		// The suffixes are dropped before the lookup: playBtnClick sits where playBtn sits, at (1,
		// 0), and a name not in the table sits at the centre.
		Vector2 p = at.GetValueOrDefault(name.Replace("Click", "").Replace("SplashEffect", ""), new Vector2(0.5f, 0.5f));
		go.transform.position = new Vector3(p.x, p.y, 0);
		if (kind == typeof(GUITexture))
		{
			GUITexture t = go.AddComponent<GUITexture>();
			// The texture takes the object's name, so Print can show which placeholder is drawn.
			t.texture = new Texture2D(1, 1) { name = name };
			return t;
		}
		if (kind == typeof(GUIText))
			return go.AddComponent<GUIText>();
		return go;
	}

	// a Unity UI button: a tap on it calls its handler
	class uiButton : MonoBehaviour
	{
		public GUITexture area;
		public Action onClick;

		void Update()
		{
			if (Input.GetMouseButtonDown(0) && area.HitTest(Input.mousePosition))
				onClick();
		}
	}

	static void Button(string name, Action onClick)
	{
		GUITexture area = (GUITexture)Make(typeof(GUITexture), name);
		uiButton button = area.gameObject.AddComponent<uiButton>();
		button.area = area;
		// A square of a sixth of the screen width, centred on the position; Screen.width is an
		// int, so with a width of 480 the inset is -40, -40, 80 x 80.
		button.area.pixelInset = new Rect(-Screen.width / 12, -Screen.width / 12, Screen.width / 6, Screen.width / 6);
		button.onClick = onClick;
	}

	public static void Swipe(float x1, float y1, float x2, float y2)
	{
		// A swipe takes two frames: the press at the first point, then the release at the second.
		Host.Touch(x1, y1, true, false);
		Host.Frame(frame);
		Host.Touch(x2, y2, false, true);
		Host.Frame(frame);
	}

	public static void Tap(float x, float y) { Swipe(x, y, x, y); }

	// the key goes down in one frame and is up in the next
	public static void Escape()
	{
		Host.Key(KeyCode.Escape);
		Host.Frame(frame);
		// If the first frame loads another scene, this second frame runs that scene's Awake, Start
		// and first Update before Print.
		Host.Frame(frame);
	}

	public static void Wait(float seconds)
	{
		// The count is rounded: Wait(1) runs 30 frames, and Wait(0.01) runs none, because 0.3
		// rounds to 0.
		for (int i = 0; i < Math.Round(seconds / frame); i++)
			Host.Frame(frame);
	}

	// what a player sees and hears
	public static void Print()
	{
		Console.WriteLine("== " + Host.levelName);
		foreach (GameObject o in Host.scene)
		{
			GUITexture t = o.GetComponent<GUITexture>();
			GUIText text = o.GetComponent<GUIText>();
			Animator animator = o.GetComponent<Animator>();
			// A disabled GUITexture is still caught by this branch, so it is not printed again as
			// a plain object.
			if (t)
			{
				Rect r = t.GetScreenRect();
				if (t.enabled)
					Console.WriteLine($"  {o.name}: {t.texture?.name} at {r.x:0},{r.y:0} size {r.width:0}x{r.height:0}");
			}
			else if (text)
			{
				// An enabled text that is empty shows nothing, so it is skipped.
				if (text.enabled && text.text != "")
					Console.WriteLine($"  \"{text.text.Replace("\n", " / ")}\"");
			}
			else if (!panels.ContainsKey(o.name) && !o.name.EndsWith("Controller"))
				Console.WriteLine($"  {o.name} [{o.tag}] at {o.transform.position}" + (animator ? " playing " + animator.GetCurrentAnimationClipState(0)[0].clip.name : ""));
		}
		foreach (Material m in materials)
			Console.WriteLine($"  material {m.name}: {m.mainTexture?.name}");
		Console.WriteLine("  sound: " + string.Join(", ", Host.scene.Select(o => o.audio).Where(a => a && a.isPlaying).Select(a => a.name).DefaultIfEmpty("none")));
	}
}

public static class Program
{
	public static void Main()
	{
		Scenes.Start();
		Scenes.Print();
		string line;
		// The loop ends when a script quits the application or when input runs out.
		while (!Host.quit && (line = Console.ReadLine()) != null)
		{
			string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			Func<int, float> n = i => float.Parse(w[i], CultureInfo.InvariantCulture);
			// The command is the first word followed by the number of words, so "tap 10 20"
			// becomes tap3; a wrong count, or an empty line (which becomes "0"), falls to the
			// default.
			switch (w.FirstOrDefault() + w.Length)
			{
				case "tap3": Scenes.Tap(n(1), n(2)); break;
				case "swipe5": Scenes.Swipe(n(1), n(2), n(3), n(4)); break;
				case "key2" when w[1] == "escape": Scenes.Escape(); break;
				case "tilt2": Host.SetTilt(n(1)); Host.Frame(Scenes.frame); break;
				case "wait2": Scenes.Wait(n(1)); break;
				// Changing the network runs no frame, but the screen is still printed.
				case "net2": Host.SetNetwork(w[1] == "on"); break;
				default:
					Console.WriteLine("commands: tap X Y | swipe X1 Y1 X2 Y2 | key escape | tilt X | wait S | net on | net off");
					// An unknown command skips Print.
					continue;
			}
			Scenes.Print();
		}
		if (Host.quit)
			Console.WriteLine("The game quit.");
	}
}
