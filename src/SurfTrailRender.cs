/*
 * Feeds the player's foot positions into three Skidmarks strips (left, middle and right) and two
 * FanShapeSkidMarks while the player is on the ground. Each AddSkidMark call returns an index that
 * is passed back on the next call, through lastSkid or lastFanSkidLeft and lastFanSkidRight.
 * Resetting one of these to -1 ends its strip, so the next mark starts a new one. MobileLayer
 * checks in Awake can turn off the fans or the middle strip. Fan marks are laid during the first
 * half second after landing, and after that only while the player has steered one way for longer
 * than maxLeftRightWaitTime.
 */
using UnityEngine;

public class SurfTrailRender : MonoBehaviour {

	public Skidmarks[] skid;
	public float maxOffsetDis=10;
	public float minOffsetDis=5;
	public PlayerController playerControl;
    public PlayerFootPosition playerFootPos;
    public Transform PlayerRotationPart;
	public float maxLeftRightWaitTime=0.3f;
	public float maxCameToMaxHeightTime=0.5f;
	public FanShapeSkidMarks fanSkidLeft;
	public FanShapeSkidMarks fanSkidRight;
	private int lastFanSkidLeft=-1;
	private int lastFanSkidRight=-1;
	
	
	/// <summary>
	/// The slots are 0 for the left strip, 1 for the middle and 2 for the right.
	/// </summary>
	private int[] lastSkid = new int[]{-1,-1,-1};
	
	private float curOnGroundTime=1000;
	private float curLeftTime=0;
	private float curRightTime=0;
	
	private bool isDrawFan=true;
	
	 Vector3 outDir;
	 private bool isThreeTrail=true;
	
	private Vector3  tmpV3=Vector3.zero;
	public float maxDeltaTime = 0.04f;	
	private bool preIsLeft=true;
	
	private void Awake(){
		if(playerControl==null){
			playerControl = GetComponent<PlayerController>();
		}
		if(playerFootPos==null)
		{
			playerFootPos = GetComponent<PlayerFootPosition>();
		}
		// When a check disables the fans or the middle strip, their components are disabled here
		// as well.
		isDrawFan=!MobileLayer.isCommonPhone();
		isThreeTrail=!MobileLayer.isSamllPhone();
		if(!isDrawFan){
			fanSkidLeft.enabled=false;
			fanSkidRight.enabled=false;
		}
		if(!isThreeTrail){
			skid[1].enabled=false;
		}
	}
	
	void Start () {
		initTrail();
		initFanTrail();
	}
	
	void Update () 
	{
		updateTrail();
		// updateTrail runs first, so the outDir read by the fan code has already been set for this
		// frame.
		if(!playerControl.IsGameFinding&&!GameState.Instance.isGameOBState()&&isDrawFan&&!playerControl.IsGameBegining){
			updateFanTrail();
		}
	}
	
	/// <summary>
	/// This assumes skid holds at least three entries.
	/// </summary>
	public void clearAllSkid(){
		skid[0].clear();
        skid[1].clear();
        skid[2].clear();
		
		fanSkidLeft.clear();
        fanSkidRight.clear();
	}
	private void initTrail(){
		skid[0].InitMark(playerControl,true,minOffsetDis,maxOffsetDis);
		skid[1].InitMark(playerControl,true,minOffsetDis,maxOffsetDis);
		skid[2].InitMark(playerControl,true,minOffsetDis,maxOffsetDis);
	}
	private void updateTrail()
	{
		if(playerControl != null)
		{
			// Being airborne breaks all three strips, so the marks after landing do not join onto
			// the marks from before the jump.
			if(!playerControl.IsOnGround)
			{
				lastSkid[ 0] = -1;
				lastSkid[ 1] = -1;
				lastSkid[ 2] = -1;
			}
			else
			{
                DrawSkidMark(playerFootPos.LeftPos, (playerFootPos.LeftPos + playerFootPos.RightPos) / 2, playerFootPos.RightPos);
			}
		}
	}
	protected void DrawSkidMark(Vector3 LeftPos, Vector3 MidPos, Vector3 rightPos)
	{
		if(skid != null)
		{     
            // outDir points from the left foot to the right foot. The left strip gets -outDir, so
            // both side strips drift outward.
            outDir=(rightPos-LeftPos).normalized;
            Vector3 sn = Vector3.zero;
            if (playerControl.IsGameFinding)
            {
                sn = Vector3.up;
            }
            else
            {
                sn = playerControl.getHeigtNormal();
            }
            lastSkid[0] = skid[0].AddSkidMark(LeftPos, sn, -outDir, 1, lastSkid[0], Time.time);
			if(GameState.Instance.isGaming()&&isThreeTrail){
                lastSkid[1] = skid[1].AddSkidMark(MidPos, sn, outDir, 0.5f, lastSkid[1], Time.time);
			}
            lastSkid[2] = skid[2].AddSkidMark(rightPos, sn, outDir, 1, lastSkid[2], Time.time);
		}
		else
		{
			lastSkid[ 0] = -1;
			lastSkid[ 1] = -1;
			lastSkid[ 2] = -1;
		}
	}
	
	private void initFanTrail(){
		fanSkidLeft.InitMark(playerControl,true, maxOffsetDis);
		fanSkidRight.InitMark(playerControl,true, maxOffsetDis);
		// With MaxValue, the landing burst is skipped until the player has been airborne once,
		// which sets the timer to 0.
		curOnGroundTime=float.MaxValue;
	}
	
	protected void DrawFanSkidMark(Vector3 position, Vector3 outDir,Vector3 normal, float heightScale,  bool isLeft)
	{
		if(isLeft){
			// preIsLeft is shared by both sides. The first call after a change of side only ends
			// that side's chain, and marks resume on the following call.
			if(preIsLeft!=isLeft){ lastFanSkidLeft = -1;}
			else lastFanSkidLeft = fanSkidLeft.AddSkidMark(position, outDir , normal, heightScale, Time.time, isLeft,false, lastFanSkidLeft);
		}
		else{
			
			if(preIsLeft!=isLeft){ lastFanSkidRight = -1;}
			else lastFanSkidRight = fanSkidRight.AddSkidMark(position,  outDir , normal, heightScale, Time.time, isLeft,false, lastFanSkidRight);
			
		}
		preIsLeft=isLeft;
		
	}
	
	private void updateFanTrail()
	{
		
		if(playerControl != null)
		{
			if(!playerControl.IsOnGround||playerControl.IsOnTopWave)
			{
				// Being airborne or on top of a wave restarts the landing timer.
				curOnGroundTime=0;
				return ;
			}
			else{
				curOnGroundTime+=Time.deltaTime;
				// During the first 0.5 s on the ground, both fans are drawn every frame. Note the
				// left fan uses RightPos. A CurCosYAngle of 1 gives heights of 0 (left) and 1
				// (right); 0 gives 0.5 for each.
				if(curOnGroundTime<0.5f){
					tmpV3=playerControl.getHeigtNormal();
					lastFanSkidLeft = fanSkidLeft.AddSkidMark(playerFootPos.RightPos, outDir, tmpV3, -playerControl.CurCosYAngle*0.5f+0.5f, Time.time, true, true,lastFanSkidLeft); 
					lastFanSkidRight = fanSkidRight.AddSkidMark(playerFootPos.LeftPos, outDir, tmpV3, playerControl.CurCosYAngle*0.5f+0.5f, Time.time, false, true,lastFanSkidRight);
					
				}else{
					if(playerControl.Direction==DirectionKind.left){
						curLeftTime+=Time.deltaTime;
						curRightTime=0;
					}else if(playerControl.Direction==DirectionKind.right){
						curLeftTime=0;
						curRightTime+=Time.deltaTime;
					}else{
						curLeftTime=0;
						curRightTime=0;
					}
					
					// For example, with a wait time of 0.3 and a maxCameToMaxHeightTime of 0.5,
					// steering left for 0.55 s gives a height of 0.25 / 0.5 = 0.5. The opposite
					// fan's chain is cut.
					if(curLeftTime > maxLeftRightWaitTime){
						DrawFanSkidMark(playerFootPos.RightPos, outDir, playerControl.getHeigtNormal(), Mathf.Clamp01((curLeftTime-maxLeftRightWaitTime)/maxCameToMaxHeightTime),  true);
						lastFanSkidRight=-1;
					}else if(curRightTime > maxLeftRightWaitTime){
						DrawFanSkidMark(playerFootPos.LeftPos, outDir, playerControl.getHeigtNormal(), Mathf.Clamp01((curRightTime-maxLeftRightWaitTime)/maxCameToMaxHeightTime),  false);
						lastFanSkidLeft=-1;
					}else{
						lastFanSkidLeft=-1;
						lastFanSkidRight=-1;
					}
				}
				
				
			}
		}
	}
}
