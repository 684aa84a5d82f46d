/*
 * Animates an ocean surface mesh from an FFT height field and feeds the material its sun direction
 * and scrolling time values. Start picks a shader, builds a flat (width+1)×(height+1) grid mesh
 * and fills a random starting spectrum. Update then pushes material values every frame and calls
 * updateWave. updateWave spreads its work over a cycle of frames: it advances the spectrum in
 * time, inverse-transforms it, displaces the vertices with new normals and tangents, and uploads
 * them. getRealHeight samples the same displaced vertex array and stores the slope that
 * getCurPosWaveAngle later reports.
 */
using UnityEngine;
using DG.Tweening;
using System.Linq;
using System;

public class SurfaceOcean : MonoBehaviour
{
	/// <summary>
	/// GetFloat starts a new offset segment every 60 units of scaled time (Time.time × waveSpeed).
	/// </summary>
	const float offsetTimeFreq = 1f / 60f;	//offset 频率
	const float pi = Mathf.PI;			//pi 
	/// <summary>
	/// GetHumidity picks a new random target every 280 seconds of Time.time.
	/// </summary>
	const float timeFreq = 1f / 280f; 		//时间频率
	Material material;
	public Vector3 size = new Vector3(256, 30, 256);
	public Transform sun;

	float prevOffsetValue;	//上个offset值
	float nextOffsetValue;	//下个offset值
	/// <summary>
	/// Starts far in the past, so the first GetFloat call always sees a segment change and sets up
	/// its first span from 0 to 100.
	/// </summary>
	float prevOffsetTime = -100000;

	int swich;
	Vector3 SunDir;
	Vector3 oldSunDir;

	public OceanWave oceanWave;
	GameControlInput gameControlInput;

	public float waveSpeed = 10f;
	string str_sunDir = "_SunDir";
	string str_waveOffset = "_WaveOffset";

	bool preIsGameBegining = true;

	int offsetFrameCount;
	Transform m_transform;

	Bounds bounds;
	/// <summary>
	/// Static, so all SurfaceOcean instances share it; each spectrum step overwrites it with the
	/// quantized humidity.
	/// </summary>
	public static float wind;
	public float humidity;
	/// <summary>
	/// wh is the FFT sample count; hhalf and whalf split the sample indices into positive and
	/// negative frequencies.
	/// </summary>
	int wh;
	float hhalf;
	float whalf;
	/// <summary>
	/// The vertex grid is one larger than the sample grid each way, so the last row and column can
	/// repeat the first ones and the surface tiles.
	/// </summary>
	int g_height;
	int g_width;
	/// <summary>
	/// data, h0 and t_x hold width×height complex samples, indexed width*iY+iX.
	/// </summary>
	ComplexF[] data;
	ComplexF[] h0;
	ComplexF[] t_x;
	Vector3[] baseHeight;
	Vector3[] vertices;
	Vector3[] normals;
	Vector4[] tangents;
	Mesh baseMesh;
	/// <summary>
	/// offset is the index of the first vertex in the last grid row; gwgh is the index of the very
	/// last vertex.
	/// </summary>
	int offset;
	int gwgh;
	Vector3 centerOffset;
	public Transform player;
	Mesh tiles_LOD;
	Mesh fTiles_LOD;
	Vector3[] t_vertices;
	float ZStartTime;
	bool updateWaveEnded;
	bool IsGameBegining;
	public GameObject clone;

	/// <summary>
	/// Length of the frame cycle in updateWave; fr1..fr4 below are the phases of that cycle in
	/// which each stage runs.
	/// </summary>
	public int everyXframe = 5;
	public bool spreadAlongFrames = true;
	public bool dynamicWaves = true;
	float prevValue = 0.1f;
	float nextValue = 0.4f;
	float prevTime = 1f;
	public float WaveHeightscale = 45.9f;
	public float Wave_X_scale = 2f;
	public float Water_Z_MoveScale = 1f;
	float waveScale = 1f;
	public int width = 64;
	public int height = 64;
	public float WaveMoveSpeed = 0.7f;
	public float wakeDistance = 5f;
	public bool mistEnabled = true;
	public int fTilesLod = 5;
	int den = 1;
	Vector3 sizeScale = Vector3.one;
	public float pWindx = 10f;
	public float pWindy = 10f;
	int pNormal_scale = 8;
	public float shineMoveScale = 1f;
	public bool isHasNoWave = true;
	public float heighLine = 0.2f;
	Vector3 leftRightDir = Vector3.zero;
	Vector3 upDownDir = Vector3.zero;

	// Use this for initialization
	void Start()
	{
		if(MobileLayer.isSamllPhone())
		{
		 	renderer.sharedMaterial.shader = readShader("WholeOceanSurface_ForSmallPhone");
		}
		else
		{
			renderer.sharedMaterial.shader = readShader("WholeOceanSurface");
		}
		

		// Update reads this every frame without a null check, so the scene must contain a
		// GameControlInput.
		gameControlInput = FindObjectOfType(typeof(GameControlInput)) as GameControlInput;
		material = renderer.sharedMaterial;

		//重新设置是否有波浪
		if(MobileLayer.isSamllPhone())
		{
		 	// Makes updateWave compute and upload the surface once and then stop.
		 	isHasNoWave = true;
		}

		initWave();
		preIsGameBegining = gameControlInput.IsGameBegining;

		material.SetFloat("_XTimeFactor", -0.15f);
		// The frame cycle in updateWave counts from here, so the first spectrum step falls on
		// phase 0.
		offsetFrameCount = Time.frameCount;

		m_transform = transform;
	}

	Shader readShader(string fileName)
	{
		return Resources.Load("Shader/" + fileName,typeof(Shader)) as Shader;
	}


	int fr1, fr2, fr3, fr4;

	void Update()
	{
		float value =0f;
		if (material != null)
		{
			if (sun != null)
			{
				SunDir = sun.transform.forward;

				// The vector is sent only when the direction has changed.
				if (SunDir != oldSunDir)
				{
					material.SetVector(str_sunDir, SunDir);
					oldSunDir = SunDir;
				}
			}
			//waveOffset
			value = GetFloat();
			material.SetVector(str_waveOffset , new Vector4(value,value,value,value));
		}

		// The shine animation advances only while the game is neither beginning nor finding.
		if(!gameControlInput.IsGameBegining && !gameControlInput.IsGameFinding)
		{
			updateShineMove();
		}

		// On the frame IsGameBegining turns false, this records the start time for updateShineMove
		// and the current offset as _XTimeStart.
		if(preIsGameBegining && !gameControlInput.IsGameBegining) 
		{
			ZStartTime = Time.time;
			material.SetFloat("_XTimeFactor", -0.1f);
			material.SetFloat("_XTimeStart", value);
		}

		preIsGameBegining = gameControlInput.IsGameBegining;

		// Allocated lazily from baseMesh, which GenerateHeightmap builds, so each array has
		// g_width*g_height entries.
		if (baseHeight == null)
		{
			baseHeight = baseMesh.vertices;
			vertices = new Vector3[baseHeight.Length];
			normals  = new Vector3[baseHeight.Length];
			tangents = new Vector4[baseHeight.Length];
		}

		//updateWave
		updateWave();
	}

	//Smooth过渡
	float GetFloat()
	{
        // Example: with waveSpeed 10 at 9 s, curTime is 90, the segment is 1 and t is 0.5.
        float curTime = Time.time * waveSpeed;

		int currenFreqInt= (int)(curTime * offsetTimeFreq);
		int prevFreqInt = (int)(prevOffsetTime * offsetTimeFreq);

		if (currenFreqInt != prevFreqInt)
		{
			//转换到 prev+1秒
			prevOffsetValue = nextOffsetValue;
			// The value grows by 100 for each segment change, which is 100 per 60 units of scaled
			// time when every segment is visited.
			nextOffsetValue = prevOffsetValue + 100.0f;
		}

		prevOffsetTime = curTime;
		float t = (curTime * offsetTimeFreq - currenFreqInt);
		return Mathf.Lerp(prevOffsetValue, nextOffsetValue, t);
	}

	void initWave()
	{
		fr1 = 0;
		fr2 = 1;
		fr3 = 2;			
		fr4 = 3;

		//设置帧数
		if (everyXframe < 4)
		{
			fr4 = 2;
		}

		wh = width * height;
		hhalf = height / 2f;
		whalf = width / 2f;

		g_height = height + 1;
		g_width = width + 1;

		gwgh = g_width * g_height - 1;
		offset = g_width * (g_height - 1);

		data = new ComplexF[width * height];
		t_x = new ComplexF[width * height];
		h0 = new ComplexF[width * height];
		// The bounds are centred on the grid, are 5% larger than size in x and z, and have zero
		// height.
		bounds = new Bounds(new Vector3(size.x / 2f, 0, size.z / 2f), new Vector3(size.x + size.x * 0.05f, 0f, size.z + size.z * 0.05f));

		//创建高度图
		tiles_LOD = GetComponent<MeshFilter>().mesh;
		// Both fields refer to the same mesh, so every assignment made through fTiles_LOD rewrites
		// tiles_LOD.
		fTiles_LOD = tiles_LOD;

		updateWaveEnded =false;

		InitWaveGenerator();
		GenerateHeightmap();
	}

	void GenerateHeightmap()
	{
		Mesh mesh =new Mesh();
		
		int i =0;
		int j =0;

		t_vertices = new Vector3[g_height * g_width];
		Vector4[] tangents = new Vector4[g_height * g_width];
		Vector2[] uv = new Vector2[g_height * g_width];
		// Example: width 64 gives a UV step of 1/64, so UVs run from 0 to 1 across the grid before
		// the oceanWave ratio is applied.
		Vector2 uvScale = new Vector2(1f / (g_width - 1), 1f / (g_height - 1));

		if (oceanWave != null)
		{
			uvScale =  Vector2.Scale(new Vector2(size.x / oceanWave.size.x, size.z / oceanWave.size.z), uvScale);
		}
		// Example: size.x 256 with width 64 gives a vertex spacing of 4.
		sizeScale = new Vector3(size.x / (g_width - 1f), 
		                        size.y, 
		                        size.z / (g_height - 1f));
		for (i = 0; i < g_height; i++)
		{
			for (j = 0; j < g_width; j++)
			{
				Vector3 vec = new Vector3(j, 0, i);
				t_vertices[i * g_width + j] = Vector3.Scale(sizeScale, vec);
				uv[i * g_width + j] = Vector2.Scale(new Vector2(j, i), uvScale);
			}
		}
		mesh.vertices = t_vertices;
		mesh.uv = uv;
		//实现顶点的tangent,这个值应该保持不变

		for (i = 0; i < g_height; ++i)
		{
			for (j = 0; j < g_width; ++j)
			{
				tangents[i * g_width + j] = new Vector4(1f, 0f, 0f, -1f);
			}
		}
		mesh.tangents = tangents;

		// With rfactor 1, every vertex is copied; a larger value would keep only every rfactor-th
		// row and column.
		int rfactor = 1;
		Vector3[] rvertices = new Vector3[(height / rfactor + 1) * (width / rfactor + 1)];
		Vector2[] ruv = new Vector2[(height / rfactor + 1) * (width / rfactor + 1)];

		int rindex = 0;
		for (i = 0; i < g_height; i+= rfactor)
		{
			for (j = 0; j < g_width; j+= rfactor)
			{
				rvertices[rindex] = t_vertices[g_width * i + j];
				ruv[rindex++] = uv[g_width * i + j];
			}
		}
		tiles_LOD.vertices = rvertices;
		tiles_LOD.uv = ruv;
		tiles_LOD.bounds = bounds;

		//设置
		fTiles_LOD.vertices = rvertices;
		fTiles_LOD.uv = ruv;

		int index = 0;
		int indexWidth = width / rfactor + 1;
		// converting the regular grid into triangles
		int[] indexArr = new int[height / rfactor * width / rfactor * 6];
		for (i = 0; i < height / rfactor; i++)
		{
			for (j = 0; j < width / rfactor; j++)
			{
				// Each cell is split along the diagonal from (i+1, j) to (i, j+1); getRealHeight
				// picks triangles along the same diagonal.
				indexArr[index++] = i * indexWidth + j;				//t0
				indexArr[index++] = (i + 1) * indexWidth + j;		//t1
				indexArr[index++] = i * indexWidth + j + 1;			//t2

				indexArr[index++] = (i + 1) * indexWidth + j;		//t3
				indexArr[index++] = (i + 1) * indexWidth + j + 1;	//t4
				indexArr[index++] = i * indexWidth + j + 1; 		//t5
			}
		}
		tiles_LOD.triangles = indexArr;
		fTiles_LOD.triangles = indexArr;
		// baseMesh is never rendered; Update reads only its vertex array.
		baseMesh = mesh;

		//设置法线
		fTiles_LOD.RecalculateNormals();
		// The rendered mesh keeps these constant tangents until the first upload in updateWave
		// replaces them.
		fTiles_LOD.tangents =Enumerable.Repeat(new Vector4(0.01f, 0.01f, 0.01f, 0.01f), fTiles_LOD.vertexCount).ToArray();
	}

	float GetHumidity(float time)
	{
		// Example: prevTime starts at 1 (segment 0), so the value eases from 0.1 to 0.4 until
		// Time.time reaches 280.
		int currentFreqInt = (int)(time * timeFreq);
		int frevFreqInt = (int)(prevTime * timeFreq);

		if (currentFreqInt != frevFreqInt)
		{
			//转换到 prev+1秒
			prevValue = nextValue;
			nextValue = UnityEngine.Random.value;
		}
		prevTime = time;
		float t = (time * timeFreq - currentFreqInt);
		return Mathf.SmoothStep(prevValue, nextValue, t);
	}

	public void SetWaves(float wind)
	{
		// Lerp clamps wind to [0, 1], so waveScale stays between 0 and WaveHeightscale.
		waveScale = Mathf.Lerp(0, WaveHeightscale, wind);
	}
		
	/// <summary>
	/// Setting a new value regenerates h0 with fresh random draws; setting the same value does
	/// nothing.
	/// </summary>
	public float windx
	{
		set
		{
			if (value != pWindx)
			{
				pWindx = value;
				InitWaveGenerator();
			}
		}
		get { return pWindx; } 
	}
	
	public float windy
	{
		set
		{
			if (value != pWindy)
			{
				pWindy = value;
				InitWaveGenerator();
			}
		}
		get { return pWindy; } 	
		}
		
	public int normal_scale
	{
		set
		{
			if (value != pNormal_scale)
			{
				pNormal_scale = value;
				InitWaveGenerator();
			}
		}
		get { return pNormal_scale; } 	
	}
	

	/// <summary>
	///  正态分布的复变函数
	/// </summary>
	/// <returns></returns>
	float GaussianRnd()
	{
		// Box–Muller transform: turns two uniform values into one standard normal sample.
		float x1 = UnityEngine.Random.value;
		float x2 = UnityEngine.Random.value;

		// Random.value can return 0, which would make Log infinite.
		if (x1 == 0) x1 = 0.01f;
		return (float)(Math.Sqrt(-2 * Math.Log(x1)) * Math.Cos(2 * Math.PI * x2));
	}

	float P_spectrum(Vector2 vec_k, Vector2 wind)
	{
		// Frequencies with non-positive x get 5% of the amplitude, which weakens waves moving
		// toward −x.
		float A = vec_k.x > 0 ? 1 : 0.05f;
		// L grows with the square of the wind speed divided by gravity, so stronger wind favours
		// longer waves.
		float L = wind.sqrMagnitude / 9.81f;

		float kv = vec_k.sqrMagnitude;
		float np = 0;
		// The zero frequency returns 0, which avoids dividing by zero below.
		if (vec_k.sqrMagnitude == 0)
		{
			np = 0;
		}
		else
		{
			float kv1 = vec_k.magnitude;
			// The amplitude is A·exp(−1/(k²L²) − (0.1|k|)²)/k⁴, weighted by the squared cosine
			// between the wave direction and the wind.
			np = (float)(A * Math.Exp(-1 / (kv * L * L) - Math.Pow(kv1 * 0.1, 2)) / (kv * kv) * Math.Pow(Vector2.Dot(vec_k / kv1, wind / wind.magnitude), 2));
		}

		return np;
	}

	void InitWaveGenerator()
	{
		//海浪方向
		Vector2 wind = new Vector2(windx, windy);
		for (int iY = 0; iY < height; iY++)
		{
			for (int iX = 0; iX < width; iX++)
			{
				//针对局部坐标进行计算
				float heightMap = iY < height / 2f ? iY : -height + iY;
				float widthMap = iX < width / 2f ? iX : -width + iX;

				//计算两个方向的波速度
				Vector2 vec_k = new Vector2(pi * widthMap / size.x, pi * heightMap / size.z);

				//获取Pq(k)
				h0[width * iY + iX] = new ComplexF(GaussianRnd(), GaussianRnd()) * 0.707f * (float)Math.Sqrt(P_spectrum(vec_k, wind));
			}
		}
	}

	void updateShineMove()
	{
		material.SetFloat("_ZTimeValue",(Time.time - ZStartTime) * shineMoveScale);
	}

	void updateWaveHeight()
	{
		if(!preIsGameBegining && gameControlInput.IsGameBegining) 
		{
			preIsGameBegining = gameControlInput.IsGameBegining;
			Vector3 tPos = transform.localPosition;
			tPos.y = 21f; //缓存的值
			transform.localPosition=tPos;
		}
	}

	void updateWave()
	{
		updateWaveHeight();

		if(updateWaveEnded)
		{
			return;
		}

		// Example: with everyXframe 5, phases 0, 1, 2 and 3 run the four stages and phase 4 idles;
		// spreadAlongFrames false runs all of them in one call.
		int currentFrame = (Time.frameCount - offsetFrameCount) % everyXframe;
		if (dynamicWaves)
		{
			//生成波浪
			if (currentFrame == fr1 || spreadAlongFrames == false)
			{
				float time = Time.time;

				// 计算当前时间段时间湿度
				humidity = GetHumidity(time);
				humidity -= 0.1f;
				// Keeps only the part below a hundredth: 0.2537 becomes 0.1537, then 0.0037, then
				// 0.1037 after the last line, so wind stays near 0.1.
				humidity -= ((int)(humidity * 100)) / 100.0f;
				humidity += 0.1f;
				
				wind = humidity;
				SetWaves(wind);
				
				//计算波高度矩阵
				for (int iY = 0; iY < height; iY++)
				{
					for (int iX = 0; iX < width; iX++)
					{
						int index = width * iY + iX;

						float heightMap = iY < hhalf ? iY : -height + iY;
						float widthMap = iX < whalf ? iX : -width + iX;

						float wkx = pi * widthMap / size.x;
						float wky = pi * heightMap / size.z;
						float wk = (float)Math.Sqrt(wkx * wkx + wky * wky);

						//派生弥散方程
						float kWt = (float)Math.Sqrt(9.81f * wk) * time * WaveMoveSpeed;

						//生成每个方向上的正弦
						ComplexF tiledt = new ComplexF((float)Math.Cos(kWt), (float)Math.Sin(kWt));
						ComplexF tiledtConju;
						tiledtConju.Re = tiledt.Re;
						tiledtConju.Im = -tiledt.Im;

						// Index of the mirrored frequency −k; row and column 0 mirror onto
						// themselves.
						int heightMap2 = iY > 0 ? height - iY : 0;
						int widthMap2 = iX > 0 ? width - iX : 0;

						//根据历史序列计算当前偏移值
						data[index] = h0[index] * tiledt + h0[width * heightMap2 + widthMap2].GetConjugate() * tiledtConju;

						//根据波偏移值算法高度值
						t_x[index] = data[index] * new ComplexF(0, wkx) - data[index] * wky;

						//设置波的密度
						if (iX + iY > 0)
						{
							// Multiplies by (1 + kx/|k|): waves along +x double, waves along −x
							// vanish, and waves along z are unchanged; index 0 is skipped because
							// |k| is 0 there.
							data[index] += data[index] * wkx / wk;
						}
					}
				}
			}

			//傅里叶分析
			if (currentFrame == fr2 || spreadAlongFrames == false)
			{
				// The displacement stage reads data and t_x after these calls as width×height
				// spatial samples.
				Fourier.FFT2(data, width, height, FourierDirection.Backward);
				Fourier.FFT2(t_x, width, height, FourierDirection.Backward);
			}
		}

		//更新网格
		if (currentFrame == fr3 || spreadAlongFrames == false)
		{
			// Each displacement pass starts from the flat grid, so offsets never build up across
			// passes.
			baseHeight = t_vertices;

			float wave_X_scaleVal = Wave_X_scale / wh;

			float waveScaleVal = waveScale / wh;

			// The normal's y component is the inverse of the height scale, wh/waveScale.
			float vectorYValue = 1f / waveScaleVal;

			float canUseScaleArea = 1f;


			//boss台前的边界值
			float leftEndPos = oceanWave.EdgeMinX;
			float rightEndPos = oceanWave.EdgeMaxX;
			float heightMapXPos = m_transform.position.x;

			for (int iX = 0; iX < wh; ++iX)
			{
				// Skips the extra column: with width 64, sample 64 (row 1, column 0) maps to
				// vertex 65.
				int mapIndex = iX + iX / width;

				vertices[mapIndex] = baseHeight[mapIndex];

				if(vertices[mapIndex].x + heightMapXPos > leftEndPos && vertices[mapIndex].x + heightMapXPos < rightEndPos)
				{
					//改点区域在这两个之间
					canUseScaleArea = 0;			
				}
				else
				{
					canUseScaleArea = 1;
				}

				// Base heights are 0, so every vertex passes when heighLine is positive.
				if(vertices[mapIndex].y < heighLine)
				{
				 	vertices[mapIndex].x += data[iX].Im * wave_X_scaleVal;
				}

				//这里需要添加一个处理，对台面附近的海平面不受影响
				if(vertices[mapIndex].y < heighLine)
				{
				 	vertices[mapIndex].y += data[iX].Re * waveScaleVal * canUseScaleArea;  //原值
				}

				normals[mapIndex] = Vector3.Normalize(new Vector3(t_x[iX].Re,vectorYValue,t_x[iX].Im));

				// After the last sample of a row, the extra column vertex takes that row's first
				// sample and reuses the area flag of the vertex on its left.
				if ((iX + 1) % width == 0)
				{
					int xTemp = mapIndex + 1;
					int xIndex = iX + 1 - width;

					vertices[xTemp] = baseHeight[xTemp];

					if(vertices[xTemp].y < heighLine)
					{
					 	vertices[xTemp].x += data[xIndex].Im * wave_X_scaleVal;
					}

					//这里需要添加一个处理，对台面附近的海平面不受影响
					if(vertices[xTemp].y < heighLine)
					{
						vertices[xTemp].y += data[xIndex].Re * waveScaleVal * canUseScaleArea;  //原值
					}

					normals[xTemp] = Vector3.Normalize(new Vector3(t_x[xIndex].Re, vectorYValue, t_x[xIndex].Im));
				}
			}
			// The extra last row copies row 0 of the samples; its final vertex wraps to sample 0.
			for (int iY = 0; iY < g_width; ++iY)
			{
				int mapIndex = iY + offset;
				int hMapX = iY % width;

				vertices[mapIndex] = baseHeight[mapIndex];

				if(vertices[mapIndex].x + heightMapXPos > leftEndPos && vertices[mapIndex].x + heightMapXPos < rightEndPos)
				{
					//改点区域在这两个之间
					canUseScaleArea = 0;			
				}
				else
				{
					canUseScaleArea = 1;
				}

				if(vertices[mapIndex].y < heighLine)
				{
				 	vertices[mapIndex].x += data[hMapX].Im * wave_X_scaleVal;
				}

				//这里需要添加一个处理，对台面附近的海平面不受影响
				if(vertices[mapIndex].y < heighLine)
				{
					vertices[mapIndex].y += data[hMapX].Re * waveScaleVal * canUseScaleArea;  //原值
				}

				normals[mapIndex] = Vector3.Normalize(new Vector3(t_x[hMapX].Re, vectorYValue, t_x[hMapX].Im));
			}

			//计算切线
			for (int i = 0; i < gwgh; ++i)
			{
				// The last vertex of each row has no right neighbour, so it uses the column-1
				// vertex of the same row shifted by size.x.
				if ((i + 1) % g_width == 0)
				{
					tangents[i] =Vector3.Normalize(vertices[i - width + 1] + Vector3.right * size.x - vertices[i]);
				}
				else
				{
					tangents[i] = Vector3.Normalize(vertices[i + 1] - vertices[i]);
				}
				// Assigning a Vector3 leaves w at 0, so it is set to 1 here.
				tangents[i].w = 1;
			}
		}

		//矢量模型更新
		if (currentFrame == fr4 || spreadAlongFrames == false)
		{
			tiles_LOD.vertices = vertices;
			tiles_LOD.normals = normals;
			tiles_LOD.tangents = tangents;

			//隐藏没用波浪的计算
			if(isHasNoWave)
			{
				// After this first upload, every later updateWave call returns early and the
				// surface stays frozen.
				updateWaveEnded =true;
			}
		}
	}


	/// <summary>
	/// 获取到具体坐标点的位置
	/// </summary>
	/// <returns>The real height.</returns>
	/// <param name="_x">X.</param>
	/// <param name="_z">Z.</param>
	public float getRealHeight(float _x,float _z)
	{
		// The inputs are taken in the same space as localPosition, and the result is offset by its
		// y.
		Vector3 heightMapPos = m_transform.localPosition;

		//map空间
		float z = Mathf.Clamp(_x - heightMapPos.x, 0, size.x);
		float x = Mathf.Clamp(_z - heightMapPos.z, 0, size.z);

		// Example: spacing 4 and an X offset of 10 give column 2; an offset of 256 gives 64, which
		// is clamped to 63 below so point1+1 stays in range.
		int iZ = (int)(x /sizeScale.z);
		int iX = (int)(z /sizeScale.x);

		// The point and its cell are clamped so that a point off the grid takes the height at the
		// grid's nearest border.
		if(iX < 0) 
		{
			iX = 0;
		}
		else if( iX >= g_width - 1)
		{
			iX = g_width - 2;
		}

		if(iZ < 0) 
		{
			iZ = 0;
		}
		else if( iZ >= g_height - 1)
		{
			iZ = g_height - 2;
		}

		//顶点的位置
		int point1 = g_width * iZ + iX;			//pos1
		int point2 = point1;						//pos2
		int point3 = point1 + g_width;				//pos3
		int point4 = point1 + 1;					//pos4
		int point5 =  point1 + g_width + 1;			//pos5

		//point2 z不变，x变大
		float mixValue = (x  - vertices[point2].z) / (vertices[point3].z - vertices[point2].z);
		mixValue = Mathf.Clamp01(mixValue);

		Vector3 p11 = vertices[point4] + (vertices[point3] - vertices[point4]) * mixValue;
		Vector3 p00 = vertices[point2] + (vertices[point3] - vertices[point2]) * mixValue;
	
		Vector3 p10 = vertices[point4] + (vertices[point5] - vertices[point4]) * mixValue;

		Vector3 p0,p1,p2;
		// Tests whether the query lies on point2's side of the diagonal, then takes triangle 2-4-3
		// or 4-5-3, matching the mesh split.
		if((vertices[point2].x - p11.x) * (z - p11.x) >= 0)
		{	//2 4 3
			p2 = vertices[point4];
			p1 = vertices[point2];
			p0 = vertices[point3];

			// These edges are kept for getCurPosWaveAngle, so that call reports the slope of the
			// last triangle sampled here.
			leftRightDir = p1 - p0;
			upDownDir = p2 - p1;
		}
		else
		{	//4 5 3
			p0 = vertices[point4];
			p1 = vertices[point5];
			p2 = vertices[point3];

			leftRightDir = p0 - p1;
			upDownDir = p1 - p2;
		}

		// a, b and c form the normal of the plane aX+bY+cZ+d=0 through p0, p1 and p2.
		float a = p0.y * (p1.z - p2.z) + p1.y * (p2.z - p0.z) + p2.y * (p0.z - p1.z);
		float b = p0.z * (p1.x - p2.x) + p1.z * (p2.x - p0.x) + p2.z * (p0.x - p1.x);
		float c = p0.x * (p1.y - p2.y) + p1.x * (p2.y - p0.y) + p2.x * (p0.y - p1.y);
		float d = -p0.x * (p1.y * p2.z - p2.y * p1.z) - p1.x * (p2.y * p0.z - p0.y * p2.z) - p2.x * (p0.y * p1.z - p1.y * p0.z);

		// Solves that plane for Y at the query point, using the swapped local names.
		float y = (a * z + c * x + d) / (-b);
        
		float temp = Mathf.Clamp01((z - p10.x) / (p00.x - p10.x));
		temp = Mathf.Clamp01(temp);			

		return y + heightMapPos.y;
	}

	//获取当前位置的波浪斜率
	public Vector3 getCurPosWaveAngle()
	{
		// Converts the stored edges to degrees: the x angle is the left/right edge's rise over −z,
		// and the z angle is the up/down edge's rise over x.
		Vector3 tt = Vector3.zero;
		tt.x = -180.0f / Mathf.PI * Mathf.Atan2(leftRightDir.y, -leftRightDir.z);
		tt.z = 180.0f / Mathf.PI *  Mathf.Atan2(upDownDir.y, upDownDir.x);
		
		return tt;
	}
}
