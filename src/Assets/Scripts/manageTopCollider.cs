/*
 * Ends the game on any collision by setting flags on the GlobalController found by tag in Start.
 */
using UnityEngine;

public class manageTopCollider : MonoBehaviour {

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
	
	}

	void OnCollisionEnter(Collision collision)
	{
		// Sound plays only for ice_cream, only if its clip is not already playing and sound is on.
		if(collision.gameObject.tag == "ice_cream" && !collision.gameObject.audio.isPlaying && globalController.soundString == "on")
		collision.gameObject.audio.Play();
		
		// Runs for every collision, whatever the tag.
		globalController.gameOverFlag = true;
		globalController.startgame = false;
	}

	void OnTriggerEnter(Collider other)
	{
	}
}
