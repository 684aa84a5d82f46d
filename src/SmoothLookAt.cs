/*
 * Turns toward target each LateUpdate, slerping by deltaTime times damping when smooth is set,
 * otherwise snapping with LookAt; without target nothing happens.
 */
using UnityEngine;

public class SmoothLookAt : MonoBehaviour
{
	public Transform target;
	public float damping = 6.0f;
	public bool smooth = true;
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	void  LateUpdate ()
	{
		if (target) {
			if (smooth) {
				Quaternion  rotation = Quaternion.LookRotation (target.position - transform.position);
				transform.rotation = Quaternion.Slerp (transform.rotation, rotation, Time.deltaTime * damping);
			} else {
				transform.LookAt (target);
			}
		}
	}
}
