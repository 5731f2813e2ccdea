/*
 * Runs the rider customisation screen. Start links to the persistent GlobalController, starts the
 * music if needed, sizes the on-screen buttons, shows the stored coin and distance stats, and
 * spawns the saved rider model. Update then reacts to clicks: Back and Escape return to scene 0,
 * Play loads the game scene, and the cap, dress and skate buttons cycle through options. The rider
 * button swaps between the two models and saves the choice. After every click, the chosen textures
 * are written onto the shared materials, so the spawned rider shows the current selection.
 */
using UnityEngine;

public class CustomiseController : MonoBehaviour {
	public GUITexture backBtn;
	public GUITexture playBtn;

	public GUITexture capBtn;
	public GUITexture dressBtn;
	public GUITexture sketBtn;

	public GUITexture playerBtn;
	public GUITexture capBtnSplashEffect;
	public GUITexture dressBtnSplashEffect;
	public GUITexture sketBtnSplashEffect;


	public GUITexture loadingView;
	public GUIText headerTxt;
	public GUIText statTxt;

	public Texture2D[] playerBtnTextureArr;

	public Texture2D[] bandTextureArr;
	public Texture2D[] capTextureArr;
	public Texture2D[] dressTextureArr;
	public Texture2D[] sketTextureArr;

	public Texture2D[] LcapTextureArr;
	public Texture2D[] LdressTextureArr;

	public Material bandMat;
	public Material capMat;
	public Material dressMat;
	public Material sketMat;

	public Material LcapMat;
	public Material LdressMat;

	public GameObject riderBoy;
	public GameObject riderGirl;
	/// <summary>
	/// The rider instance now in the scene; it is destroyed and rebuilt whenever the rider button
	/// toggles between the two models.
	/// </summary>
	private GameObject rider;
	private Vector3 riderPos;
	private Quaternion riderRotation;

	private GlobalController globalController;
	// Use this for initialization
	void Start () {
		GameObject go = GameObject.FindWithTag ("GlobalController");
		if(go != null)
		{
			globalController = go.GetComponent<GlobalController>();
		}
		// The GlobalController object survives scene loads, so its music may already be playing;
		// it is started only when it is silent and the stored sound setting is "on".
		if(!globalController.audio.isPlaying && globalController.soundString == "on")
		{
			globalController.audio.Play();
		}
		setTextureToAll ();

		loadingView.enabled = false;
		globalController.scenetext = "From Car Scene";
		headerTxt.text = "Customize\nPlayer";
		globalController.coinNum = PlayerPrefs.GetInt("totalCollectedCoins");
		globalController.totalCoveredDistance = PlayerPrefs.GetFloat("heighestDistance");
		// The stored distance is divided by 1000 for display, so 2500 shows as "2.50 km".
		statTxt.text = "Coin: "+globalController.coinNum +"\nHighest Distance: "+ (globalController.totalCoveredDistance/1000).ToString("F2")+" km";
		globalController.gameOverFlag = false;

		globalController.selectedRider = PlayerPrefs.GetInt("selectedRider");

		// selectedRider is used directly as an index, so playerBtnTextureArr needs entries for 0
		// and 1.
		playerBtn.texture = playerBtnTextureArr [globalController.selectedRider];
		riderPos = new Vector3 (0, 0.02f, 0);
		riderRotation = Quaternion.Euler (0, 150.5f, 0);
		createRider ();
	}

	void Update() {

		if(Input.GetKeyDown(KeyCode.Escape))
		{
			Application.LoadLevel(0);		
		}

		if(Input.GetMouseButtonDown(0))
		{
			if(backBtn.HitTest(Input.mousePosition))
			{
				Application.LoadLevel(0);
			}
			else if(playBtn.HitTest(Input.mousePosition))
			{
				loadingView.enabled = true;
				Application.LoadLevel("gameScene");
			}else if(capBtn.HitTest(Input.mousePosition))
			{
				// Each option steps 0, 1, 2 and then wraps back to 0, so the texture arrays below
				// need at least three entries. These choices live only in GlobalController; they
				// are not written to PlayerPrefs.
				if(globalController.selectedCap < 2)
				{
					globalController.selectedCap ++;
				}else{
					globalController.selectedCap = 0;
				}
			}else if(dressBtn.HitTest(Input.mousePosition))
			{
				if(globalController.selectedDress < 2)
				{
					globalController.selectedDress ++;
				}else{
					globalController.selectedDress = 0;
				}
			}else if(sketBtn.HitTest(Input.mousePosition))
			{
				if(globalController.selectedSket < 2)
				{
					globalController.selectedSket ++;
				}else{
					globalController.selectedSket = 0;
				}
			}else if(playerBtn.HitTest(Input.mousePosition))
			{
				// Flips between 0 and 1 and persists the result, so the game scene's own
				// createRider spawns the same model.
				if(globalController.selectedRider == 0)
				{
					globalController.selectedRider = 1;
				}else{
					globalController.selectedRider = 0;
				}		
				playerBtn.texture = playerBtnTextureArr[globalController.selectedRider];
				PlayerPrefs.SetInt("selectedRider", globalController.selectedRider);
				// The old model is removed before the new one is spawned at the same position, so
				// only one rider stands on screen.
				Destroy(rider);
				createRider();
			}
			
			// This runs on any click, even one that hits no button. Setting mainTexture changes
			// the shared material, which retextures every renderer that uses it. The band texture
			// follows selectedCap, and the boy and girl models use separate cap and dress
			// materials.
			if(globalController.selectedRider == 0)
			{
				bandMat.mainTexture = bandTextureArr[globalController.selectedCap];
				capMat.mainTexture = capTextureArr[globalController.selectedCap];
				dressMat.mainTexture = dressTextureArr[globalController.selectedDress];
			}else{
				LcapMat.mainTexture = LcapTextureArr[globalController.selectedCap];
				LdressMat.mainTexture = LdressTextureArr[globalController.selectedDress];			
			}
			sketMat.mainTexture = sketTextureArr[globalController.selectedSket];
		}	
	}
	
	void createRider()
	{
		if(globalController.selectedRider == 0)
		{
			rider = Instantiate(riderBoy, riderPos, riderRotation) as GameObject;
		}else{
			rider = Instantiate(riderGirl, riderPos, riderRotation) as GameObject;
		}		
	}

	void setTextureToAll()
	{
		// Button sizes come from GlobalController's screen-width fractions. playBtn's negative x
		// offset makes it extend left of its anchor by one lSize, while backBtn extends right of
		// its anchor.
		backBtn.pixelInset = new Rect (0, 0, globalController.lSize, globalController.lSize);
		playBtn.pixelInset = new Rect (-globalController.lSize, 0, globalController.lSize, globalController.lSize);

		playerBtn.pixelInset = new Rect (0, -globalController.mSize/2, globalController.mSize, globalController.mSize);
		capBtn.pixelInset = new Rect (-globalController.mSize/2, -globalController.mSize/2, globalController.mSize, globalController.mSize);
		dressBtn.pixelInset = new Rect (-globalController.mSize/2, -globalController.mSize/2, globalController.mSize, globalController.mSize);
		sketBtn.pixelInset = new Rect (-globalController.mSize/2, -globalController.mSize/2, globalController.mSize, globalController.mSize);

		capBtnSplashEffect.pixelInset = new Rect (-globalController.lSize/2, -globalController.lSize/2, globalController.lSize, globalController.lSize);
		dressBtnSplashEffect.pixelInset = new Rect (-globalController.lSize/2, -globalController.lSize/2, globalController.lSize, globalController.lSize);
		sketBtnSplashEffect.pixelInset = new Rect (-globalController.lSize/2, -globalController.lSize/2, globalController.lSize, globalController.lSize);

		// The loading view is a square as tall as the screen, centred on its anchor.
		loadingView.pixelInset = new Rect (-Screen.height/2, -Screen.height/2, Screen.height, Screen.height);
		if(Screen.width > 640)
		{
			statTxt.fontSize = 50;
		}else{
			statTxt.fontSize = 30;
		}
	}
}
