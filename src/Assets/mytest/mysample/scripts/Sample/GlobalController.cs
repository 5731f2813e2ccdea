/*
 * Holds the state shared across scenes: GUI sizes from screen width, rider selections, run and
 * best distances, coins, flags read by the scene controllers, and the road object list. Awake
 * keeps a single instance alive across scene loads, and Start writes default PlayerPrefs on first
 * launch.
 */
using UnityEngine;
using System.Collections;

public class GlobalController : MonoBehaviour {
	
	public float guiBtnSize = 128;
	public string scenetext = string.Empty;
	/// <summary>
	/// Set to the first instance that survives Awake. Other scripts in this document find it by tag
	/// instead.
	/// </summary>
	public static GlobalController globalController;
	
	public float xxlSize;
	public float xlSize;
	public float lSize;
	public float mSize;
	public float sSize;
	public float xsSize;
	public float xxsSize;
	
	public float currentSpeed = 20;
	
	public float moveHorizontal;
	public float moveVertical;
	
	public float removeRoadObjectIndex;
	
	public float totalCoveredDistance;
	public int coinNum;
	public int localCollectedCoin;
	
	public int selectedPack;
	public int selectedCap;
	public int selectedDress;
	public int selectedSket;
	public int selectedRider;
	public bool gameOverFlag;
	public bool startgame;
	public bool breakPressed;
	public bool speedPressed;
	public bool swipeFlag;
	
	public string[] productIdArray;
	public string[] coinValueArray;
	
	public bool jumpBool;
	public bool checkTriggerBool;
	public bool roadBlockerTrigger;
	public bool checkRemoveObjectBool;
	
	public Vector3 globalSkatePos;
	
	public bool saveMeBool;
	public float totalLocalDistance;
	
	public float initialZpos;
	public int trackIndex;
	/// <summary>
	/// Road objects in spawn order; placeRoadObject appends and removeRoadObject removes from the
	/// front.
	/// </summary>
	public System.Collections.ArrayList roadObjArray;
	
	public string soundString;
	/// <summary>
	/// Coin price of the next save-me, raised by 10 after each purchase.
	/// </summary>
	public int survivalFactor;
	
	
	/// <summary>
	/// Defaults are written only when the "version2" key is missing, on first launch. After that,
	/// stored coins, best distance, rider and sound settings are left untouched.
	/// </summary>
	void resetAllValues()
	{
		if(PlayerPrefs.HasKey("version2"))
		{
			
		}else{
			PlayerPrefs.SetString("version2", "new");
			totalCoveredDistance = 0;
			coinNum = 0;
			selectedRider = 0;
			selectedRider = 0;
			PlayerPrefs.SetFloat("heighestDistance", totalCoveredDistance);
			PlayerPrefs.SetInt("totalCollectedCoins", coinNum);
			PlayerPrefs.SetInt("selectedRider", selectedRider);
			PlayerPrefs.SetString("sound", "on");
			PlayerPrefs.SetString("showAd", "true");
		}
	}
	
	// Use this for initialization
	void Start () {
		swipeFlag = false;
		productIdArray = new string[] {"mthsk002","mthsk003","mthsk004"};
		coinValueArray = new string[] {"1000","5000","10000"};
		resetAllValues();
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void Awake()
	{
		// Sizes are fractions of screen width; at 720 pixels wide, xlSize is 480, lSize 240 and
		// mSize 120.
		xxlSize = (4.0f/3.0f)*Screen.width;
		xlSize = (2.0f/3.0f)*Screen.width;
		lSize = (1.0f/3.0f)*Screen.width;
		mSize = (1.0f/6.0f)*Screen.width;
		sSize = (1.0f/12.0f)*Screen.width;
		xsSize = (1.0f/24.0f)*Screen.width;
		xxsSize = (1.0f/48.0f)*Screen.width;
		
		// When a scene that contains this object is loaded again, the new copy is destroyed and
		// the first instance keeps its state.
		if (globalController)
		{
			DestroyImmediate(gameObject);
		}else	
		{
			DontDestroyOnLoad(gameObject);
			globalController = this;
		}
	}
}
