/*
 * Drives a tiled ocean mesh for a wave-riding game. It picks a shader and particle effects by
 * device class and builds a grid mesh whose vertex positions come from a wave shape object. Each
 * frame it feeds time-based offsets and the sun direction to the material. Start parks the water
 * far below until the observer state ends. Update then advances a three-second rise that first
 * stands the wave up, then flows its head forward and starts the crest particles. Normals and
 * tangents are built by updateWave and uploaded with the shape's vertices, and most public getters
 * forward to the shape, adding the ocean's world position.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using DG.Tweening;

public class OceanWave : MonoBehaviour {

    //切换流速的时间
    public const float StartGameDeltaTime = 3.0f;
    /// <summary>
    /// Footprint of the grid in world units: x and z span the whole tile (256 by 256 by default, so
    /// 4 units per cell on a 64 grid), and the tangent code adds size.x to wrap the last column
    /// back to the first.
    /// </summary>
    public Vector3 size = new Vector3(256, 30, 256);

    //海浪在Z方向的移动速度
    public float waveSpeed = 10.0f;
    public float shineMoveScale = 0.8f;
    /// <summary>
    /// GetFloat steps its target offset once per 60 units of scaled time (Time.time * waveSpeed).
    /// </summary>
    private const float offsetTimeFreq = 1.0f / 60.0F;
    /// <summary>
    /// Starts far in the past so the first GetFloat call always lands in a new 60-unit window and
    /// sets up its first 0 to 100 interpolation.
    /// </summary>
    private float prevOffsetTime = -100000.0f;
    private const float pix2 = 2 * Mathf.PI;
    /// <summary>
    /// GetHumidity picks a new random target every 280 time units.
    /// </summary>
    private const float timeFreq = 1.0f / 280;

    /// <summary>
    /// setWaveSpeedEffect divides incoming speeds by these; the defaults waveSpeed 10 and
    /// shineMoveScale 0.8 correspond to speeds of 50 and 80.
    /// </summary>
    private const float WaveSpeedXFactor = 5;
    private const float WaveSpeedZFactor = 100;

    /// <summary>
    /// Seconds since the rise began, and that time divided by StartGameDeltaTime; the ratio passes
    /// 1 after three seconds and is not clamped here.
    /// </summary>
    private float curStartGameTime;
    private float gameStartProcess;

    //跳帧法更新波形高度
    public int everyXframe = 5;
    public bool isUpdateMaxHeight = true;
    public bool spreadAlongFrames = true;

    private Material material;
    public Transform sun;


    //WaveDownPartcle
    private List<ParticleSystem> waveDownParticle;
    /// <summary>
    /// Both particle lists are null on common and small phones; the loops in this class check for
    /// null before touching them.
    /// </summary>
    private List<ParticleSystem> waveTopParticle;
    //end
    private float prevOffsetValue;
    /// <summary>
    /// GetFloat interpolates between these two; each new 60-unit window moves the pair up by
    /// WaveSpeedZFactor.
    /// </summary>
    private float nextOffsetValue;



    private Vector3 SunDir;
    private Vector3 oldSunDir;

    static public float wind;

    //wave condition
    public float humidity;

    //  The number of subdivisions has to be a power of 2
    private int wh;
    /// <summary>
    /// Grid bookkeeping set in initWave: g_width and g_height count vertices (one more than cells
    /// per side), wh counts spectrum samples, gwgh is the last vertex index and offset is the first
    /// index of the last vertex row.
    /// </summary>
    private int g_height;
    private int g_width;
    /// <summary>
    /// Spectrum arrays of width * height entries: h0 holds the amplitudes from InitWaveGenerator,
    /// and the real and imaginary parts of t_x become the x and z components of the normals.
    /// </summary>
    private ComplexF[] data;
    private ComplexF[] h0;
    private ComplexF[] t_x;
    private Vector3[] vertices;
    private Vector3[] normals;
    private Vector4[] tangents;
    private int offset;
    private int gwgh;

    public bool reflectionRefractionEnabled;
    private Vector3 centerOffset;

    public Transform player;
    /// <summary>
    /// The MeshFilter's own mesh instance that all later vertex, normal and tangent writes go to.
    /// </summary>
    private Mesh tiles_LOD;
    public GameObject clone;//克隆的站立体
    private GameControlInput gameControlInput;


    private Transform m_transform;
    private float ZStartTime;
    public SmoothPosFollow cameraFollow;

    /// <summary>
    /// Frame count at the last init; updateWave measures its frame slots from here.
    /// </summary>
    int offsetFrameCount;
    /// <summary>
    /// Waveform：两种造型，一种大浪，一种小浪
    /// </summary>
    private WaveShapeSource waveShapeCreator;

    private float XTimeStart;
    private float curWaveHeadFlowStartTime;
    //跳帧法
    int fr1;
    int fr2;
    int fr3;
    int fr4;
    Bounds bounds;
    Vector3[] BaseT_vertices;
    Vector3[] t_vertices;
    /// <summary>
    /// Per-cell spacing in x and z plus the raw height, set in GenerateHeightmap.
    /// </summary>
    Vector3 sizeScale;
    public WaveDownShapeKind waveDownShapeKind = WaveDownShapeKind.fanbiliFunction;
    private bool isAddedTopParticle;
    public bool isHasWave;
    Vector3 oceanStartPos;
    Vector3 playerStartPos;
    Vector4[] tangentsLOD;
    Vector3[] verticesLOD;
    Vector3[] normalsLOD;
    /// <summary>
    /// Duration in seconds of the head-flow transition after the rise; isWaveShapeCreating reports
    /// true until it elapses.
    /// </summary>
    private float curHeadFlowDeltaTime = 1.0f;
    /// <summary>
    /// Upper end of the range SetWaves maps wind onto.
    /// </summary>
    public float WaveHeightscale = 45.9F;
    public float Wave_X_scale = 2.0f;
    public float Water_Z_MoveScale = 1.0f;
    private float waveScale = 1.0F;
    public int width = 64;
    public int height = 64;
    public float WaveMoveSpeed = 0.7F;
    public float wakeDistance = 5.0F;

    /// <summary>
    /// Shader property names passed to the material every frame.
    /// </summary>
    private string str_sunDir = "_SunDir";
    private string str_waveOffset = "_WaveOffset";
    private string str_ZTimeValue = "_ZTimeValue";
    /// <summary>
    /// Gaming state seen last frame; Update compares against it to detect the frame play begins and
    /// restart the X offset and shine timers.
    /// </summary>
    private bool preIsGameBegining = true;
    /// <summary>
    ///  x方向的时间速率比较小，这样海浪流动才慢，当出开场动画的时候x方向上的流动要快起来
    /// </summary>
    public float XTimeFactor = 5.0f;
	/// <summary>
	/// While true the ocean stays parked and Update does nothing but poll the observer state; init
	/// sets it again on every enable.
	/// </summary>
	private bool isOB = true;
    /// <summary>
    /// Scales _ZTimeValue once the rise has finished; the gaming shine timer is also back-dated by
    /// this amount.
    /// </summary>
    public float beginShineMoveTotleTime = 4.0f;

    /// <summary>
    /// Small phones get a lighter shader and also skip the max-height clamp, both phone classes get
    /// no particles, and other devices instantiate both particle prefabs as children. Changing
    /// sharedMaterial's shader affects every renderer sharing that material.
    /// </summary>
    void Awake()
    {
        if (MobileLayer.isSamllPhone())
        {
            renderer.sharedMaterial.shader = readShader("WholeOceanTest_ForSmallPhone");
        }
        else 
        {
            renderer.sharedMaterial.shader = readShader("WholeOceanTest");
        }

        m_transform = transform;

        material = renderer.sharedMaterial;
        // Forces the single-pass path in updateWave regardless of the Inspector value.
        spreadAlongFrames = false;
        if (MobileLayer.isCommonPhone())
        {
            waveTopParticle = null;
            waveDownParticle = null;
        }
        else if (MobileLayer.isSamllPhone())
        {
            waveTopParticle = null;
            waveDownParticle = null;
            isUpdateMaxHeight = false;
        }
        else
        {

            GameObject waveTopEffect = Instantiate(readProfeb("Profeb", "WaveTopEffect_2"));
            waveTopEffect.transform.parent = m_transform;
            waveTopParticle = waveTopEffect.GetComponent<ParticleManager>().particles;
            GameObject waveDownEffect = Instantiate(readProfeb("Profeb", "WaveDownEffect_2"));
            waveDownEffect.transform.parent = m_transform;
            waveDownParticle = waveDownEffect.GetComponent<ParticleManager>().particles;
        }

        cameraFollow = Camera.main.GetComponent<SmoothPosFollow>();
    }

    private Shader readShader(string fileName)
    {
        // Resources.Load returns null when nothing is found at Shader/ plus the name, and the as
        // cast also yields null for a wrong type.
        Shader shaderTemp = Resources.Load("Shader/" + fileName, typeof(Shader)) as Shader;
        //尽量不要用了
        return shaderTemp;
    }

    private GameObject readProfeb(string HeadName, string fileName)
    {
        GameObject prefabTemp = Resources.Load(HeadName + "/" + fileName, typeof(GameObject)) as GameObject;
        //尽量不要用了
        return prefabTemp;
    }

    
	
	/// <summary>
	/// Records the player's and ocean's starting positions, then parks the ocean 1000 units below
	/// until Update sees the observer state end and restores oceanStartPos.
	/// </summary>
	void Start () {
        playerStartPos = player.position;


        curStartGameTime = 0;
        gameStartProcess = 0;
        //保存海浪初始位置，调整好海浪的开始位置
        oceanStartPos = m_transform.position;
        Vector3 tempPos = oceanStartPos;
        tempPos.y = -1000;
        m_transform.position = tempPos;
        gameControlInput = FindObjectOfType(typeof(GameControlInput))as GameControlInput;

        // Seeds the previous-state flag from the input component; Update afterwards refreshes it
        // from GameState.
        preIsGameBegining = gameControlInput.IsGameBegining;
        // initWave must run before the first Update, which reads t_vertices and tiles_LOD created
        // there.
        initWave();
        init();
	}

    /// <summary>
    /// OnEnable runs before Start on first activation, so init runs twice then; each enable pauses
    /// Update until the observer state ends and the ocean is moved back to oceanStartPos.
    /// </summary>
    void OnEnable() {
        init();        
    }

    public void init()
    {
	  isOB=true;
        offsetFrameCount = Time.frameCount;
    }

    /// <summary>
    /// Stops every down and top particle system and clears isAddedTopParticle so the crest effect
    /// can play once more after the next rise.
    /// </summary>
    public void initRestartGame()
    {
        isAddedTopParticle = false;
        //粒紫只需播放一次
        if (waveDownParticle != null)
        {
            for (int i = 0, length = waveDownParticle.Count; i < length; i++)
            {
                waveDownParticle[i].Stop();
            }
        }

        if (waveTopParticle != null)
        {
            for (int i = 0, length = waveTopParticle.Count; i < length; i++)
            {
                waveTopParticle[i].Stop();
            }
        }
		
    }

    public void initStartPos()
    {

        // Only the player is moved back; the ocean keeps its position.
        player.position =  playerStartPos;
    }

    //找不到浪之前的状态设置为海平面
    public void initFindingWaveState()
    {
        // Resets the timers so the shape is flattened (stand-up value 0) and slides the ocean so
        // its x sits 250 units behind the player; progress restarts only once GameState leaves the
        // finding state.
        initRestartGame();
        gameStartProcess = 0.0f;
        curStartGameTime = 0;
        curWaveHeadFlowStartTime = 0;
        waveShapeCreator.updateWaveStandUp(Mathf.Clamp01(gameStartProcess));
        resetOceanPos(player.position.x - 250.0f);
    }

    private void resetOceanPos(float x) {
        Vector3 pos = m_transform.position;
        pos.x = x;
        m_transform.position = pos;
    }

    /// <summary>
    /// Order matters: rise progress first, then material values, then the shape update, then the
    /// vertex upload and updateWave, so each frame shows the shape computed in that frame.
    /// </summary>
    void Update () {
        //进入加载OB的时候使水域隐藏
        if (isOB)
        {
            // Polls the observer state each frame; on the first frame it ends, the ocean returns
            // from its parked position.
            isOB = GameState.Instance.isGameOBState();
            if (!isOB)
            {
                m_transform.position = oceanStartPos;
            }
            return;
        }

        updateGameStartProcess();
        // Local value, separate from the offset field that updateWave uses as the last-row start.
        float offset = 0;
        if (material != null)
        {
            if (sun != null)
            {
                SunDir = sun.transform.forward;
                // Pushes the sun direction only when it changed since last frame.
                if(SunDir != oldSunDir)
                {
                    material.SetVector(str_sunDir, SunDir);
                    oldSunDir = SunDir;
                }
            }

            //开场海浪X方向在开某动画的时候站立体出不去，初始时是快速的移动(这时候是cameraFollow)
            if (cameraFollow.IsStartWaveStandUp() && !GameState.Instance.isStillGaming())
            {
                // During the opening the X offset follows rise progress; with XTimeFactor 5,
                // progress 0.5 gives 2.5.
                offset = gameStartProcess * XTimeFactor;
            }
            else // 这个操作是为了在游戏restart 的时候把兢争的海浪流动打断。就是连接的
            {
                //游戏开始 恢复正常流速
                if (!preIsGameBegining)
                {
                    // On a frame after a non-gaming frame the baseline is re-read, and since
                    // GetFloat returns the same value twice in one frame, offset is exactly 0 and
                    // grows from there.
                    XTimeStart = GetFloat();
                }
                offset = GetFloat() - XTimeStart;
            }
            
            material.SetVector(str_waveOffset, new Vector4(offset, offset, 
                offset, offset));
        }

        // Before the rise completes _ZTimeValue is left untouched.
        if (gameStartProcess < 1.0f - ZMyth.Eps)
        { }
        else if (cameraFollow.IsStartWaveStandUp() && !GameState.Instance.isStillGaming())
        { //开场动画变化 cameraFollow在镜头游动的时候其闪光的动画，在从原点出来后静止动画
            // Reached only once progress has reached 1 while the opening camera move is still on,
            // so the value starts near beginShineMoveTotleTime and keeps rising with progress.
            material.SetFloat(str_ZTimeValue, gameStartProcess * beginShineMoveTotleTime);
        }
        else
        { //进入待机状态后
            material.SetFloat(str_ZTimeValue, (Time.time - ZStartTime) * shineMoveScale);
        }

        //游戏
        if (!preIsGameBegining && GameState.Instance.isStillGaming())
        {

            // Back-dates the shine timer so from the next frame _ZTimeValue starts near
            // beginShineMoveTotleTime * shineMoveScale (4 * 0.8 = 3.2 with defaults).
            ZStartTime = Time.time - beginShineMoveTotleTime;
            material.SetFloat("_XTimeFactor", 0.1f);
        }
        preIsGameBegining = GameState.Instance.isStillGaming();

        // These arrays are allocated once, sized to the shape's vertices. updateWave then makes
        // vertices the same array as t_vertices.
        if (vertices == null)
        {
            vertices = new Vector3[t_vertices.Length];
            normals = new Vector3[t_vertices.Length];
            tangents = new Vector4[t_vertices.Length];
        }


        //游戏过程中，把站立体变成水波，暂定变成水波浪头的时间为1s        
        updateWaveShapeFlow();

        // Uploads the shape's vertices every frame, even when updateWave returns early, so shape
        // changes keep showing.
        tiles_LOD.vertices = t_vertices;
        updateWave();
    }

    /// <summary>
    /// Three phases: nothing while searching for a wave; during the opening or the first three
    /// seconds the wave stands up with sqrt(progress), so progress 0.25 already gives stand-up 0.5;
    /// after that the head flows over curHeadFlowDeltaTime with the squared ratio, e.g. 0.5 s of 1
    /// s gives 0.25.
    /// </summary>
    void updateWaveShapeFlow()
    {
        //游戏给出待机时间 ，
        if (gameControlInput.IsGameFinding) { }
        else if (gameControlInput.IsGameBegining || curStartGameTime <= StartGameDeltaTime)
        {
            //开场的时候需要站立起来 且更新形状每次都会改变波形（只更新峯尖的超发更新）
            waveShapeCreator.updateWaveStandUp(Mathf.Sqrt(gameStartProcess));
            curWaveHeadFlowStartTime = 0;//开场过程不会有水波波浪头的位移过渡
        }
        else
        {
            //浪头推出海平面后添加浪头特效 ，并且水浪特效上 限出现，八阶段后，下限泡沫出现
            if (!isAddedTopParticle)
            {
                // The flag lets the crest particles start only once per rise; initRestartGame
                // clears it.
                isAddedTopParticle = true;
                addTopParticles();
            }

            curWaveHeadFlowStartTime += Time.deltaTime;
            float delGameStartTime = Mathf.Clamp01(curWaveHeadFlowStartTime / curHeadFlowDeltaTime);

            //需要加码2次，以便在浪浪头收到垃处的时候降下速度
            waveShapeCreator.updateWaveHeadFlow(delGameStartTime * delGameStartTime);
        }

        //限制波峯
        if (isUpdateMaxHeight)
        {
            // Runs after the stand-up or head-flow update; small phones turn it off in Awake.
            waveShapeCreator.updateWaveMaxHeight();
        }
    }

    private void addTopParticles()
    {
        if (waveTopParticle != null)
        {
            for (int i = 0, length = waveTopParticle.Count; i < length; i++)
            {
                waveTopParticle[i].Play();
            }
        }
    }

    /// <summary>
    /// Progress pauses while GameState is finding a wave; it is a plain ratio, so 1.5 s gives 0.5,
    /// and it keeps rising past 1.
    /// </summary>
    void updateGameStartProcess()
    {
        if (!GameState.Instance.isGameFinding()) {
            curStartGameTime += Time.deltaTime;
            gameStartProcess = (curStartGameTime / StartGameDeltaTime);
        }
    }

    /// <summary>
    /// True from a reset until the head-flow timer reaches curHeadFlowDeltaTime, including the
    /// whole opening, where the timer is held at 0.
    /// </summary>
    public bool isWaveShapeCreating() {
        return (curWaveHeadFlowStartTime < curHeadFlowDeltaTime);
    }

    /// <summary>
    /// 依赖 int会出现负值。
    /// </summary>
    float GetFloat()
    {
        // Produces an ever-growing offset that climbs WaveSpeedZFactor per 60 units of timeT: with
        // waveSpeed 10 at Time.time 9, timeT is 90, window 1, fraction 0.5, so the result is
        // halfway between the window's two values. A jump over several windows still advances the
        // pair only once.
        float timeT = Time.time * waveSpeed; // 当前时间的偏移速度
        int currentOffsetTime = (int)(timeT * offsetTimeFreq);
        int prevTime = (int)(prevOffsetTime * offsetTimeFreq);
        if (currentOffsetTime != prevTime) // 当前偏移的时间比上一次偏移的时间，还要远的话！
        {
            prevOffsetValue = nextOffsetValue; // 偏移 一致
            nextOffsetValue = prevOffsetValue + WaveSpeedZFactor; // 比它大一圈的偏移
        }
        prevOffsetTime = timeT;
        float floatOffset = timeT * offsetTimeFreq - currentOffsetTime;
        return Mathf.Lerp(prevOffsetValue, nextOffsetValue, floatOffset);
    }

    /// <summary>
    /// Converts ocean speeds into scroll rates: oceanXSpeed 50 gives waveSpeed 10 and oceanZSpeed
    /// 80 gives shineMoveScale 0.8.
    /// </summary>
    public void setWaveSpeedEffect(float oceanXSpeed, float oceanZSpeed) {
        //有些许误差没关系
        waveSpeed = oceanXSpeed / WaveSpeedXFactor;
        shineMoveScale = oceanZSpeed / WaveSpeedZFactor;
    }


    /// <summary>
    /// With the default 64 by 64 grid, wh is 4096, the vertex grid is 65 by 65, gwgh is 4224 and
    /// offset is 4160.
    /// </summary>
    void initWave()
    {
        fr1 = 0;
        fr2 = 1;
        fr3 = 2;
        fr4 = 3;
        // With a cycle shorter than four frames, fr4 moves to slot 2, so both updateWave stages
        // fall on the same frame.
        if (this.everyXframe < 4)
        {
            fr4 = 2;
        }

        wh = width * height;
        g_height = height + 1;
        g_width = width + 1;
        gwgh = g_width * g_height - 1;
        offset = g_width * (g_height - 1);

        data = new ComplexF[width * height];
        t_x = new ComplexF[width * height];
        h0 = new ComplexF[width * height];


        // Reading MeshFilter.mesh gives this object its own mesh instance.
        tiles_LOD = GetComponent<MeshFilter>().mesh;

        GenerateHeightmap();
    }

   

    /// <summary>
    /// Picks the shape implementation and wires it to the clone, transform and down particles. The
    /// shape fills the base vertices and uv, and a grid mesh is then built from its vertices with
    /// two triangles per cell and constant tangents.
    /// </summary>
    void GenerateHeightmap()
    {
        //站立浪基类
        if (waveDownShapeKind == WaveDownShapeKind.fanbiliFunction)
        {
            waveShapeCreator = new WaveShapeFBL();
        }
        else
        {
            waveShapeCreator = new WaveShapeBSQX();
        }
      

        waveShapeCreator.setClone(clone);
        waveShapeCreator.setTransform(m_transform);
        waveShapeCreator.setWaveDownParticle(waveDownParticle);
        initRestartGame();


        
        Mesh mesh = new Mesh();

        BaseT_vertices = new Vector3[g_height * g_width];
        Vector4[] tangents = new Vector4[g_height * g_width];
        Vector2[] uv = new Vector2[g_height * g_width];

        // Cell spacing: 256 / 64 = 4 units per cell with the defaults.
        sizeScale = new Vector3(size.x / (g_width - 1), size.y, size.z / (g_height - 1));
        waveShapeCreator.initWaveShape(BaseT_vertices,uv, size, g_width,g_height);
        // From here t_vertices is the shape's live vertex array; Update uploads it every frame.
        t_vertices = waveShapeCreator.getVertices();

        // Fixed box centred on the middle of the grid, twice its x and z size and xHeight tall.
        bounds = new Bounds(
            new Vector3(size.x / 2, 0, size.z / 2),
            new Vector3(size.x * 2, waveShapeCreator.xHeight, size.z * 2));

        mesh.vertices = t_vertices;
        mesh.uv = uv;

        for(int i = 0;i < g_height;i++)
        {
            for(int j = 0;j < g_width;j++)
            {
                tangents[i * g_width + j] = new Vector4(1, 0, 0, -1);
            }
        }
        mesh.tangents = tangents;

        //applying the mesh
        int LODskip = 1;
        // With LODskip 1 every vertex is copied, so these arrays match the full 65 by 65 grid.
        Vector3[] LODvertices = new Vector3[(height / LODskip + 1) * (width / LODskip + 1)];
        Vector2[] uvLOD = new Vector2[(height / LODskip + 1) * (width / LODskip + 1)];
        int counter = 0;
        for (int y = 0; y < g_height; y += LODskip)
        {
            for (int x = 0; x < g_width; x += LODskip)
            {
                LODvertices[counter] = t_vertices[g_width * y + x];
                uvLOD[counter++] = uv[g_width * y + x];
            }
        }

        tiles_LOD.vertices = LODvertices;
       
        tiles_LOD.uv = uvLOD;

        tiles_LOD.bounds = bounds;

        // Two triangles per cell, three indices each: 64 * 64 * 6 = 24576 indices by default.
        int[] LODtriangles = new int[height / LODskip * width / LODskip * 2 * 3];

        counter = 0;
        int rowLength = width / LODskip + 1;
        for (int y = 0; y < height / LODskip; y++)
        {
            for (int x = 0; x < width / LODskip; x++)
            {
                // Both triangles share the diagonal from the next-row corner to the next-column
                // corner; cell (0,0) with rowLength 65 gives 0,65,1 and 65,66,1.
                LODtriangles[counter++] = y * rowLength + x;
                LODtriangles[counter++] = (y + 1) * rowLength + x;
                LODtriangles[counter++] = y * rowLength + x + 1;

                LODtriangles[counter++] = (y + 1) * rowLength + x;
                LODtriangles[counter++] = (y + 1) * rowLength + x + 1;
                LODtriangles[counter++] = y * rowLength + x + 1;
            }
        }

        tiles_LOD.triangles = LODtriangles;
        tiles_LOD.RecalculateNormals();
        // After normals are recalculated, every vertex gets the same small constant tangent.
        tiles_LOD.tangents = Enumerable.Repeat(new Vector4(0.01f, 0.01f, 0.01f, 0.01f), tiles_LOD.vertexCount).ToArray();
    }

    void SetupOffscreenRendering()
    {
        // Passes the grid size to the shader as _Size with w = 0.
        material.SetVector("_Size", new Vector4(size.x, size.y, size.z, 0.0F));
    }

    /// <summary>
    /// Each 280-unit window of time starts a new random target, and SmoothStep eases from the
    /// previous target by the window fraction; time 420 is window 1 at fraction 0.5.
    /// </summary>
    float GetHumidity(float time)
    {
        //用于波浪变化的具体
        int currentFrame = (int)(time * timeFreq);
        int prevFrame = (int)(prevTime * timeFreq);
        if (currentFrame != prevFrame)
        {
            prevValue = nextValue;
            nextValue = UnityEngine.Random.value;
        }
        prevTime = time;
        float timeInFrame = time * timeFreq - currentFrame;
        return Mathf.SmoothStep(prevValue, nextValue, timeInFrame);
    }

    /// <summary>
    /// Starting state for GetHumidity; prevTime 1 sits in window 0.
    /// </summary>
    private float prevValue = 0.1f;
    private float nextValue = 0.4f;
    private float prevTime = 1.0f;

    //风力：0（狂风：4），湿度0（湿度20）
    //返回高度比列
    public void SetWaves(float wind)
    {
        // Mathf.Lerp clamps its factor to 0..1, so wind 0.5 gives 22.95 with the default scale and
        // any wind above 1 gives the full WaveHeightscale.
        waveScale = Mathf.Lerp(0.0f, WaveHeightscale, wind);
    }

    /// <summary>
    /// Setting a different value on windx or windy rebuilds the whole h0 spectrum; writing pWindx
    /// or pWindy directly skips that rebuild.
    /// </summary>
    public float windx
    {
        get
        {
            return pWindx;
        }
        set
        {
            if (value != pWindx)
            {
                pWindx = value;
                InitWaveGenerator();
            }
        }
    }
    public float windy
    {
        get
        {
            return pWindy;
        }
        set
        {
            if (value != pWindy)
            {
                pWindy = value;
                InitWaveGenerator();
            }
        }
    }
    public float pWindx = 10.0f; // m/s
    public float pWindy = 10.0f; // m/s


    /// <summary>
    /// Box-Muller sample from two uniform values, giving a standard normal value; x = 0 is replaced
    /// by 0.01 so the logarithm stays finite.
    /// </summary>
    private float GaussianRnd()
    {
        float x = UnityEngine.Random.value;
        float y = UnityEngine.Random.value;
        if (x == 0)
            x = 0.01F;
        return (float)(System.Math.Sqrt(-2.0 * System.Math.Log(x)) * System.Math.Cos((double)pix2 * y));
    }

    // 求出高度
    private float P_spectrum(Vector2 vec_k,Vector2 wind)
    {
        // Returns a*exp(-1/(k^2 L^2) - (0.1|k|)^2)/k^4 times the squared cosine between k and the
        // wind, with L = wind^2/9.81; components with kx at or below 0 are weighted by 0.05
        // instead of 1, and k = 0 returns 0 before any division.
        float a = vec_k.x > 0.0f ? 1.0f : 0.05f;
        float L = (wind.sqrMagnitude / (9.81f));
        float v1 = vec_k.sqrMagnitude;
        if (vec_k.sqrMagnitude == 0.0f)
            return 0.0F;


        float v2 = vec_k.magnitude;
        return (float)(a * System.Math.Exp(-1.0f / (v1 * (L * L))- System.Math.Pow(v2 * 0.1,2.0)) / (v1 * v1) * System.Math.Pow(Vector2.Dot(vec_k / v2, wind / wind.magnitude), 2.0));

    }
    
    private void InitWaveGenerator()
    {
        Vector2 wind = new Vector2(windx, windy);
        // Frequencies wrap so the upper half is negative: with height 64, y = 40 gives m = -24.
        // Each h0 entry is a pair of Gaussian samples scaled by 0.707 and the square root of the
        // spectrum at that wave vector.
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                float m = y < height / 2.0f ? y : -height + y;
                float n = x < width / 2.0f ? x : -width + x;
                Vector2 vec_k = new Vector2(pix2 * n / size.x,
                pix2 * m / size.z);
                h0[width * y + x] = new ComplexF(
                GaussianRnd(),
                GaussianRnd()) * 0.707f * (float)System.Math.Sqrt(P_spectrum(vec_k, wind));
            }
        }
    }


    /// <summary>
    /// 计算波浪 ，更新法线
    /// </summary>
    void updateWave()
    {
        // After a single-pass run sets isHasWave, every later call returns here until something
        // clears it; the vertex upload in Update still happens each frame.
        if (isHasWave) { return; }


        // Frame slot since init: with everyXframe 5 and 12 frames elapsed, slot 2 (fr3) rebuilds
        // normals and tangents, and on the next frame slot 3 (fr4) uploads them.
        int curFrameCount = (Time.frameCount - offsetFrameCount) % everyXframe;

        if(curFrameCount == fr3 || !spreadAlongFrames)
        {
            // vertices becomes the shape's array itself, so tangents are taken from the current
            // shape.
            vertices = t_vertices;

            float k = Wave_X_scale / wh;
            float waveScale_ = waveScale / (wh);

            // Normal y component is wh / waveScale, e.g. 4096 / 45.9 ≈ 89.2, so a larger waveScale
            // tilts normals more for the same slopes.
            float wsZScale = 1.0f / (waveScale_);
            for (int i = 0; i < wh; i++)
            {
                // Maps sample i to its vertex by skipping one extra column per row: with width 64,
                // i = 64 is vertex 65.
                int idx = i + i / width;
                normals[idx] = Vector3.up;
                normals[idx] = Vector3.Normalize(new Vector3( t_x[i].Re,
                     wsZScale, // 也就这里影响了海浪的波浪的弯度大小。增大一点使得_Z参考y值小一切
                     t_x[i].Im));

                // The extra column at a row's end reuses the row's first sample, so the tile's
                // edges match.
                if ((i + 1) % width == 0)
                {
                    normals[idx + 1] = Vector3.Normalize(new Vector3(t_x[i + 1 - width].Re,
                         wsZScale,
                        t_x[i + 1 - width].Im));
                }
            }

            // The last vertex row copies the first sample row, and its final corner takes sample 0
            // via i % width.
            for (int i = 0; i < g_width; i++)
            {
                int idx = i + offset;
                // 下一行
                normals[idx] = Vector3.Normalize(new Vector3(t_x[i % width].Re,
                        wsZScale,
                        t_x[i % width].Im));
            }

            for (int i = 0; i < gwgh; i++)
            {
                if (!reflectionRefractionEnabled)
                {
                    // The last column points to the row's first vertex shifted one tile right by
                    // size.x; with width 64, i = 64 uses vertices[0].
                    if ((i + 1) % g_width == 0)
                        tangents[i] = Vector3.Normalize(vertices[i - width + 1] + new Vector3(size.x, 0, 0) - vertices[i]);
                    else
                        tangents[i] = Vector3.Normalize(vertices[i + 1] - vertices[i]);
                    // Without reflection the tangent w is fixed at 1; with it, the previous w is
                    // kept and the second stage adjusts it.
                    tangents[i].w = 1;
                }
                else
                {
                    Vector3 tmpTan;
                    if ((i + 1) % g_width == 0)
                        tmpTan = Vector3.Normalize(vertices[i - width + 1] + new Vector3(size.x, 0, 0) - vertices[i]);
                    else
                        tmpTan = Vector3.Normalize(vertices[i + 1] - vertices[i]);
                    tangents[i] = new Vector4(tmpTan.x, tmpTan.y, tmpTan.z, tangents[i].w);
                }
            }
        }

        if(curFrameCount == fr4 || !spreadAlongFrames)
        {
            if (reflectionRefractionEnabled)
            {
                float tdeltaTime = Time.deltaTime;

                Vector3 playerPos = player.position;
                Vector3 waterPos = transform.position;

                for (int i = 0; i < g_height; i++)
                {
                    for (int j = 0; j < g_width; j++)
                    {
                        int idx = j + g_width * i;

                        // Last-column vertices copy w from their row's first vertex, last-row
                        // vertices copy it from the first row, and inner ones are clamped to 0..2.
                        if (j + 1 >= g_width)
                            tangents[idx].w = tangents[g_width * i].w;
                        else
                        if (i + 1 >= g_height)
                            tangents[idx].w = tangents[j].w;
                        else
                            tangents[idx].w = Mathf.Clamp(tangents[idx].w, 0.0f, 2.0f);

                    }
                }
            }

            // The loop above stops before the last vertex, so its tangent is set here; the Vector3
            // converts to a Vector4 with w = 0 before normalizing.
            tangents[gwgh] = Vector4.Normalize((vertices[gwgh] + new Vector3(size.x, 0, 0) - vertices[1]));

            tiles_LOD.vertices = vertices;
            tiles_LOD.normals = normals;
            tiles_LOD.tangents = tangents;

            // In single-pass mode one complete pass is enough; isHasWave stops the later ones.
            if (!spreadAlongFrames)
            {
                isHasWave = true;
            }
        }
    }

    /// <summary>
    /// 注意：这个函数获得的角度是相反的角度
    /// </summary>
    /// <param name="posZ"></param>
    /// <returns></returns>
    public float getPlayerZAngle(float posZ) {
        return waveShapeCreator.getPlayerZAngle(posZ);
    }

    /// <summary>
    /// 获得海浪的高度比例
    /// </summary>
    /// <param name="j"></param>
    /// <param name="isShowLog"></param>
    /// <returns></returns>
    public float getWaveHeightScale(float j, bool isShowLog = false) {
        return waveShapeCreator.getWaveHeightScale(j, isShowLog);
    }

    /// <summary>
    /// 海盗身体现在知道的世界坐标系上的偏移
    /// </summary>
    /// <param name="_x"></param>
    /// <param name="_z"></param>
    /// <returns></returns>
    public float getRealPlayerHeight(float _x, float _z) {
        // Tells the shape whether the point lies left of the ocean's x position.
        if (_x - OceanPostion.x < 0)
        {
            return waveShapeCreator.getRealPlayerHeight(_x, _z,true);
        }
        else
        {
            return waveShapeCreator.getRealPlayerHeight(_x, _z, false);
        }
    }


    /// <summary>
    /// 获得海盗的高度(世界空间的瞬时高度)
    /// </summary>
    /// <param name="x"></param>
    /// <param name="z"></param>
    /// <returns></returns>
    public float getPlayerHeight(float x, float z) {
        return waveShapeCreator.getPlayerHeight(x, z);
    }


    public float getWaveXEdge(float z) {
        return waveShapeCreator.getWaveXEdge(z);
    }

    public int getCurHeightXIndex() { return waveShapeCreator.getCurHeightXIndex(); }
    public float getCurHeightXScale() { return waveShapeCreator.getCurHeightXScale(); }

    public int  getCurHeightZIndex() { return waveShapeCreator.getCurHeightZIndex(); }

    public int WaveHeightArrowMaxCnt
    {
        get {
            return waveShapeCreator.waveHeightIndex;
        }
    }

    /// <summary>
    /// 最高的浪花高度
    /// </summary>
    /// <returns></returns>
    public float MaxHeight{
        get
        {
            // Shape's peak height lifted by the ocean's y into world space.
            return waveShapeCreator.xHeight + m_transform.position.y;
        }
    }

    public Vector3 SizeScale {
        get { return sizeScale; }
    }
	
    public float WavePosZ
    {
        get { return m_transform.position.z; }
    }

    /// <summary>
    /// 获得海浪初始化的位置用于，找浪的时候使用
    /// </summary>
    /// <returns></returns>
    public Vector3 OceanStartPos
    {
        get { return oceanStartPos; }
    }

    public Vector3 OceanPostion {
        get { return m_transform.position; }
    }

    public Vector2[] BaseBigWaveHeight
    {
        get { return waveShapeCreator.BaseBigWaveHeight; }
    }

    public Vector3[] BaseBigWaveTagentDir
    {
        get { return waveShapeCreator.BaseBigWaveTagentDir; }
    }

    public float[] BaseBigWaveAngle
    {
        get { return waveShapeCreator.BaseBigWaveAngle; }
    }

    /// <summary>
    /// These getters add the ocean's position to the shape's local value, except
    /// UnderWaterAimX_Dis, which returns the local distance unchanged.
    /// </summary>
    public float UnderWaterAimX {
        get { return waveShapeCreator.UnderWaterAimX + m_transform.position.x; }
    }

    public float UnderWaterAimX_Dis
    {
        get { return waveShapeCreator.UnderWaterAimX; }
    }

    public float UnderWaterMaxX
    {
        get { return waveShapeCreator.UnderWaterMaxX + m_transform.position.x; }
    }

    public float UnderWaterMinX
    {
        get { return waveShapeCreator.UnderWaterMinX + m_transform.position.x; }
    }

    public float MaxXPos
    {
        get { return waveShapeCreator.MaxXPos + m_transform.position.x; }
    }

    public float outLineZ
    {
        get
        {
            return waveShapeCreator.outLineZ + m_transform.position.z;
        }
    }

    public float outLineX
    {
        get
        {
            return waveShapeCreator.outLineX + m_transform.position.x;
        }
    }

    /// <summary>
    /// 已经加过偏移量的坐标了
    /// </summary>
    public float minZPos
    {
        get
        {
            return waveShapeCreator.minZPos + m_transform.position.z;
        }
    }

    /// <summary>
    /// 已经加过偏移量的坐标了
    /// </summary>
    public float minXPos
    {
        get
        {
            return waveShapeCreator.minXPos + m_transform.position.x;
        }
    }

    public float EdgeMinX
    {
        get
        {
            return waveShapeCreator.EdgeMinX + m_transform.position.x;
        }
    }

    public float EdgeMaxX {
        get
        {
            return waveShapeCreator.EdgeMaxX + m_transform.position.x;
        }
    }

    /// <summary>
    /// 当前锋尖头部下像水波浪头被推动到的z值
    /// </summary>
    public float curWaveFlowHeadPosZ {
        get {
            // Fixed 85 units ahead of the ocean's z, not read from the shape.
            return 85.0f + m_transform.position.z;
        }
    }

    /// <summary>
    /// True after half the rise, 1.5 s of progress time; isStandUp needs 0.95, about 2.85 s.
    /// </summary>
    public bool isStanUpHalf()
    {
        return gameStartProcess > 0.5f;
    }

    public bool isStandUp()
    {
        return gameStartProcess > 0.95f;
    }

    public bool isWaveMoveAway()
    {
        // True once the player is more than 40 units left of the wave's minimum edge in world x.
        return (EdgeMinX - 40.0f > player.position.x);
    }
}
