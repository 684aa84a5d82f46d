/*
 * Feeds the material's _TimeValue with Time.time mod 16 rounded up, so the value cycles every 16
 * seconds.
 */
using UnityEngine;

public class SpriteAnimator : MonoBehaviour
{	
	private float timeValue = 0f;
	
	void FixedUpdate ()
	{
		timeValue = Mathf.Ceil(Time.time % 16f);
		transform.renderer.material.SetFloat("_TimeValue", timeValue);
	}
}
