/*
 * Runs the home menu. On start it resets the per-run values kept on the shared GlobalController,
 * sizes the menu images from the screen height and the controller's size values, and applies the
 * saved sound setting. Each frame it tests a mouse press against separate click areas, which
 * either load scene 1, 2 or 3 or toggle and save the sound state. Escape opens a quit panel. While
 * the panel is open every button is blocked until quitnoBtnClicked closes it or quitYesBtnClicked
 * quits.
 */
using UnityEngine;

// for handling home scene texture and button clicks
public class HomeSceneController : MonoBehaviour
{
	/// <summary>
	/// Index 0 is shown while sound is on and index 1 while it is off, so the array needs at least
	/// two textures.
	/// </summary>
	public Texture2D[] soundTextureArray;

	public GUITexture carSceneBtn;
	public GUITexture coinSceneBtn;
	public GUITexture gameSceneBtn;
	public GUITexture soundBtn;
	
	/// <summary>
	/// These separate GUITextures are the ones hit-tested in Update; the visible buttons above only
	/// draw.
	/// </summary>
	public GUITexture gameSceneBtnClick;
	public GUITexture coinSceneBtnClick;
	public GUITexture carSceneBtnClick;
	public GUITexture soundBtnClick;
	
	public GUITexture bgImage;
	public GUITexture shadowImage;
	
	public GUITexture loadingView;
	
	public GameObject quitpanel;
	/// <summary>
	/// True while the quit panel is shown; every button branch in Update checks it, so presses
	/// behind the panel are ignored.
	/// </summary>
	private bool isquitPanelOpened;
    public AdmobMIRETRA_Interstitial admob_interstial;
	
	GlobalController globalController;

	// Use this for initialization
	void Start () 
	{
		GameObject gObj = GameObject.FindWithTag("GlobalController");
		
		// check for the global controller
		if(gObj != null)
			globalController = gObj.GetComponent<GlobalController>();
		
		// Clears values left on the shared controller from an earlier visit before any other scene
		// is loaded from here.
		globalController.globalSkatePos = Vector3.zero;
		globalController.saveMeBool = false;
		globalController.totalLocalDistance = 0.0f;
		globalController.initialZpos = 25.0f;
		globalController.removeRoadObjectIndex = 0.0f;
		globalController.localCollectedCoin = 0;
		globalController.trackIndex = 0;
		globalController.roadObjArray = new System.Collections.ArrayList();
		
		globalController.survivalFactor = 5;

		loadingView.enabled = false;
		
		globalController.selectedCap = globalController.selectedDress = globalController.selectedSket = 0;
		
		// The layout reads size values from globalController, so it has to run after the lookup
		// above.
		setTextureToAll();
		

		// Only the exact string "on" enables sound; a missing key gives an empty string and takes
		// the off branch.
		globalController.soundString = PlayerPrefs.GetString("sound");
		if(globalController.soundString == "on")
		{
			soundBtn.texture = soundTextureArray[0];
			if(!globalController.audio.isPlaying)
			{
				globalController.audio.Play();
				globalController.audio.loop = true;
			}
		}
		else
		{
			soundBtn.texture = soundTextureArray[1];
			globalController.audio.Pause();
		}

        quitpanel.SetActive(false);
        isquitPanelOpened = false;
    }
	
	// Update is called once per frame
	void Update () 
	{
		// These checks are separate ifs, not else-ifs, so a press inside overlapping click areas
		// runs every matching branch.
		if(Input.GetMouseButtonDown(0))
		{
			if(carSceneBtnClick.HitTest(Input.mousePosition) && !isquitPanelOpened)
			{
				loadingView.enabled = true;
				Application.LoadLevel(1);
				// Checking the reference first skips the ad when no interstitial component is
				// assigned; after one is shown, another is requested.
				if (admob_interstial && admob_interstial.isInterstitialLoaded())
				{
					admob_interstial.displayInterstitial();
					admob_interstial.loadInterstitial();
				}
			}
			
			if(coinSceneBtnClick.HitTest(Input.mousePosition) && !isquitPanelOpened)
			{
				loadingView.enabled = true;
				Application.LoadLevel(2);
			}

				if(gameSceneBtnClick.HitTest(Input.mousePosition) && !isquitPanelOpened)
				{
					loadingView.enabled = true;
					Application.LoadLevel(3);
				}
			
			if(soundBtnClick.HitTest(Input.mousePosition) && !isquitPanelOpened)
			{
				// Flips the state, swaps the icon and pauses or resumes the shared audio, then
				// saves the new string so that Start applies it next time.
				if(globalController.soundString == "on")
				{
					globalController.soundString = "off";
					soundBtn.texture = soundTextureArray[1];
					globalController.audio.Pause();
				}
				else
				{
					globalController.soundString = "on";
					soundBtn.texture = soundTextureArray[0];
					if(!globalController.audio.isPlaying)
					{
						globalController.audio.Play();
						globalController.audio.loop = true;
					}
				}
				PlayerPrefs.SetString("sound", globalController.soundString);
			}
		}
		
		// Escape only opens the panel; the panel's own buttons call the two public methods below
		// to quit or to close it.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			quitpanel.SetActive(true);
            isquitPanelOpened = true;
        }
	}

	private void setTextureToAll()
	{
		// Full-screen images are squares of screen height centred on their anchor: at a height of
		// 720 the rect is (-360, -360, 720, 720).
		loadingView.pixelInset = new Rect(-Screen.height/2, -Screen.height/2, Screen.height, Screen.height);
		bgImage.pixelInset = new Rect(-Screen.height/2, -Screen.height/2, Screen.height, Screen.height);
		shadowImage.pixelInset = new Rect(-Screen.height/2, -Screen.height/2, Screen.height, Screen.height);
		
		gameSceneBtn.pixelInset = new Rect(0.0f, -(globalController.xlSize/2), globalController.xlSize, globalController.xlSize);
		carSceneBtn.pixelInset = new Rect(-globalController.xlSize, -(globalController.xlSize/2), globalController.xlSize, globalController.xlSize);
		coinSceneBtn.pixelInset = new Rect(-(globalController.xlSize/2), -(globalController.xlSize/2), globalController.xlSize, globalController.xlSize);
		soundBtn.pixelInset = new Rect(0.0f, 0.0f, globalController.lSize, globalController.lSize);

		// Click areas are xlSize wide but only mSize tall and centred vertically, so the live
		// region is a horizontal band inside each visible button.
		gameSceneBtnClick.pixelInset = new Rect(0.0f, -(globalController.mSize/2), globalController.xlSize, globalController.mSize);
		coinSceneBtnClick.pixelInset = new Rect(-globalController.xlSize, -(globalController.mSize/2), globalController.xlSize, globalController.mSize);
		carSceneBtnClick.pixelInset = new Rect(-globalController.xlSize, -(globalController.mSize/2), globalController.xlSize, globalController.mSize);
		soundBtnClick.pixelInset = new Rect(0.0f, 0.0f, globalController.lSize, globalController.sSize);
	}

    public void quitYesBtnClicked()
    {
        Application.Quit();
    }


    public void quitnoBtnClicked()
    {
        quitpanel.SetActive(false);
        isquitPanelOpened = false;
    }
}
