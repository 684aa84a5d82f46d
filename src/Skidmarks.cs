/*
 * Builds a ribbon-shaped trail mesh from a ring buffer of mark sections. AddSkidMark stores a
 * section linked to the previous section of the same strip through lastIndex, and it flags the
 * mesh for a full rebuild. Each LateUpdate rebuilds the vertices, colors and UVs; triangles,
 * normals and tangents are rebuilt only after new sections were added. Every quad drifts with age
 * along MovingVectory and sideways along outDir, fades with age and near the newest end, and
 * scrolls its UVs over time. InitMark resets the buffer and supplies the PlayerController used to
 * place vertices on the ocean surface when isUpdatePosY is set.
 */
using UnityEngine;

public class Skidmarks : MonoBehaviour
{
	public int maxMarks = 128;	 	// max number of skidmark sections stored in the mesh, higher numbers require more processing
	public float markWidth = 0.275f;	// width of a skidmark
	public float groundOffset = 0.02f;	// height offset for skidmarks to prevent z-buffer tearing
	public float minDistance = 0.1f;
	public float UVMoveScale=2.5f;//横幅UV整体移动速度
	private float UVMoveScaleSlow;//横幅UV减速为受击减速
	public float UVShaderMoveScale=0.2f;//横幅UVShader移动速度
	public float VerticleMovingSpeed=-20f;//横幅UV纵向移动速度
	private const float maxTrailCreatorDis=5;//自动跳跃最大跳跃距离
	
	public bool isMid=false;
	public bool isLeft=false;
	
	/// <summary>
	/// These arrays hold 128 quads, at 4 vertices and 6 indices each. maxMarks must stay at or
	/// below 128 so that every drawn quad fits.
	/// </summary>
	private Vector3[] vertices = new Vector3[512];
	private Vector3[] normals = new Vector3[512];
	private Vector4[] tangents = new Vector4[512];
	private Color[] colors = new Color[512];
	private Vector2[] uvs = new Vector2[512];
	private int[] triangles = new int[768];
	
	private bool isUpdatePosY=false;//是否更新Y坐标
	
	// mark section structure
	private class MarkSection
	{
		/// <summary>
		/// pos is the ground point raised by groundOffset along normal. posl and posr are the
		/// edges, markWidth apart. lastIndex is the add count of the previous section in the strip,
		/// or -1 at the start of a strip. time is when the section was added and is used to compute
		/// drift.
		/// </summary>
		public Vector3 pos = Vector3.zero;
		public Vector3 normal = Vector3.zero;
		public Vector4 tangent = Vector4.zero;
		public Vector3 posl = Vector3.zero;
		public Vector3 posr = Vector3.zero;
		public Vector3 outDir=Vector3.zero;
		public float intensity;
		public int lastIndex;
		public float time;
	}
	
	private MarkSection[] skidmarks;
	private Mesh mesh;
	private int numMarks;
	
	private const int MAX_SKID = 128;
	private float maxOffsetDis;
	private float minOffsetDis;
	
	private const float MaxDis = 50f;
	private const float MinDis = 25f;
	
	private const float minUVDis = -0.3f;
	private const float maxUVDis = 1.3f;
	private const float texUVDis = 0.33f;
	
	public bool isTestMaxDis=false;
	public void InitMark(PlayerController _playerControl,bool _isUpdatePosY,float _minOffsetDis,float _maxOffsetDis)
	{
		minOffsetDis=_minOffsetDis;
		maxOffsetDis=_maxOffsetDis;
		curOffsetDis=minOffsetDis;
		isUpdatePosY=_isUpdatePosY;
		playerControl=_playerControl;
		numMarks = 0;
		UVTotleMoveScale = 0;
		mesh.Clear();
		// Shifts every V coordinate of this trail by a random amount between 0 and 1.
		uvRandomOffset=Random.Range(0,1f);
	}
	
	private void Awake()
	{
		VerticleMovingSpeed=ZDefine.autoMovingSpeed;
		MovingVectory=ZDefine.getAutoMovingVectory();
		skidmarks = new MarkSection[maxMarks];
		for(int i = 0; i<maxMarks; i++)
			skidmarks[i] = new MarkSection();
		
		if(((MeshFilter)GetComponent(typeof(MeshFilter))).mesh == null)
			((MeshFilter)GetComponent(typeof(MeshFilter))).mesh = new Mesh();
		mesh = ((MeshFilter)GetComponent(typeof(MeshFilter))).mesh;
		material=renderer.material;
	}
	
	
	public int AddSkidMark(Vector3 pos, Vector3 normal,Vector3 outDir, float intensity, int lastIndex,float time)
	{
		// When trails are hidden, nothing is stored and the method returns the index of the newest
		// stored section, or -1 if there is none.
		if(!GameState.Instance.isShowTrail()){
			return numMarks-1;
		}
			
			
		if(intensity > 1)
			intensity = 1;
		
		// Intensity is capped at 1. At or below 0.01, nothing is stored and -1 is returned, so the
		// caller's next mark starts a new strip.
		if(intensity <= 0.01f)
			return -1;
		
		// numMarks counts every section ever added, and the modulo picks the slot. With the
		// default of 128, the oldest section is overwritten by the 129th add.
		MarkSection curSection = skidmarks[numMarks%maxMarks];
		curSection.pos = pos + normal * groundOffset;
		curSection.normal = normal;
		curSection.intensity = intensity;
		curSection.lastIndex = lastIndex;
		curSection.time = time;
		
		curSection.outDir=outDir;
		
		if(lastIndex != -1)
		{
            MarkSection lastSection = skidmarks[lastIndex % maxMarks];
			
			// The drift the previous section has gained since it was placed is removed from the
			// difference. For example, with a speed of -20, 0.1 s apart and a MovingVectory of
			// (0.1, 0, 1), the term is (-0.2, 0, -2), so (0.2, 0, 2) is added.
			Vector3 skidDir=  curSection.pos- lastSection.pos- (time-lastSection.time) * curVerticleMovingSpeed*MovingVectory;
			Vector3 skidRight = Vector3.Cross(skidDir, normal).normalized;
			
			curSection.posl = curSection.pos + skidRight * markWidth*0.5f;
			curSection.posr = curSection.pos - skidRight * markWidth*0.5f;
			
			curSection.tangent = new Vector4(skidRight.x, skidRight.y, skidRight.z, 1.0f);

			// The first section of a strip has no direction of its own. It takes the second
			// section's tangent, and its edges are placed around the second section's position.
			if(lastSection.lastIndex == -1)
			{
				lastSection.tangent = curSection.tangent;
				lastSection.posl = curSection.pos + skidRight * markWidth*0.5f;
				lastSection.posr = curSection.pos - skidRight * markWidth*0.5f;
			}

		}
		
		numMarks ++;
		updated = true;
		return numMarks-1;
	}
	
	// clear the mesh
	public void clear()
	{
		// An empty trail returns early and skips mesh.Clear.
		if(numMarks==0){
			return;
		}
		numMarks=0;
		mesh.Clear();
	}
	
	public float curVerticleMovingSpeed;
	public Vector3 MovingVectory=new Vector3(0.1f, 0, 1);//横幅UV纵向移动方向
	private float curUVMoveScale=1;
	public float uvRandomOffset=0;
	void LateUpdate() 
	{
		// While the game is in the finding state, the vertical drift target is 0, the sideways
		// offset is cut to 30% and the edge spread to 60%, and the UV scroll uses UVMoveScaleSlow.
		if(GameState.Instance.isGameFinding()){
			VerticleMovingSpeed=0;
			curOffsetDis=maxOffsetDis*0.3f;
			curVerticeSpreadDis=verticeSpreadDis*0.6f;
			curUVMoveScale=UVMoveScaleSlow;
		}else{
			VerticleMovingSpeed=ZDefine.autoMovingSpeed;
			curUVMoveScale=UVMoveScale;
			curOffsetDis=maxOffsetDis;
			curVerticeSpreadDis=verticeSpreadDis;
		}
		// Lerping by deltaTime eases the speed toward the target: at 60 fps, each frame closes
		// about 1/60 of the remaining gap.
		curVerticleMovingSpeed=Mathf.Lerp(curVerticleMovingSpeed,VerticleMovingSpeed,Time.deltaTime);
		UVTotleMoveScale+=Time.deltaTime*curUVMoveScale;
		UVShaderTotleMoveScale+=Time.deltaTime*UVShaderMoveScale;
		material.SetFloat("_UVMove", UVShaderTotleMoveScale);
		
		if(isTestMaxDis){ 
			print("maxDis:"+curDis+"curOffsetDis"+curOffsetDis);
		}
		// Without new sections, only the vertex data is rebuilt. With new sections, the mesh is
		// cleared and updateVertices runs before updateNormals, so the vertices exist before the
		// triangles that index them are assigned.
		if(!updated)
			updateVerticesOffset();
		else
			updateAddingNew();
	}
	
	float UVTotleMoveScale=0;
	float UVShaderTotleMoveScale=0;
	bool updated = false;
	private void updateAddingNew()
	{ 
		mesh.Clear();
		updateVertices();
		updateNormals();
	}
	public float ColorDownScale=1;
	public float DeepColorDownScale=0.5f;
	private void updateSkidDirection(){
		if(isTestSkidDir){
			MarkSection toUpdateSection=skidmarks[Mathf.Max(0, numMarks-1)%maxMarks];
			if(toUpdateSection!=null&&toUpdateSection.lastIndex!=-1){
				MarkSection curSection=	skidmarks[toUpdateSection.lastIndex%maxMarks];	
				
				Vector3 preOffsetDis= (Time.time-toUpdateSection.time)*curVerticleMovingSpeed*MovingVectory;
				Vector3 curOffsetDis = (Time.time-curSection.time)*curVerticleMovingSpeed*MovingVectory;
				Settings.playerVirtualSpeed = (curSection.pos- toUpdateSection.pos)+curOffsetDis-preOffsetDis;
				Debug.Log(Settings.playerVirtualSpeed + " "+(curOffsetDis-preOffsetDis));
				Debug.DrawRay(toUpdateSection.pos,(curOffsetDis-preOffsetDis)*10,Color.white);
			}else{
				Settings.playerVirtualSpeed = Vector3.zero;
			}
		}
	}
	void updateVertices() 
	{
		updated = false;
		curDis=0;
		preDis=0;
		int vp=0;
		// Only the last maxMarks sections are still held. With numMarks at 300 and maxMarks at
		// 128, j runs from 172 to 299.
		int start = Mathf.Max(0, numMarks-maxMarks);//返回0及numMarks-maxMarks之间的最大值0
		for(int j = start;  j < numMarks;  j++ ){
			int i=j%maxMarks;//调出处理的点(编号)去除队列外的（队列为0-128）第一个为对列外
			// A quad is drawn only when its previous section is still in the buffer, which
			// requires lastIndex to be above numMarks - maxMarks. Otherwise the running length
			// resets, so the next strip's V coordinates start again from the offsets.
			if(skidmarks[i].lastIndex != -1 && skidmarks[i].lastIndex > numMarks-maxMarks){	
				
				MarkSection  toUpdateSection=skidmarks[i]; //调出最新的为将要更新的一个点
				MarkSection curSection =skidmarks[toUpdateSection.lastIndex%maxMarks];
				
				Vector3 toUpdateOffset= (Time.time-toUpdateSection.time)*curVerticleMovingSpeed*MovingVectory;
				Vector3 curSectionOffset = (Time.time-curSection.time)*curVerticleMovingSpeed*MovingVectory;
				// This is the age ratio: a section 0.8 s old with a maxLifeTime of 1.6 gives 0.5,
				// so it has moved 0.5 × curOffsetDis along outDir. The ratio is then squared, to
				// 0.25, for spread and fading.
				float UVCurAdd=Mathf.Clamp01(((Time.time-toUpdateSection.time)/maxLifeTime));
				float preCurDis= UVCurAdd*curOffsetDis;
				
				if(isMid){
					outDir=Vector3.zero;
				}else{
					outDir=toUpdateSection.outDir;
				}
				
				Vector3 curDisOffset= preCurDis*outDir;
				
				UVCurAdd*=UVCurAdd;
				// The first quad of a pass has no earlier quad, so its near edge uses its own
				// offset and scale. Later quads reuse the previous quad's far-edge values, so
				// neighbouring quads share edges.
				if(vp==0){
					preOffsetDis=curDisOffset;
					preUVScale=UVCurAdd;
				}
				vertices[vp*4] = curSection.posl+ curSectionOffset+preOffsetDis+preUVScale*toUpdateSection.outDir*curVerticeSpreadDis;
				vertices[vp*4+1] = curSection.posr+ curSectionOffset+preOffsetDis-preUVScale*toUpdateSection.outDir*curVerticeSpreadDis;
				vertices[vp*4+2] = toUpdateSection.posl+ toUpdateOffset+curDisOffset+UVCurAdd*toUpdateSection.outDir*curVerticeSpreadDis;
				vertices[vp*4+3] = toUpdateSection.posr+ toUpdateOffset+curDisOffset-UVCurAdd*toUpdateSection.outDir*curVerticeSpreadDis;
				
				// Heights are replaced by the ocean surface height at each vertex, and every
				// vertex is then raised by upDis along its normal.
				if(isUpdatePosY){
					vertices[vp*4].y = playerControl.getOceanSurfacePosY(vertices[vp*4]);
					vertices[vp*4+1].y = playerControl.getOceanSurfacePosY(vertices[vp*4+1]);
					vertices[vp*4+2].y = playerControl.getOceanSurfacePosY(vertices[vp*4+2]);
					vertices[vp*4+3].y = playerControl.getOceanSurfacePosY(vertices[vp*4+3]);
				}
				
				vertices[vp*4]+=curSection.normal*upDis;
				vertices[vp*4+1]+=curSection.normal*upDis;
				vertices[vp*4+2]+=toUpdateSection.normal*upDis;
				vertices[vp*4+3]+=toUpdateSection.normal*upDis;
				
				
				// curDis is the running strip length measured along the left edge. Every 10 units
				// of length advance V by 1.
				curDis+=(vertices[vp*4+2] - vertices[vp*4]).magnitude;
				
				// The newest quads fade in. The quad ending at the latest section gets 0 at both
				// ends, three sections back gives 0.2 and 0.4, and alpha is full from about six
				// back.
				float DistAlphaScale=Mathf.Clamp01((numMarks-j-2)/5f);
				float DistAlphaScale0=Mathf.Clamp01((numMarks-j-1)/5f);
				
				float TimeAlphaScale=Mathf.Clamp01((1-UVCurAdd)*ColorDownScale);
				float left=1;
				float right=1;
				float deep=1;
				// deep stays 1 while 1 - UVCurAdd is at least 0.9, then falls toward 0. For
				// example, a UVCurAdd of 0.2 gives (0.1) × 5 = 0.5, and deep reaches 0 once
				// UVCurAdd passes 0.3.
				if(1-UVCurAdd<0.9f){
					deep=Mathf.Clamp01((1-UVCurAdd-0.7f)*5);
				}
				// The green channel marks the side. The middle strip uses 0.3 on both edges, and a
				// side strip uses 1 on one edge and 0 on the other.
				if(isMid){
					left=right=0.3f;
				}else{
					if(isLeft){
						left=1;
						right=0;
					}else{
						left=0;
						right=1;
					}
				}
				colors[vp*4] = new Color(TimeAlphaScale*DistAlphaScale0, left, deep, curSection.intensity);
				colors[vp*4+1] = new Color(TimeAlphaScale*DistAlphaScale0,right, deep, curSection.intensity);
				colors[vp*4+2] = new Color(TimeAlphaScale*DistAlphaScale, left, deep,toUpdateSection.intensity);
				colors[vp*4+3] = new Color(TimeAlphaScale*DistAlphaScale, right, deep,toUpdateSection.intensity);
				
				
				// U runs from -0.1 to 1.1 across the width, and V adds the random offset and,
				// below, the scroll accumulated over time.
				uvs[vp*4] = new  Vector2(-0.1f,preDis/10f+uvRandomOffset);
				uvs[vp*4+1] = new Vector2(1.1f, preDis/10f+uvRandomOffset);
				uvs[vp*4+2] = new Vector2(-0.1f, curDis/10f+uvRandomOffset);
				uvs[vp*4+3] = new Vector2(1.1f, curDis/10f+uvRandomOffset);
				
				uvs[vp*4] += new Vector2(0, UVTotleMoveScale);
				uvs[vp*4+1] += new Vector2(0, UVTotleMoveScale);
				uvs[vp*4+2] += new Vector2(0, UVTotleMoveScale);
				uvs[vp*4+3] += new Vector2(0, UVTotleMoveScale);
				preDis=curDis;
				preUVScale=UVCurAdd;
				preOffsetDis=curDisOffset;
				vp++;//vp=6的时候创建7个点，6个四方形
			}else{
				curDis=0;
				preDis=0;
			}
		}
		
		// The full 512-entry arrays are always assigned. Entries past the last quad keep older
		// values, but no triangle indexes them.
		if(numMarks!=0){
			mesh.vertices = vertices;
			mesh.colors =  colors;
			mesh.uv = uvs;
		}
	}
		
	void updateNormals() 
	{
		int vp=0;
		int start = Mathf.Max(0, numMarks-maxMarks);
		for(int j = start; j < numMarks;  j ++ ){
			
			int i=j%maxMarks;
			
			if(skidmarks[i].lastIndex != -1 && skidmarks[i].lastIndex > numMarks-maxMarks){	
				MarkSection  curSection=skidmarks[i]; //调出最新的为将要更新的一个点
				MarkSection lastSection = skidmarks[curSection.lastIndex%maxMarks];
				normals[vp*4] = lastSection.normal;
				normals[vp*4+1] = lastSection.normal;
				normals[vp*4+2] = curSection.normal;
				normals[vp*4+3] = curSection.normal;
				
				tangents[vp*4] = lastSection.tangent;
				tangents[vp*4+1] = lastSection.tangent;
				tangents[vp*4+2] = curSection.tangent;
				tangents[vp*4+3] = curSection.tangent;
				
				// Each quad is split into two triangles, (0, 2, 1) and (2, 3, 1), in its own four
				// vertices.
				triangles[vp*6]=vp*4;
				triangles[vp*6+2]=vp*4+1;
				triangles[vp*6+1]=vp*4+2;
				
				triangles[vp*6+3]=vp*4+2;
				triangles[vp*6+5]=vp*4+1;
				triangles[vp*6+4]=vp*4+3;
				vp++;
			}
		}
		// Quads past this pass's last one may still hold an earlier, longer pass's indices; they are
		// cleared so only this pass's quads are drawn.
		System.Array.Clear(triangles, vp*6, triangles.Length-vp*6);
		 
		mesh.normals = normals;
		mesh.tangents = tangents;
		mesh.triangles = triangles;
	}
	
	private void updateVerticesOffset()
	{
		updateVertices();
	}
	
	
	public GameObject clone;
	public bool isDebug;
	private float preUVScale=0;
	private float curVerticeSpreadDis=0;
	private Vector3 outDir=Vector3.zero;
	private Vector3 preOffsetDis=Vector3.zero;
	
	public bool isTestSkidDir=false;
	private PlayerController playerControl;
	private float curOffsetDis=0;
	private float curDis=0;
	private float preDis=0;
	private Material material;
	/// <summary>
	/// This is the age at which drift and fading reach their end values.
	/// </summary>
	public float maxLifeTime=1.6f;
	/// <summary>
	/// This is how far the edges spread apart along outDir at full age.
	/// </summary>
	public float verticeSpreadDis=10;
	public float upDis=0.1f;
}
