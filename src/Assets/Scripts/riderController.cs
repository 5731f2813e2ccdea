/*
 * Drives the rider's Animator from GlobalController flags each frame: a swipe starts a jump, the
 * up_down clip ends it, and the game-over flag sets a game-over state.
 */
using UnityEngine;

public class riderController : MonoBehaviour {

	protected Animator animator;

	private GlobalController globalController;

	// Use this for initialization
	void Start () {
		GameObject controller = GameObject.FindWithTag("GlobalController");
		if (controller != null) {
			globalController = controller.GetComponent ("GlobalController") as GlobalController;
		}
		animator = GetComponent<Animator>();
		
	
		animator.SetBool ("jumpBool", false);
	}
	
	// Update is called once per frame
	void Update () {

		if (globalController.swipeFlag) {
			animator.SetBool ("jumpBool", true);
			// Clearing the flag consumes the swipe, so one swipe triggers one jump.
			globalController.swipeFlag = false;
		}


		// Checks that layer 0 has a current clip before reading its name.
		if (animator.GetCurrentAnimationClipState(0).Length > 0) {
		if(animator.GetCurrentAnimationClipState(0)[0].clip.name == "up_down") 
		{
						animator.SetBool ("jumpBool", false);
				}
		}
		
		if (globalController.gameOverFlag)
		{
			animator.SetBool ("gameOverBool", true);
		}

	}
}
