/*
 * Drives the endless-runner game scene. Start resets the per-run flags on the shared
 * GlobalController, spawns the chosen rider onto the skate, places the first coins ahead, and
 * begins a timed countdown that sets startgame. Update keeps the camera target, the far backdrop
 * and the distance and coin counters in step with the skate. It also handles pause, the save-me
 * offer, the game-over panel and vertical swipes for jumping or ducking. placeRoadObject,
 * removeRoadObject and createTrack are public, so other scripts can grow and trim the road as the
 * skate advances. Distance and coin totals persist through PlayerPrefs and the GlobalController
 * that outlives scene reloads.
 */
using UnityEngine;

public class GameController : MonoBehaviour {
	
	public GameObject SaveMePanel;
	public GUIText saveMsgTxt;
	public GUITexture yesBtn;
	public GUITexture noBtn;
	public GUITexture saveBg;
	
	public GUITexture backBtn;
	public GUITexture resumeBtn;
	public GUITexture PauseBtn;
	public GameObject pauseAlertBox;
	public GameObject gmOvrAlertBox;
	public GUITexture gmOvrBg;
	public GUIText gmOvrHdrTxt;
	public GUIText gmOvrDistTxt;
	public GUIText gmOvrCoinTxt;
	public GUIText highestDistTxt;
	public GUIText speedTxt;
	public GUIText coinTxt;
	public GUIText distTxt;
	GlobalController globalController;
	public AdmobVNTIS_Interstitial admob_interstial;
	
	public GUITexture readystate;
	public GUITexture coinImg;
	public Texture2D[] start2DArray;
	public GameObject[] trackArray;
	public Texture2D[] coinTextureArray;
	public GameObject[] staticRoadObjArray;
	public GameObject Coin;
	public GameObject Skate;
	
	public GameObject followObject;
	public GameObject FarQuad;
	public GameObject riderBoy;
	public GameObject riderGirl;
	private GameObject rider;
	public GameObject largeColider;
	public Camera mainCam;
	public Material coinMat;
	
	private float xPos;
	
	private int timeToComplete = 3;
	private GameObject roadObject;
	private GameObject staticObj;
	private GameObject removeRoadObj;
	private Quaternion staticObjRot;
	private int staticObjIndex;
	/// <summary>
	/// The index last placed; placeRoadObject rerolls until it picks a different one, so the same
	/// obstacle never appears twice in a row.
	/// </summary>
	private int roadElementRepeatIndex;
	
  	private Vector3 skatePos;
	private Vector3 FarQuadPos;
	private Vector3 trackPos;
	private Vector3 largeCollPos;
	private Vector3 smallCollPos;
	private Vector3 saveMePos;
	private Vector3 jumpSkateVector;
	private Vector3 roadObjectPosition;
	
  	/// <summary>
  	/// Limits on the skate's x position; the spin animation on an upward swipe only plays while the
  	/// skate is between them.
  	/// </summary>
  	private float sketRotateXminVal = -4.5f;
	private float sketRotateXmaxVal = 4.5f;
	
	float swipeDirection;
	private Vector2 mouseStartPos;
	private bool manageTrack;
	private bool managePause;
	private bool manageSwipe;
	private bool showResultBool = false;
	
	/// <summary>
	/// Spawns two objects per call at the z held in initialZpos, moving that z forward by 25 after
	/// each one. The first object lands between x -4 and 0.5 and the second between 0.5 and 4;
	/// objects tagged CentreObs sit at x 0. With "gameSceneStart", a coin is placed instead of a
	/// random obstacle, though an index is still rolled to advance the repeat check. Each spawned
	/// object is added to roadObjArray.
	/// </summary>
	public void placeRoadObject(string sceneStr)
	{
		for(int i=0; i<2; i++)
		{
			staticObjIndex = Random.Range(0, staticRoadObjArray.Length);
			while(roadElementRepeatIndex == staticObjIndex)
			{
				staticObjIndex = Random.Range(0, staticRoadObjArray.Length);
			}
			roadElementRepeatIndex = staticObjIndex;
			if(sceneStr == "gameSceneStart")
			{
				staticObj = Coin;
			}else{
				staticObj = staticRoadObjArray[staticObjIndex];
			}
			if(i%2==0)
			{
				xPos = Random.Range(-4.0f, 0.5f);
			}else{
				xPos = Random.Range(0.5f, 4.0f);
			}
			
			if(staticObj.tag == "CentreObs")
			{
				xPos = 0.0f;
			}
			
			if(staticObj.tag == "carblocker1")
			{
				staticObjRot = Quaternion.Euler(0, Random.Range(45f, 90f), 0);
			}else if(staticObj.tag == "ice_cream"){
				staticObjRot = Quaternion.Euler(0, 90, 0);
			}else if(staticObj.tag == "Coin"){
				// Coins are placed on one shared material, so switching its texture recolours
				// every coin. Which texture is used depends on how far ahead the coin is: at z
				// 1200 the second test matches and index 1 is used.
				if(globalController.initialZpos <= 500f)
				{
					coinMat.mainTexture = coinTextureArray[0];
				}else if(globalController.initialZpos <= 2000f){
					coinMat.mainTexture = coinTextureArray[1];
				}else if(globalController.initialZpos <= 5000f){
					coinMat.mainTexture = coinTextureArray[2];
				}else{
					coinMat.mainTexture = coinTextureArray[3];
				}
				staticObjRot = Quaternion.Euler(0, 0, 0);
			}else{
				staticObjRot = Quaternion.Euler(0, 0, 0);
			}
			roadObjectPosition = new Vector3(xPos, 0f, globalController.initialZpos);		
			roadObject = Instantiate(staticObj, roadObjectPosition, staticObjRot) as GameObject;
			globalController.roadObjArray.Add(roadObject);
			globalController.initialZpos = globalController.initialZpos+25;
		}
	}
	
	/// <summary>
	/// Removes the two oldest entries from roadObjArray, mirroring the two that placeRoadObject
	/// adds. The list is expected to hold at least two objects.
	/// </summary>
	public void removeRoadObject()
	{
		for(int i=0; i<2; i++)
		{
			removeRoadObj = globalController.roadObjArray[0] as GameObject;
			Destroy(removeRoadObj);
			globalController.roadObjArray.RemoveAt(0);
		}
	}
	
	/// <summary>
	/// Fits each GUI texture to a square sized from the GlobalController's screen-width fractions.
	/// The negative half-size offsets centre each square on its transform position.
	/// </summary>
	void setTextureToAll()
	{
		
		backBtn.pixelInset = new Rect(-globalController.lSize/2,-globalController.lSize/2,globalController.lSize,globalController.lSize);
		resumeBtn.pixelInset = new Rect(-globalController.xlSize/2,-globalController.xlSize/2,globalController.xlSize,globalController.xlSize);
		PauseBtn.pixelInset = new Rect(-globalController.mSize/2,0f,globalController.mSize,globalController.mSize);
		coinImg.pixelInset = new Rect(-globalController.mSize,-globalController.mSize/2,globalController.mSize,globalController.mSize);
		readystate.pixelInset = new Rect(-globalController.lSize/2,-globalController.lSize/2,globalController.lSize,globalController.lSize);
		gmOvrBg.pixelInset = new Rect(-globalController.xlSize/2,-globalController.xlSize/2,globalController.xlSize,globalController.xlSize);
		saveBg.pixelInset = new Rect(-globalController.xlSize/2,-globalController.xlSize/2,globalController.xlSize,globalController.xlSize);
		
		yesBtn.pixelInset = new Rect(-globalController.mSize/2,-globalController.mSize/2,globalController.mSize,globalController.mSize);
		noBtn.pixelInset = new Rect(-globalController.mSize/2,-globalController.mSize/2,globalController.mSize,globalController.mSize);

		setFontToAll();
	}
	
	void setFontToAll()
	{
		saveMsgTxt.fontSize = (int)(0.052083333f*Screen.width);
		gmOvrHdrTxt.fontSize = (int)(0.05924479167f*Screen.width);
		gmOvrDistTxt.fontSize = (int)(0.04036458333f*Screen.width);
		gmOvrCoinTxt.fontSize = (int)(0.04036458333f*Screen.width);
		highestDistTxt.fontSize = (int)(0.052083333f*Screen.width);
		speedTxt.fontSize = (int)(0.052083333f*Screen.width);
		coinTxt.fontSize = (int)(0.052083333f*Screen.width);
		distTxt.fontSize = (int)(0.052083333f*Screen.width);
	}
	
	/// <summary>
	/// Reads the saved rider choice, spawns that model, and parents it to the skate at zero local
	/// offset so it moves with the board.
	/// </summary>
	void createRider()
	{
		globalController.selectedRider = PlayerPrefs.GetInt("selectedRider");
		
		if(globalController.selectedRider == 0)
		{
			rider = Instantiate(riderBoy, this.transform.position, this.transform.rotation) as GameObject;	
		}else{
			rider = Instantiate(riderGirl, this.transform.position, this.transform.rotation) as GameObject;	
		}
		rider.transform.parent = Skate.transform;
		rider.transform.localPosition = new Vector3(0, 0, 0);
	}
	
	void Start () {
		GameObject go = GameObject.FindWithTag ("GlobalController");
		if(go != null)
		{
			globalController = go.GetComponent<GlobalController>();
		}
		
		// With sound on, the persistent menu music is paused and this scene's own looping audio
		// plays instead.
		if(globalController.soundString == "on")
		{
			globalController.audio.Pause();
			this.audio.Play();
			this.audio.loop = true;
		}
		
		createRider ();
		roadObjectPosition = Vector3.zero;
		smallCollPos = largeCollPos = trackPos = FarQuadPos =  skatePos = Vector3.zero;
		globalController.breakPressed = false;
		globalController.speedPressed = false ;
		globalController.swipeFlag = false;
		globalController.jumpBool = false;
		globalController.gameOverFlag = false;
		globalController.checkTriggerBool = false;
		globalController.roadBlockerTrigger = false;
		
		setTextureToAll ();
		
		globalController.scenetext = "From Game Scene";
		
		skatePos = followObject.transform.position;
		FarQuadPos = FarQuad.transform.position;
		// The colliders copy only the skate's x and z; their y stays at zero.
		largeCollPos.x = smallCollPos.x = skatePos.x;
		largeCollPos.z = smallCollPos.z = skatePos.z;
		// Track pieces are moved forward in 450-unit steps from here; see createTrack.
		trackPos.z = 900;
		globalController.trackIndex = 0;
		manageTrack = true;
		globalController.startgame = false;
		readystate.enabled = false;
		managePause = false;
		manageSwipe = false;
		showResultBool = false;
		gmOvrAlertBox.SetActive(false);
		pauseAlertBox.SetActive(false);
		// Starts the chain zeroCount → firstCount → secondCount → thirdCount → GoCount, about 2,
		// 3, 4, 5 and 5.5 seconds in. Input counts as game input only once thirdCount sets
		// startgame.
		Invoke ("zeroCount" , 2f);
		
		mouseStartPos = Vector2.zero;
		swipeDirection = 0f;
		staticObjIndex = 0;
		roadElementRepeatIndex = 0;
		
		// The save-me flow sets this before reloading the scene. The skate restarts at the camera
		// target's x and z with y 0, and the flag is cleared so a later normal start does not
		// repeat this.
		if(globalController.saveMeBool)
		{
			saveMePos = skatePos;
			saveMePos.y = 0f;
			globalController.saveMeBool = false;
			Skate.transform.position = saveMePos;
		}
		
		// Two placeRoadObject calls of two objects each put four coins at skate z +25, +50, +75
		// and +100.
		globalController.initialZpos = Skate.transform.position.z+25;
		
		for(int i=0; i<2; i++)
		{
			placeRoadObject("gameSceneStart");
		}
		SaveMePanel.SetActive(false);
	}
	
	/// <summary>
	/// Disables the large collider for one second, letting a downward swipe pass under obstacles
	/// that it would otherwise hit.
	/// </summary>
	void hideLargeCol()
	{
		largeColider.SetActive(false);
		Invoke("activateLargeColider", 1f);
	}
	
	void showResult()
	{
		globalController.coinNum = PlayerPrefs.GetInt("totalCollectedCoins");
		// Subtracts the 1.5-unit starting offset and converts to km, so 2501.5 shows as "2.50 km".
		gmOvrDistTxt.text = "Total Distance Covered : "+((globalController.totalLocalDistance-1.5f)/1000).ToString("F2")+" km\nHighest Dist : "+((globalController.totalCoveredDistance-1.5f)/1000).ToString("F2")+" km";
		gmOvrCoinTxt.text  = "You have collected "+globalController.localCollectedCoin+" Coins\nTotal Coins : "+globalController.coinNum.ToString();
		// The results stay up for 10 seconds unless a click calls goToHome sooner.
		Invoke("goToHome", 10f);
	}
	
	void goToHome()
	{
		Application.LoadLevel("homeScene");
		interstitialAds();
	}
	
	void Update () {
		
		// The large collider follows the skate every frame, including while it is disabled by a
		// downward swipe.
		largeColider.transform.position = Skate.transform.position;
		
		swipeDirection = 0f;
		
		// While the game is over and the results are not yet shown, the save-me panel stays open
		// with the current price.
		if(!showResultBool && globalController.gameOverFlag)
		{
			saveMsgTxt.text = "Would you like to survive\nwith "+globalController.survivalFactor+" coins?";
			SaveMePanel.SetActive (true);
		}
		
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			PauseBtn.enabled = false;
			managePause = true;
			// A near-zero time scale freezes movement and scaled-time Invokes such as the
			// countdown, while Update keeps reading input for the pause buttons.
			Time.timeScale = 0.000001f;
			pauseAlertBox.SetActive (true);
		}
		
		// Button checks run in priority order. A press that hits none of the active buttons is
		// recorded as the start of a possible swipe.
		if(Input.GetMouseButtonDown(0))
		{
			mouseStartPos = Vector2.zero;
			manageSwipe = false;
			if(globalController.startgame && !showResultBool && !globalController.gameOverFlag && !managePause && PauseBtn.HitTest(Input.mousePosition))
			{
				PauseBtn.enabled = false;
				managePause = true;
				Time.timeScale = 0.000001f;
				pauseAlertBox.SetActive (true);
			}else if(managePause && backBtn.HitTest(Input.mousePosition))
			{
				Time.timeScale = 1;
				Application.LoadLevel("homeScene");
			}else if(managePause && resumeBtn.HitTest(Input.mousePosition))
			{
				pauseAlertBox.SetActive (false);
				PauseBtn.enabled = true;
				managePause = false;
				Time.timeScale = 1;
			}else if(!showResultBool && globalController.gameOverFlag && yesBtn.HitTest(Input.mousePosition))
			{
                // Saving costs survivalFactor coins, and the price rises by 10 each time.
                // totalLocalDistance is kept in globalSkatePos.z so the reloaded run continues
                // counting from here. saveMeBool is set after the reload is requested and is read
                // by the reloaded scene's Start. Without enough coins, the coin purchase scene
                // opens instead.
                if(globalController.coinNum >= globalController.survivalFactor)
                {
                    globalController.globalSkatePos.z = globalController.totalLocalDistance;
                    globalController.coinNum = globalController.coinNum - globalController.survivalFactor;
                    PlayerPrefs.SetInt("totalCollectedCoins", globalController.coinNum);
                    globalController.survivalFactor = globalController.survivalFactor + 10;
                    SaveMePanel.SetActive(false);
                    Application.LoadLevel(Application.loadedLevel);
                    globalController.saveMeBool = true;
                }else {
                    Application.LoadLevel("CoinPurchase");
                }
			}else if(!showResultBool && globalController.gameOverFlag && noBtn.HitTest(Input.mousePosition))
			{
				showResultBool = true;
				SaveMePanel.SetActive(false);
				gmOvrAlertBox.SetActive (true);
				showResult();
			}else if(showResultBool && globalController.gameOverFlag)
			{
				goToHome();
			}else{
				mouseStartPos = Input.mousePosition;
				manageSwipe = true;
			}
		}
		
		if(Input.GetMouseButtonUp(0))
		{
			globalController.breakPressed = false;
			globalController.speedPressed = false;
			if(manageSwipe)
			{
				// Only the vertical drag counts. More than 75 pixels either way is a swipe: up
				// makes the skate jump, down ducks it.
				swipeDirection = (Input.mousePosition.y - mouseStartPos.y);
				float tempNum = swipeDirection;
				if (swipeDirection < 0)
					tempNum = -swipeDirection;
				if(globalController.startgame && tempNum > 75)
				{
					
					globalController.swipeFlag = true;
					if(swipeDirection > 0)
					{
						// Lifts the skate to y 2.25 and 2.5 units forward over 0.03 seconds.
						// RotateBy with y 1 adds one full turn about y over half a second.
						iTween.MoveTo(Skate, iTween.Hash("y", 2.25f, "z", Skate.transform.position.z + 2.5f, "time", 0.03f, "easetype", iTween.EaseType.easeInOutSine));   
						if(Skate.transform.position.x < sketRotateXminVal || Skate.transform.position.x > sketRotateXmaxVal)
						{
							//Nothing
						}else{
							iTween.RotateBy(Skate,iTween.Hash("y",1,"time",0.5f,"easeType","easeInOutQuad"));
						}
					}else{
						Invoke("hideLargeCol", 0.25f);
					}
				}
				
			}
		}
		
		// Progress tracking stops while the game is over, so the totals freeze at the moment of
		// the crash.
		if(!globalController.gameOverFlag)
		{
			skatePos.x = Skate.transform.position.x;
			skatePos.z = Skate.transform.position.z;
			followObject.transform.position = skatePos;
			
			// The far backdrop stays 180 units ahead of the skate.
			FarQuadPos.z = Skate.transform.position.z + 180;
			FarQuad.transform.position = FarQuadPos;
			
			
			speedTxt.text = string.Empty;
			
			// Run distance is the saved offset from earlier save-me restarts plus the skate's
			// current z. A new best is written to PlayerPrefs straight away, so it survives
			// quitting mid-run.
			globalController.totalLocalDistance = (globalController.globalSkatePos.z + skatePos.z);
			globalController.totalCoveredDistance = PlayerPrefs.GetFloat("heighestDistance");
			globalController.coinNum = PlayerPrefs.GetInt("totalCollectedCoins");
			if(globalController.totalLocalDistance > globalController.totalCoveredDistance)
			{
				globalController.totalCoveredDistance = globalController.totalLocalDistance;
				PlayerPrefs.SetFloat("heighestDistance", globalController.totalCoveredDistance);
			}
			globalController.totalCoveredDistance = PlayerPrefs.GetFloat("heighestDistance");
			
			distTxt.text = "Distance : "+(globalController.totalLocalDistance-1.5f).ToString("F2")+"m";
			highestDistTxt.text = "Highest Dist : "+(globalController.totalCoveredDistance-1.5f).ToString("F2")+"m";
			coinTxt.text = "$"+globalController.coinNum.ToString();
		}
		
	}
	
	void activateLargeColider()
	{
		largeColider.SetActive (true);
	}
	
	/// <summary>
	/// Each call moves trackPos 450 further, to 1350 on the first call. It then moves the track
	/// piece after trackIndex, wrapping: with three pieces and trackIndex 2, piece 0 is moved.
	/// trackIndex itself is not changed here.
	/// </summary>
	public void createTrack()
	{
		trackPos.z += 450;
		trackArray[(globalController.trackIndex+1)%trackArray.Length].transform.position = trackPos;
		coinTxt.text = "trck Indx: "+globalController.trackIndex;
	}
	
	void zeroCount()
	{
		readystate.enabled = true;
		Invoke ("firstCount" , 1f);
	}
	
	void firstCount()
	{
		readystate.texture = start2DArray[0];
		Invoke ("secondCount", 1f);
	}
	
	void secondCount()
	{
		readystate.texture = start2DArray[1];
		Invoke ("thirdCount", 1f);
	}
	
	/// <summary>
	/// The third countdown image unlocks play; GoCount hides the indicator half a second later.
	/// </summary>
	void thirdCount()
	{
		readystate.texture = start2DArray[2];
		Invoke ("GoCount", 0.5f);
		globalController.startgame = true;
	}
	
	void GoCount()
	{
		readystate.enabled = false;
	}
	
	//Interstitial Ads Starts//
	public void interstitialAds()
	{
		// An ad is shown only if one has finished loading, and the next one starts loading right
		// after it is shown.
		if(admob_interstial && admob_interstial.isInterstitialLoaded())
		{
			admob_interstial.displayInterstitial();
			admob_interstial.loadInterstitial();
		}
	}
	//Interstitial Ads Ends//
	
}
