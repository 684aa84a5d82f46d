/*
 * Chase camera for a target. In LateUpdate, after targets have moved in Update, it eases its yaw
 * toward the target's yaw and its height toward the target height plus height, sits distance
 * behind the target along that yaw, then looks at the target.
 */
using UnityEngine;

public class SmoothFollow : MonoBehaviour {
	
	public Transform target;
	public float distance = 10.0f;
	public float height = 5.0f;
	public float heightDamping = 2.0f;
	public float rotationDamping = 3.0f;
	
	private Vector3 tmpPos;
	
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void  LateUpdate (){
		if(!target){
			return;
		}
		float  wantedRotationAngle = target.eulerAngles.y;
		float  wantedHeight = target.position.y + height;
		float  currentRotationAngle = transform.eulerAngles.y;
		float  currentHeight = transform.position.y;
		// Damping times deltaTime is the fraction of the gap closed per frame: 3 * 0.016 moves
		// about 5%.
		currentRotationAngle = Mathf.LerpAngle (currentRotationAngle, wantedRotationAngle, rotationDamping*Time.deltaTime);
		currentHeight = Mathf.Lerp (currentHeight, wantedHeight, heightDamping*Time.deltaTime);
		Quaternion  currentRotation = Quaternion.Euler (0, currentRotationAngle, 0);
		tmpPos = target.position;
		tmpPos -= currentRotation * Vector3.forward * distance;
		tmpPos.y = currentHeight;
		transform.position = tmpPos;
		transform.LookAt (target);
	}
}
