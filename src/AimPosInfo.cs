/*
 * Holds an aim position, X damping and change speed; constructors without those arguments use
 * damping 0 and change speed 25.
 */
using UnityEngine;
public class AimPosInfo{
	public Vector3 pos;
	public float XDamping;
	public float changeSpeed;
	public AimPosInfo(Vector3 p, float x, float _changeSpeed){
		pos = p;
		XDamping = x;
		changeSpeed = _changeSpeed;
	}
	public AimPosInfo(Vector3 p){
		pos = p;
		changeSpeed = 25;
		XDamping = 0;
	}
	public AimPosInfo(){
		pos = Vector3.zero;
		changeSpeed = 0;
		XDamping = 0;
		changeSpeed = 25;
	}
}
