using UnityEngine;

// moves the skate, has the GameController move the track and the road objects ahead, and collects the coins
public class skateController : MonoBehaviour {

	public GameController gameController;
	public float trackLength = 450f;
	public float sideSpeed = 10f;

	private GlobalController globalController;

	// Use this for initialization
	void Start () {
		GameObject controller = GameObject.FindWithTag("GlobalController");
		if (controller != null) {
			globalController = controller.GetComponent ("GlobalController") as GlobalController;
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Nothing moves until the countdown sets startgame, and nothing moves after game over.
		if (!globalController.startgame || globalController.gameOverFlag)
			return;

		globalController.moveHorizontal = Input.acceleration.x;
		Vector3 pos = transform.position;
		// Sideways speed comes from tilt times sideSpeed. A tilt of 0.5 at 60 fps moves 0.5 * 10 /
		// 60 ≈ 0.083 per frame.
		pos.x += globalController.moveHorizontal * sideSpeed * Time.deltaTime;
		pos.z += globalController.currentSpeed * Time.deltaTime;
		transform.position = pos;

		// the piece behind the skate goes ahead once the skate has passed into the next one
		GameObject behind = gameController.trackArray[(globalController.trackIndex + 1) % gameController.trackArray.Length];
		// The track piece is moved only once the skate is a full trackLength (450) past its start.
		if (pos.z > behind.transform.position.z + trackLength)
		{
			gameController.createTrack();
			globalController.trackIndex++;
		}

		// a pair left from an earlier run of the level is gone already, and counts as passed
		GameObject nearest = globalController.roadObjArray[1] as GameObject;
		if (!nearest || pos.z > nearest.transform.position.z)
		{
			gameController.removeRoadObject();
			gameController.placeRoadObject("gameScene");
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Coin")
		{
			globalController.localCollectedCoin++;
			// The saved total goes up on every coin, so it is kept even if the run never reaches
			// its end.
			PlayerPrefs.SetInt("totalCollectedCoins", PlayerPrefs.GetInt("totalCollectedCoins") + 1);
			// An inactive coin gets no more trigger calls, so it cannot be counted twice.
			other.gameObject.SetActive(false);
		}
	}
}
