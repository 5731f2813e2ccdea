/*
 * Chase camera: each LateUpdate it places itself a fixed distance behind the target along the
 * target's smoothed yaw, eases its height towards a point above the target, and looks at the
 * target.
 */
using UnityEngine;

public class FollowCar : MonoBehaviour {

	
	GlobalController globalController;
	public Transform target;
	public Transform bike;
 
	public float distance;
	public float height;
	public float heightDamping;
	public float rotationDamping;
	public float acc;
	public float zoomRatio = 1f ;
	public float defaultFov = 35f ;
	
	void Start () {
		
			GameObject go = GameObject.FindWithTag ("GlobalController");
		if(go != null)
		{
			globalController = go.GetComponent<GlobalController>();
		}
		
		// Start overrides whatever values the Inspector set for these four fields.
		distance = 5f;
		height = 1f;
		heightDamping = 2f;
		rotationDamping = 20f;
		
	}

	void FixedUpdate () {
	}
	

	void LateUpdate () {
			if (!target)
			return;
 
		float wantedRotationAngle = target.eulerAngles.y;
		float wantedHeight = target.position.y + height;
 
		float currentRotationAngle = transform.eulerAngles.y;
		float currentHeight = transform.position.y;
 
		// The fraction moved per frame is damping times frame time; at 60 fps with rotationDamping
		// 20 that is about a third of the remaining angle each frame.
		currentRotationAngle = Mathf.LerpAngle (currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);
		currentHeight = Mathf.Lerp (currentHeight, wantedHeight, heightDamping * Time.deltaTime);
 
		var currentRotation = Quaternion.Euler (0, currentRotationAngle, 0);
		
		transform.position = target.position;
		// Steps back 5 units along the smoothed heading; the next line then replaces only the
		// height with the eased value.
		transform.position -= currentRotation * Vector3.forward * distance;
		transform.position = new Vector3(transform.position.x,currentHeight,transform.position.z);
		transform.LookAt (target);
	}


}
