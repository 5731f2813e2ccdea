/*
 * Runs the coin store scene. The player picks a coin pack with the arrow buttons or a horizontal
 * swipe, confirms in a yes/no box, and the purchase is sent through OpenIAB. Awake registers
 * handlers on OpenIABEventManager's events and OnDestroy removes them, while Start lays out the
 * GUI, sizes the text and calls OpenIAB.init. A successful purchase adds coins to
 * globalController.coinNum, saves the total in PlayerPrefs, consumes the purchase and returns to
 * scene 0. The selected pack index lives on globalController, and Update redraws the pack image,
 * the coin texts and the saved total from it every frame.
 */
using UnityEngine;
using OnePF;

// for handling market texture and button clicks
public class coinPurchaseController : MonoBehaviour
{
	private const string SKU = "sku";
	private const string SKU_AMMO = "sku_ammo_general";
	private const string SKU_MEDKIT = "sku_medkit_general";
	private const string SKU_SUBSCRIPTION = "sku_sub_general";

	/// <summary>
	/// Product ids passed to OpenIAB; OnPurchaseSucceded maps each one back to the coin amount it
	/// adds.
	/// </summary>
	public const string COIN_1000 = "mths001";
	public const string COIN_5000 = "mths002";
	public const string COIN_10000 = "mths003";

	GlobalController globalController;
	
	public GUITexture coin_store_bg;
	public Texture2D BackImg;
	public Texture2D PlayImg;
	
	public GUITexture backButton;
	public GUITexture coinPackButton;
	public GUITexture buyButton;
	public GUITexture leftButton;
	public GUITexture rightButton;
	
	public GUITexture loadingView;
	public GUITexture collectedCoins;
	
	public GUIText coinText;
	public GUIText msgTxt;
	
	public GUITexture yesButton;
	public GUITexture noButton;
	public GUITexture purchaseView;
	public GUIText purchaseText;
	public GUIText totalCoinText;
	public GameObject purchaseBox;
	
	public GameObject BackAlertBox;
	public GUITexture BackPanel;
	public GUITexture BackYesBtn;
	public GUITexture BackNoBtn;
	public GUIText BackTxt;
	
	/// <summary>
	/// Together with purchaseClicked, these flags decide which click branches in Update may run.
	/// </summary>
	private bool clickActive;
	private bool purchaseAlert;
	private bool swipeActive;
	private bool BackAlert;

	private float swipeDirection;
	
	private Vector2 mouseStartPos;
	
	private string productIdStr;
	private bool purchaseClicked;

	string _label = string.Empty;
	private bool _isInitialized;
	
	/// <summary>
	/// Its length sets how many packs can be selected. selectedPack also indexes the controller's
	/// coinValueArray and productIdArray, so those need at least as many entries.
	/// </summary>
	public Texture2D[] coinPackTextureArray;

	void Awake()
	{
		// Handlers are registered in Awake, before Start calls OpenIAB.init, so callbacks raised
		// during initialization are received.
		initializeINAPP_Methods();
	}
	
	void setTextureToAll()
	{
		backButton.pixelInset 		= new Rect(0.0f, 0.0f, globalController.lSize, globalController.lSize);
		collectedCoins.pixelInset 	= new Rect(-globalController.mSize, 0.0f, globalController.mSize, globalController.mSize);
		buyButton.pixelInset 		= new Rect(-globalController.mSize, -globalController.mSize/2, globalController.mSize, globalController.mSize);
		
		coinPackButton.pixelInset 	= new Rect(-(globalController.xlSize/2), -(globalController.xlSize/2), globalController.xlSize, globalController.xlSize);
		leftButton.pixelInset 		= new Rect(0.0f, -globalController.mSize/2, globalController.mSize, globalController.mSize);
		rightButton.pixelInset 		= new Rect(-globalController.mSize, -globalController.mSize/2, globalController.mSize, globalController.mSize);
		
		yesButton.pixelInset 		= new Rect(-globalController.mSize/2, -globalController.mSize/2, globalController.mSize, globalController.mSize);
		noButton.pixelInset 		= new Rect(-globalController.mSize/2, -globalController.mSize/2, globalController.mSize, globalController.mSize);
		
		purchaseView.pixelInset 	= new Rect(-(globalController.xlSize/2), -(globalController.xlSize/2), globalController.xlSize, globalController.xlSize);
		
		BackPanel.pixelInset 		= new Rect(-(globalController.xlSize/2), -(globalController.xlSize/2), globalController.xlSize, globalController.xlSize);
		BackYesBtn.pixelInset 		= new Rect(-globalController.mSize/2, -globalController.mSize/2, globalController.mSize, globalController.mSize);
		BackNoBtn.pixelInset 		= new Rect(-globalController.mSize/2, -globalController.mSize/2, globalController.mSize, globalController.mSize);

		// Unlike the background, the loading view is a square of screen width: at 1080 wide the
		// rect is (-540, -540, 1080, 1080).
		loadingView.pixelInset 		= new Rect(-Screen.width/2, -Screen.width/2, Screen.width, Screen.width);
		coin_store_bg.pixelInset 	= new Rect(-Screen.height/2, -Screen.height/2, Screen.height, Screen.height);

		// play the GLOBAL audio at the background
		if(!globalController.audio.isPlaying && globalController.soundString == "on")
			globalController.audio.Play();
	}
	
	void setFontToAll()
	{
		// Font sizes scale with screen width: at 1024 pixels wide msgTxt gets (int)(0.048828125 ×
		// 1024) = 50.
		msgTxt.fontSize = (int)(0.048828125f * Screen.width);
		coinText.fontSize = (int)(0.065104164f * Screen.width);
		purchaseText.fontSize = (int)(0.05859375f * Screen.width);
		totalCoinText.fontSize = (int)(0.071614586f * Screen.width);
		BackTxt.fontSize = (int)(0.052083332f * Screen.width);
	}
	
	void setClickActive()
	{
		clickActive = true;
	}
	
	// Use this for initialization
	void Start () 
	{
		GameObject gObj = GameObject.FindWithTag("GlobalController");
		
		// check for the global controller
		if(gObj != null)
			globalController = gObj.GetComponent<GlobalController>();
		
		msgTxt.text = string.Empty;
		
		purchaseClicked = false;
		
		clickActive = true;
		swipeActive = false;
		
		swipeDirection = 0.0f;
		mouseStartPos = Vector2.zero;
		
		loadingView.enabled = false;
		
		setTextureToAll();
		setFontToAll();
		
		purchaseBox.SetActive(false);
		purchaseAlert = false;
		
		BackAlertBox.SetActive(false);
		BackAlert = false;

		Invoke("setClickActive", 1);

		// initlaize the IN_APP
		initializeINAPP();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Escape leaves the store at once, whatever dialog or purchase is in progress.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			Application.LoadLevel(0);
		}

		if(Input.GetMouseButtonDown(0))
		{
			// Each press clears the previous swipe; only a press that hits no control while no
			// dialog is open starts a new one, in the last branch.
			swipeDirection = 0.0f;
			mouseStartPos = Vector2.zero;
			swipeActive = false;
			
			// The else-if chain handles one control per press, and the first five branches need
			// both dialogs closed and no purchase pending.
			if(clickActive && !purchaseClicked && !BackAlert && !purchaseAlert && backButton.HitTest(Input.mousePosition))
			{
				Application.LoadLevel(0);
			}
			else if(clickActive && !purchaseClicked && !BackAlert && !purchaseAlert && buyButton.HitTest(Input.mousePosition))
			{
				purchaseText.text = "Would you like to\npurchase "+globalController.coinValueArray[globalController.selectedPack] + " Coins?";
				purchaseBox.SetActive(true);
				purchaseAlert = true;
			}
			else if(clickActive && !purchaseClicked && !BackAlert && !purchaseAlert && coinPackButton.HitTest(Input.mousePosition))
			{
				purchaseText.text = "Would you like to\npurchase "+globalController.coinValueArray[globalController.selectedPack] + " Coins?";
				purchaseBox.SetActive(true);
				purchaseAlert = true;
			}
			else if(clickActive && !purchaseClicked && !BackAlert && !purchaseAlert && leftButton.HitTest(Input.mousePosition))
			{
				msgTxt.text = string.Empty;
				
				// The arrows wrap around: left from pack 0 goes to the last pack, and right from
				// the last pack goes to 0.
				if(globalController.selectedPack > 0)
					globalController.selectedPack--;
				else
					globalController.selectedPack = coinPackTextureArray.Length-1;
			}
			else if(clickActive && !purchaseClicked && !BackAlert && !purchaseAlert && rightButton.HitTest(Input.mousePosition))
			{
				msgTxt.text = string.Empty;
				if(globalController.selectedPack < coinPackTextureArray.Length-1)
					globalController.selectedPack++;
				else
					globalController.selectedPack = 0;
			}
			else if(clickActive && !purchaseClicked && !BackAlert && purchaseAlert && yesButton.HitTest(Input.mousePosition))
			{
				productIdStr = globalController.productIdArray[globalController.selectedPack];

				// Without a connection the box closes with a message and no purchase starts. With
				// one, purchaseClicked blocks all clicks until OnPurchaseFailed clears it or a
				// success loads scene 0.
				if(Application.internetReachability != NetworkReachability.NotReachable)
				{
					purchaseClicked = true;
					msgTxt.text = "Please Wait..";

					// The SKU is chosen by the pack's coin value: 1000 and 5000 match their
					// products, and every other value buys COIN_10000. int.Parse throws if the
					// entry is not a whole number.
					if(int.Parse(globalController.coinValueArray[globalController.selectedPack]) == 1000)
						OpenIAB.purchaseProduct(COIN_1000, string.Empty);
					else if(int.Parse(globalController.coinValueArray[globalController.selectedPack]) == 5000)
						OpenIAB.purchaseProduct(COIN_5000, string.Empty);
					else
						OpenIAB.purchaseProduct(COIN_10000, string.Empty);
				}
				else
				{
					purchaseClicked = false;
					msgTxt.text = "You are not connected to internet.";
				}
				
				purchaseBox.SetActive(false);
				purchaseAlert = false;
			}
			else if(clickActive && !purchaseClicked && !BackAlert && purchaseAlert && noButton.HitTest(Input.mousePosition))
			{
				purchaseBox.SetActive(false);
				purchaseAlert = false;
			}
			else if(clickActive && !purchaseClicked && !BackAlert && !purchaseAlert)
			{
				// A press on empty space records its position so that the release can be measured
				// as a swipe.
				swipeActive = true;
				mouseStartPos = Input.mousePosition;
			}
		}
		
		if(Input.GetMouseButtonUp(0) && swipeActive && !purchaseAlert)
		{
			// Only horizontal travel counts. Pressing at x 400 and releasing at x 300 gives -100,
			// which passes the 75-pixel threshold and moves to the next pack. A rightward drag
			// moves to the previous pack, with the same wrap-around as the arrows.
			swipeDirection = Input.mousePosition.x - mouseStartPos.x;
			float temp = swipeDirection;
			if(swipeDirection < 0.0f)
				temp = -swipeDirection;
			
			if(temp > 75)
			{
				swipeActive = false;
				
				if(swipeDirection < 0.0f)
				{
					if(globalController.selectedPack < coinPackTextureArray.Length-1)
						globalController.selectedPack++;
					else
						globalController.selectedPack = 0;
				}
				else if(swipeDirection > 0.0f)
				{
					if(globalController.selectedPack > 0)
						globalController.selectedPack--;
					else
						globalController.selectedPack = coinPackTextureArray.Length-1;
				}
			}
		}
		
		// This runs every frame, so a change to selectedPack or coinNum, including one made by a
		// purchase callback, shows on the next frame; the total is also written to PlayerPrefs
		// each frame.
		coinPackButton.texture = coinPackTextureArray[globalController.selectedPack];
		
		coinText.text = globalController.coinValueArray[globalController.selectedPack] + " Coins";
		totalCoinText.text = globalController.coinNum +"";
		PlayerPrefs.SetInt("totalCollectedCoins", globalController.coinNum);
	}

	#region InitializeINAPP

	public void initializeINAPP()
	{
		// A UnityException from mapping or init is swallowed, so the store scene keeps running
		// without billing.
		try
		{
			// map skus for each store they are defined in
			OpenIAB.mapSku(COIN_1000, OpenIAB_Android.STORE_GOOGLE, COIN_1000);
			// The three products use the same id in the app and on the Google store.
			OpenIAB.mapSku(COIN_5000, OpenIAB_Android.STORE_GOOGLE, COIN_5000);
			OpenIAB.mapSku(COIN_10000, OpenIAB_Android.STORE_GOOGLE, COIN_10000);

			var options = new Options();
			// The inventory is not checked during init; OnBillingSupported queries it for the
			// three products instead.
			options.checkInventory = false;
			options.verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING;
			options.storeKeys.Add( OpenIAB_Android.STORE_GOOGLE, "YOUR_GOOGLE_PLAY_PUBLIC_KEY" );   
			
			OpenIAB.init(options);
		}
		catch (UnityException)
		{
		}
	}
	
	private bool VerifyDeveloperPayload(string developerPayload)
	{
		// Returns true for every payload, so each check that calls it passes.
		bool result = true;
		return result;
	}

	void OnBillingSupported()
	{
		// Asks which of the three products are owned; the answer arrives in
		// OnQueryInventorySucceeded or OnQueryInventoryFailed.
		OpenIAB.queryInventory( new string[] { COIN_1000, COIN_5000, COIN_10000 });
	}
	
	private void OnBillingNotSupported(string error)
	{
	}
	
	/// <summary>
	/// Any of the three products still owned is consumed here without adding coins; only
	/// OnPurchaseSucceded credits coins.
	/// </summary>
	private void OnQueryInventorySucceeded(Inventory inventory)
	{
		// check for purchases; if the product is consumable it means we need to eat it since this is not server-controlled
		Purchase pur1 = inventory.GetPurchase(COIN_1000);
		
		// have to check for developer payload in purchase
		// since we have not consumed purchase yet, it is valid
		if(pur1 != null && VerifyDeveloperPayload(pur1.DeveloperPayload))
		{
			OpenIAB.consumeProduct(inventory.GetPurchase(COIN_1000));
		}
		
		// check for purchases; if the product is consumable it means we need to eat it since this is not server-controlled
		Purchase pur2 = inventory.GetPurchase(COIN_5000);
		
		// have to check for developer payload in purchase
		// since we have not consumed purchase yet, it is valid
		if(pur2 != null && VerifyDeveloperPayload(pur2.DeveloperPayload))
		{
			OpenIAB.consumeProduct(inventory.GetPurchase(COIN_5000));
		}
		
		// check for purchases; if the product is consumable it means we need to eat it since this is not server-controlled
		Purchase pur3 = inventory.GetPurchase(COIN_10000);
		
		// have to check for developer payload in purchase
		// since we have not consumed purchase yet, it is valid
		if(pur3 != null && VerifyDeveloperPayload(pur3.DeveloperPayload))
		{
			OpenIAB.consumeProduct(inventory.GetPurchase(COIN_10000));
		}
	}
	
	private void OnQueryInventoryFailed(string error)
	{
	}
	
	// Called when we make a purchase
	private void OnPurchaseSucceded(Purchase purchase)
	{
		if(!VerifyDeveloperPayload(purchase.DeveloperPayload))
		{
			// if the developer payload fails verification do not consume it
			return;
		}

		// A SKU outside the three cases adds no coins and is not consumed, but the lines after the
		// switch still set showAd to false and load scene 0.
		switch(purchase.Sku)
		{
		case COIN_1000:
			globalController.coinNum += 1000;
			PlayerPrefs.SetInt("totalCollectedCoins", globalController.coinNum);
			OpenIAB.consumeProduct(purchase);
			break;
			
		case COIN_5000:
			globalController.coinNum += 5000;
			PlayerPrefs.SetInt("totalCollectedCoins", globalController.coinNum);
			OpenIAB.consumeProduct(purchase);
			break;
			
		case COIN_10000:
			globalController.coinNum += 10000;
			PlayerPrefs.SetInt("totalCollectedCoins", globalController.coinNum);
			OpenIAB.consumeProduct(purchase);
			break;
		}

		PlayerPrefs.SetString("showAd", "false");
		Application.LoadLevel(0);

	}
	
	// Called when a purchase fails
	private void OnPurchaseFailed(int errorCode, string error)
	{
		// Clearing this lets the store accept clicks again after a failed purchase.
		purchaseClicked = false;
	}
	
	// Called always when consumption is complete
	private void OnConsumePurchaseSucceeded(Purchase purchase)
	{

	}
	
	// Called when consume fails
	private void OnConsumePurchaseFailed(string error)
	{

	}

	// Called when a purchase is unpacked from a restore transactions response
	private void OnTransactionRestored(string sku)
	{

	}

	// Called when restore transactions request succeeded
	private void OnRestoreSucceeded()
	{

	}

	// Called when restore transactions fails
	private void OnRestoreFailed(string error)
	{

	}

	// De-registration of all event handlers when the object with the event handlers is destroyed.
	private void OnDestroy()
	{
		// OpenIABEventManager's events are reached through the type, so the handlers are removed
		// here to stop callbacks reaching this destroyed object.
		removeINAPP();
	}

	public void initializeINAPP_Methods()
	{
		// setup the event handlers
		OpenIABEventManager.billingSupportedEvent 			+= OnBillingSupported;
		OpenIABEventManager.billingNotSupportedEvent 		+= OnBillingNotSupported;
		OpenIABEventManager.queryInventorySucceededEvent 	+= OnQueryInventorySucceeded;
		OpenIABEventManager.queryInventoryFailedEvent 		+= OnQueryInventoryFailed;
		
		OpenIABEventManager.purchaseSucceededEvent 			+= OnPurchaseSucceded;
		OpenIABEventManager.purchaseFailedEvent 			+= OnPurchaseFailed;
		OpenIABEventManager.consumePurchaseSucceededEvent 	+= OnConsumePurchaseSucceeded;
		OpenIABEventManager.consumePurchaseFailedEvent 		+= OnConsumePurchaseFailed;
		
		OpenIABEventManager.transactionRestoredEvent 		+= OnTransactionRestored;
		OpenIABEventManager.restoreSucceededEvent 			+= OnRestoreSucceeded;
		OpenIABEventManager.restoreFailedEvent 				+= OnRestoreFailed;
		
	}
	
	/// <summary>
	/// Removes exactly the handlers added in initializeINAPP_Methods; a handler added there but
	/// left out here would stay registered.
	/// </summary>
	public void removeINAPP()
	{
		OpenIABEventManager.billingSupportedEvent 			-= OnBillingSupported;
		OpenIABEventManager.billingNotSupportedEvent 		-= OnBillingNotSupported;
		OpenIABEventManager.queryInventorySucceededEvent 	-= OnQueryInventorySucceeded;
		OpenIABEventManager.queryInventoryFailedEvent 		-= OnQueryInventoryFailed;
		
		OpenIABEventManager.purchaseSucceededEvent 			-= OnPurchaseSucceded;
		OpenIABEventManager.purchaseFailedEvent 			-= OnPurchaseFailed;
		OpenIABEventManager.consumePurchaseSucceededEvent 	-= OnConsumePurchaseSucceeded;
		OpenIABEventManager.consumePurchaseFailedEvent 		-= OnConsumePurchaseFailed;
		
		OpenIABEventManager.transactionRestoredEvent 		-= OnTransactionRestored;
		OpenIABEventManager.restoreSucceededEvent 			-= OnRestoreSucceeded;
		OpenIABEventManager.restoreFailedEvent 				-= OnRestoreFailed;
	}
	#endregion
}
