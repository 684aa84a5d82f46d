/*
 * Loops this object's TweenAlpha and TweenPosition: each OnFinish call waits 0.2 s, then rewinds
 * both and plays them forward again.
 */
using UnityEngine;

public class LightTween : MonoBehaviour {
	private TweenAlpha alphaTweener;

	private TweenPosition positionTweener;
	// Use this for initialization
	void Awake () {
		alphaTweener = GetComponent<TweenAlpha>();
		positionTweener = GetComponent<TweenPosition>();
	}

	public void OnFinish()
	{
		Invoke("RestartTweens", 0.2f);
	}
	
	private void RestartTweens()
	{
		alphaTweener.ResetToBeginning();
		alphaTweener.PlayForward();
		
		positionTweener.ResetToBeginning();
		positionTweener.PlayForward();
	}
}
