/*
 * Builds a tiling water grid of (width+1)×(height+1) vertices with one shaped wave crest baked in,
 * then animates it as an FFT ocean. InitWaveGenerator fills h0 from a wind-directed spectrum, and
 * updateWave turns h0 into a time-dependent spectrum, inverse-transforms it, and writes displaced
 * vertices, normals and tangents to the MeshFilter's mesh. Start must run first, because initWave
 * allocates every array that updateWave reads. Each Update sends the sun direction and a rising
 * offset to the material, then runs updateWave. Its four steps (spectrum, FFT, vertex build, mesh
 * upload) can be spread over frames using Time.frameCount modulo everyXframe.
 */
using UnityEngine;
using System.Linq;
/// <summary>
/// Render mesh and wave
/// </summary>
public class MyWholeOcean : MonoBehaviour
{
    /// <summary>
    /// Tile extent: x and z span the grid, set the wave numbers and give the snap step for
    /// following the player; y reaches the shader through _Size.
    /// </summary>
    public Vector3 size = new Vector3(256, 30, 256);
    public float waveSpeed = 10.0f;
    private const float offsetTimeFreq = 1.0f / 60.0f; // 波浪速度变化频率
    /// <summary>
    /// Starts far in the past, so the first GetFloat call sees a block change and seeds the offset
    /// pair to 0 and 100.
    /// </summary>
    private float prevOffsetTime = -100000.0f;
    /// <summary>
    /// Period of updateWave's schedule; a step runs on frames where Time.frameCount % everyXframe
    /// equals its fr slot.
    /// </summary>
    public int everyXframe = 5;
    public bool spreadAlongFrames = true;
    public bool dynamicWaves = true;
    /// <summary>
    /// Endpoints of the current humidity block; prevTime 1 lies in block 0, so the first 280
    /// seconds ease from 0.1 to 0.4 before random targets take over.
    /// </summary>
    float prevValue = 0.1f;
    float nextValue = 0.4f;
    float prevTime = 1.0f;
    private const float timeFreq = 1f / 280f; // del time / 0.0035714286
    public Material material;
    public Color waterColor;
    public Color surfaceColor;
    public Transform sun;
    float prevOffsetValue;
    float nextOffsetValue;
    int swich;
    // cache for watching changes in inspector
    Vector3 SunDir;
    /// <summary>
    /// Last direction sent to _SunDir; it starts at zero and the sun's forward never is, so the
    /// first Update with a sun always sends it.
    /// </summary>
    Vector3 oldSunDir;
    Light sunLight;
    bool preReflection;
    void Start()
    {
        // sharedMaterial, so these color, sun and offset writes reach every renderer using this
        // material.
        material = GetComponent<Renderer>().sharedMaterial;
        if (sun != null) sunLight = sun.GetComponent<Light>();
        UpdateWaterColor();
        // Needs material already set, since SetupOffscreenRendering writes _Size into it.
        initWave();
    }
    public void UpdateWaterColor()
    {
        material.SetColor("_WaterColor", waterColor);
        material.SetColor("_SurfaceColor", surfaceColor);
    }
    void Update()
    {
        if (material != null)
        {
            if (sun != null)
            {
                SunDir = sun.transform.forward;
                if (SunDir != oldSunDir)
                {
                    material.SetVector("_SunDir", SunDir);
                    oldSunDir = SunDir;
                }
            }
            // Four calls in one frame: the first stores the current time in prevOffsetTime, so
            // only it can see a block change and all four components get the same value.
            material.SetVector("_WaveOffset", new Vector4(GetFloat(), GetFloat(), GetFloat(), GetFloat()));
        }
        updateWave();
    }
    float GetFloat()
    {
        float elapsedTime = Time.time * waveSpeed;
        // 按时间分块，每块的值递增100，然后在块之间进行插值。
        int nowBlock = (int)(elapsedTime * offsetTimeFreq);
        int prevBlock = (int)(prevOffsetTime * offsetTimeFreq);
        // Example with waveSpeed 10: Time.time 9 gives elapsedTime 90, block 1, t 0.5, halfway
        // through the pair; each block change moves the pair up by 100, so the output keeps rising
        // instead of repeating.
        if (nowBlock != prevBlock)
        {
            prevOffsetValue = nextOffsetValue;
            nextOffsetValue = prevOffsetValue + 100;
        }
        prevOffsetTime = elapsedTime;
        float t = (elapsedTime * offsetTimeFreq) - nowBlock;
        return Mathf.Lerp(prevOffsetValue, nextOffsetValue, t);
    }
    void EnableReflection(bool isActive)
    {
        // Returns when the state is unchanged, so textures and LOD are only touched on a
        // transition; preReflection starts false, so a first call with false does nothing.
        if (isActive == preReflection) return;
        preReflection = isActive;
        if (!isActive)
        {
            material.SetTexture("_Reflection", null);
            material.SetTexture("_Refraction", null);
            // maximumLOD belongs to the shader, so this limit applies to every material using it.
            material.shader.maximumLOD = 1;
        }
        else
        {
            material.shader.maximumLOD = 2;
        }
    }
    //wavegenerator
    bool ticked;
    Bounds bounds;
    /// <summary>
    /// Static, so one value is shared by every instance; updateWave overwrites it with the
    /// quantized humidity.
    /// </summary>
    public static float wind;
    public float humidity;
    int fr1; // Calculates the exponents etc.
    int fr2;  // Runs the inverse FFT
    int fr3;  // Update the vertex-array
    int fr4;   // Update the mesh
    /// <summary>
    /// Set in initWave: wh is the FFT sample count, and hhalf and whalf split positive from
    /// negative frequencies.
    /// </summary>
    int wh;
    float hhalf;
    float whalf;
    public int width = 64;
    public int height = 64;
    public float WaveHeightscale = 45.9f;
    public float Wave_X_scale = 2f;
    Vector2 sizeInv;
    /// <summary>
    /// Vertex rows and columns, one more than the samples so the last row and column can repeat the
    /// first and close the tile.
    /// </summary>
    int g_height;
    int g_width;
    public float WaveMoveSpeed = 0.7f;
    public bool followMainCamera = true;
    public float wakeDistance = 5.0f;
    public bool mistEnabled = true;
    public int fTilesLod = 5;
    public float Water_Z_MoveScale = 1f;
    float waveScale = 1f;
    ComplexF[] data;
    ComplexF[] h0;
    ComplexF[] t_x;
    Vector3[] baseHeight;
    Vector3[] vertices;
    Vector3[] normals;
    Vector4[] tangents;
    public float xPos = 130;
    public float xWidth = 15;
    public float xHeight = 15;
    public float bb = 12;
    public float cc = -3;
    /// <summary>
    /// Backing field of windx; writing it directly skips the spectrum rebuild the property setter
    /// does.
    /// </summary>
    public float pWindx = 10;
    Mesh baseMesh;
    int offset;
    public float pWindy = 10;
    int pNormal_scale = 8;
    int gwgh; // g_width*g_height-1
    /// <summary>
    /// Becomes true at the end of the first mesh upload; before that, step 3 resets tangent w to 1
    /// instead of keeping it.
    /// </summary>
    bool reflectionRefractionEnabled;
    public float shineMoveScale = 1f;
    Vector3 centerOffset;
    public Transform player;
    Mesh tiles_LOD;
    Mesh fTiles_LOD;
    Vector3[] t_vertices;
    public GameObject clone;
    int TriangleOffset;
    public float heighLine = 0.2f;
    /// <summary>
    /// When true, updateWave returns at once and the mesh stops animating.
    /// </summary>
    public bool isHasWave;
    void initWave()
    {
        ticked = false;
        fr1 = 0;
        fr2 = 1;
        fr3 = 2;
        fr4 = 3;

        // With fewer than four slots there is no slot 3, so the upload shares slot 2 with the
        // vertex build and runs right after it.
        if (everyXframe < 4)
        {
            fr4 = 2;
        }

        wh = width * height;
        hhalf = height * 0.5f;
        whalf = width * 0.5f;
        g_height = height + 1;
        g_width = width + 1;
        gwgh = g_width * g_height - 1;
        // For 64×64: g_width 65, gwgh 4224, offset 4160, the first vertex of the last row.
        offset = g_width * (g_height - 1);
        data = new ComplexF[width * height];
        t_x = new ComplexF[width * height];
        h0 = new ComplexF[width * height];
        sizeInv = new Vector2(1.0f / size.x, 1.0f / size.z);
        // Centered on the tile with 5% extra extent in x and z and zero height extent.
        bounds = new Bounds(new Vector3(size.x * 0.5f, 0, size.z * 0.5f), new Vector3(size.x + size.x * 0.05f, 0, size.z + size.z * 0.05f));
        // Both fields read MeshFilter.mesh, which returns the same instance after its first read,
        // so both point at one mesh.
        tiles_LOD = GetComponent<MeshFilter>().mesh;
        fTiles_LOD = GetComponent<MeshFilter>().mesh;
        // h0 must be filled before updateWave runs, and GenerateHeightmap needs tiles_LOD and the
        // grid sizes set above.
        InitWaveGenerator();
        GenerateHeightmap();
        SetupOffscreenRendering();
    }
    private void GenerateHeightmap()
    {
        Mesh mesh = new Mesh();
        int y = 0;
        int x = 0;
        t_vertices = new Vector3[g_height * g_width];
        var tlist = new Vector4[g_height * g_width];
        var texcoord = new Vector2[g_height * g_width];
        var vec = new Vector2(1.0f / (g_width - 1.0f), 1.0f / (g_height - 1.0f));
        // Spacing is size divided by (vertices − 1), so 65 vertices over 256 units sit 4 apart;
        // scaling y by 0 leaves every vertex flat.
        var vec2 = new Vector3(size.x / (g_width - 1.0f), size.y, size.z / (g_height - 1.0f));
        for (y = 0; y < g_height; y++)
        {
            for (x = 0; x < g_width; x++)
            {
                var vec3 = new Vector3(x, 0, y);
                t_vertices[y * g_width + x] = Vector3.Scale(vec2, vec3);
                texcoord[y * g_width + x] = Vector2.Scale(new Vector2(x, y), vec);
            }
        }
        // Recomputes every vertex position and adds the crest, replacing the positions just
        // written.
        addBigWave(xPos, xWidth, xHeight);
        mesh.vertices = t_vertices;
        mesh.uv = texcoord;
        for (y = 0; y < g_height; y++)
        {
            for (x = 0; x < g_width; x++)
            {
                tlist[y * g_width + x] = new Vector4(1.0f, 0.0f, 0.0f, -1.0f);
            }
        }
        mesh.tangents = tlist;

        // A step of 1 copies every vertex, so the render mesh has the same layout as t_vertices
        // and baseMesh.
        int n = 1;
        var verticesL = new Vector3[(height / n + 1) * (width / n + 1)];
        var uvL = new Vector2[(height / n + 1) * (width / n + 1)];
        int ix = 0;
        for (y = 0; y < g_height; y += n)
        {
            for (x = 0; x < g_width; x += n)
            {
                verticesL[ix] = t_vertices[g_width * y + x];
                uvL[ix++] = texcoord[g_width * y + x];
            }
        }
        tiles_LOD.vertices = verticesL;
        tiles_LOD.uv = uvL;
        tiles_LOD.bounds = bounds;

        fTiles_LOD.vertices = verticesL;
        fTiles_LOD.uv = uvL;

        int o = 0;
        int p = width / n + 1;
        // Two triangles per cell in rows of p vertices; for width 64 the first cell gives (0,65,1)
        // and (65,66,1).
        int[] d = new int[(height / n) * (width / n) * 6];
        for (y = 0; y < height / n; y++)
        {
            for (x = 0; x < width / n; x++)
            {
                d[o++] = y * p + x;
                d[o++] = (y + 1) * p + x;
                d[o++] = y * p + x + 1;
                d[o++] = (y + 1) * p + x;
                d[o++] = (y + 1) * p + x + 1;
                d[o++] = y * p + x + 1;
            }
        }
        tiles_LOD.triangles = d;
        fTiles_LOD.triangles = d;
        // Kept off-screen; updateWave copies its vertices once as the rest positions each frame's
        // displacement is added to.
        baseMesh = mesh;
        fTiles_LOD.RecalculateNormals();
        fTiles_LOD.tangents = Enumerable.ToArray<Vector4>(Enumerable.Repeat(new Vector4(0.01f, 0.01f, 0.01f, 0.01f), fTiles_LOD.vertexCount));
    }
    /// <summary>
    /// 加入大浪
    /// </summary>
    void addBigWave(float x_pos, float width, float height)
    {

        // Parameters width and height hide the fields of the same name: here they are the crest's
        // half-width and peak height, while g_width and g_height still size the grid.
        float a = height;
        // The left flank q·cha²+a equals a at the crest (cha 0) and 0 at cha = −width.
        float q = -a / (width * width);
        Vector3 baseVec;
        Vector3 vec2 = new Vector3(size.x / (g_width - 1.0f), size.y, size.z / (g_height - 1.0f));
        for (int z = 0; z < g_height; z++)
        {//行
            for (int x = 0; x < g_width; x++)
            {//列
                float h_temp = 0;
                baseVec = new Vector3(x, 0, z);
                Vector3 temp;
                temp = new Vector3(x, 0, z);
                temp = Vector3.Scale(vec2, baseVec);
                float cha = temp.x - x_pos;
                float y = 0;
                // b makes the x shift h_temp zero at the peak (y = height) and xx at the foot (y =
                // 0); defaults height 15, bb 12, cc −3 give b = 1/3 and xx = 45.
                float b = -1 * cc / (height - bb) / (height - bb);
                float xx = b * bb * bb + cc;

                // Tested first, so points more than width right of x_pos stay flat even when xx is
                // larger; with the defaults the right flank ends at cha 15 with y 10 and h_temp ≈
                // −1.67.
                if (cha < -width || cha > width)
                {//无效果
                    y = 0;
                }
                else if (cha < 0)
                {//左边二项式函数
                    y = q * cha * cha + a;
                }
                else if (cha >= 0 && cha <= xx)
                {//右边X方函数
                    y = (1 - cha / (xx)) * height;//y是高度
                    h_temp = b * (y - bb) * (y - bb) + cc;
                }
                temp.y = temp.y + y;
                // The right flank also moves vertices along x by h_temp, bending the crest's face.
                temp.x = temp.x + h_temp;
                t_vertices[z * g_width + x] = temp;
            }
        }
    }
    /// <summary>
    /// 在浪中生成物体
    /// </summary>
    void addClone(float x, float y, float z)
    {
        GameObject cloneObj = Instantiate(clone);

        cloneObj.transform.position = new Vector3(transform.position.x + x, transform.position.y + y, transform.position.z + z);
    }
    /// <summary>
    /// 更新mesh的三角形偏移值
    /// </summary>
    void updateMeshTriangleOffset(Mesh tMesh, int offset)
    {
        // Rewrites the index array in place, so tMesh must already hold width·height·6 indices;
        // rows start at offset and wrap by height, e.g. height 64 and offset 3 emit rows 3..63
        // then 0..2.
        int k = width + 1;
        int m = 0;
        int[] triangles = tMesh.triangles;
        for (int z = offset; z < height + offset; z++)
        {
            int x1 = z % height;
            for (int x = 0; x < width; x++)
            {
                triangles[m++] = x1 * k + x;
                triangles[m++] = (x1 + 1) * k + x;
                triangles[m++] = x1 * k + x + 1;
                triangles[m++] = (x1 + 1) * k + x;
                triangles[m++] = (x1 + 1) * k + x + 1;
                triangles[m++] = x1 * k + x + 1;
            }
        }
        tMesh.triangles = triangles;
    }
    void SetupOffscreenRendering()
    {
        material.SetVector("_Size", new Vector4(size.x, size.y, size.z, 0));
    }
    float GetHumidity(float time)
    {
        // Time is cut into 280-second blocks; entering a new block makes the old target the start
        // and a fresh Random.value the target, eased with SmoothStep, so 140 s into a block gives
        // the midpoint.
        int block = (int)(time * timeFreq);
        int prevblock = (int)(prevTime * timeFreq);
        if (block != prevblock)
        {
            prevValue = nextValue;
            nextValue = Random.value;
        }
        prevTime = time;
        float t = (time * timeFreq) - block;
        return Mathf.SmoothStep(prevValue, nextValue, t);
    }
    public void SetWaves(float wind)
    {
        // Mathf.Lerp clamps wind to [0,1]; wind 0.1 gives 4.59 with the default 45.9.
        waveScale = Mathf.Lerp(0, WaveHeightscale, wind);
    }
    public float windx
    {
        set
        {
            // Only a changed value rebuilds h0, and each rebuild draws new random amplitudes, so
            // the wave pattern changes as well.
            if (value != pWindx)
            {
                pWindx = value;
                InitWaveGenerator();
            }
        }
        get
        {
            return pWindx;
        }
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
        get
        {
            return pWindy;
        }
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
        get
        {
            return pNormal_scale;
        }
    }
    float GaussianRnd()
    {
        float x1 = Random.value;
        float x2 = Random.value;
        // Box–Muller transform of two uniform values; x1 = 0 becomes 0.01 because log(0) is
        // infinite.
        if (x1 == 0) x1 = 0.01f;
        return (float)(System.Math.Sqrt(-2 * System.Math.Log(x1))
                * System.Math.Cos((double)pix2 * x2));
    }
    float P_spectrum(Vector2 vec_k, Vector2 wind)
    {
        float g = 9.81f;
        // Wave vectors with non-positive x keep 5% of their power, damping waves travelling toward
        // −x.
        float reflect = (vec_k.x > 0) ? 1f : 0.05f;
        // L = V²/g; wind (10,10) gives L ≈ 20.4.
        float L = wind.sqrMagnitude / g;
        float ksq = vec_k.sqrMagnitude;
        // The zero wave vector returns 0 before the division by ksq².
        if (vec_k.sqrMagnitude == 0) return 0;
        float k = vec_k.magnitude;
        // Phillips-type form exp(−1/(kL)²)/k⁴ with an extra exp(−(0.1k)²) factor against very
        // short waves, then weighted by the squared cosine between k and the wind.
        double A = reflect * System.Math.Exp(-1f / (ksq * L * L) - System.Math.Pow(k * 0.1, 2)) / (ksq * ksq);
        return (float)(A * System.Math.Pow(Vector2.Dot(vec_k / k, wind / wind.magnitude), 2));
    }
    void InitWaveGenerator()
    {
        Vector2 w = new Vector2(windx, windy);
        for (int m = 0; m < height; m++)
        {
            // Indices past the middle map to negative frequencies: height 64 and m 40 give kz −24,
            // matching the FFT's ordering.
            float kz = m < (height / 2.0f) ? m : -height + m;
            for (int n = 0; n < width; n++)
            {
                float kx = n < (width / 2.0f) ? n : -width + n;
                var v = new Vector2(pix2 * kx / size.x, pix2 * kz / size.z);
                // 0.707 ≈ 1/√2, so each entry is a complex Gaussian times the square root of the
                // spectrum at that wave vector.
                h0[width * m + n] = new ComplexF(GaussianRnd(), GaussianRnd()) * 0.707f * (float)System.Math.Sqrt(P_spectrum(v, w));
            }
        }
    }
    void updateShineMove()
    {
        material.SetFloat("_ZTimeValue", Time.time * shineMoveScale);
    }
    void updateWater_Z_Move()
    {
        bool isGrid = false;
        float tDis = Time.deltaTime * Water_Z_MoveScale;
        // Moves rest positions along z and wraps them into the tile; TriangleOffset rises at most
        // once per call. baseHeight is null until step 3 of updateWave has run.
        for (int i = 0, max = baseHeight.Length; i < max; i++)
        {
            baseHeight[i].z += tDis;
            if (baseHeight[i].z >= size.z)
            {
                if (false == isGrid)
                {
                    ++TriangleOffset;
                    isGrid = true;
                }
                baseHeight[i].z -= size.z;
            }
            else if (baseHeight[i].z < 0)
            {
                baseHeight[i].z += size.z;
            }
        }
    }
    void updateWave()
    {
        if (isHasWave) return;

        updateShineMove();

        // Slots: spectrum fr1, inverse FFT fr2, vertex build fr3, upload fr4; each step uses what
        // earlier steps left in data, t_x and vertices. Without spreadAlongFrames all four run
        // every frame.
        int frame = Time.frameCount % everyXframe;
        if (frame == fr1 || !spreadAlongFrames)
        {
            float times = Time.time;
            if (dynamicWaves)
            {
                humidity = GetHumidity(times);
            }
            // Shift by 0.1, remove the part truncated to hundredths, shift back: 0.457 → 0.357 −
            // 0.35 = 0.007 → 0.107, keeping humidity within about 0.01 of 0.1.
            humidity -= 0.1f;
            humidity -= (int)(humidity * 100f) / 100f;
            humidity += 0.1f;

            wind = humidity;
            SetWaves(wind);//according to wind
            for (int m = 0; m < height; m++)
            {
                for (int n = 0; n < width; n++)
                {
                    int x = width * m + n;
                    float kz = m < hhalf ? m : -height + m;
                    float kx = n < whalf ? n : -width + n;
                    float vx = pix2 * kx / size.x;
                    float vz = pix2 * kz / size.z;
                    float v = (float)System.Math.Sqrt(vx * vx + vz * vz);
                    // Deep-water dispersion ω = √(g·k), scaled by time and WaveMoveSpeed.
                    float w = (float)System.Math.Sqrt(9.81f * v) * times * WaveMoveSpeed;
                    var exponent = new ComplexF((float)System.Math.Cos(w), (float)System.Math.Sin(w));
                    ComplexF exponentC; exponentC.Re = exponent.Re; exponentC.Im = -exponent.Im;
                    // mC and nC index the mirrored vector −k, with 0 staying 0; pairing
                    // h0(k)e^{iωt} with conj(h0(−k))e^{−iωt} keeps the spectrum
                    // conjugate-symmetric, so heights come out real.
                    int mC = m > 0 ? height - m : 0;
                    int nC = n > 0 ? width - n : 0;
                    data[x] = h0[x] * exponent + h0[width * mC + nC].GetConjugate() * exponentC;
                    // Packs the x-slope spectrum i·vx·h as real part and the z-slope spectrum
                    // i·vz·h as imaginary part, so one inverse FFT gives both slopes, later read
                    // as normal x and z.
                    t_x[x] = data[x] * new ComplexF(0, vx) - data[x] * vz;
                    // Scales each nonzero wave by 1 + vx/v, one plus the cosine of its angle to
                    // +x: waves along +x double and waves along −x vanish; the zero entry is
                    // skipped since v is 0 there.
                    if ((n + m) > 0) { data[x] += data[x] * vx / v; }
                }
            }
        }
        if (frame == fr2 || !spreadAlongFrames)
        {
            // Step 3 reads data and t_x again, so it relies on these calls leaving the spatial
            // samples in the same arrays.
            Fourier.FFT2(data, width, height, FourierDirection.Backward);
            Fourier.FFT2(t_x, width, height, FourierDirection.Backward);
        }
        if (frame == fr3 || !spreadAlongFrames)
        {
            // The first run copies baseMesh's rest positions (flat grid plus crest) and allocates
            // outputs of the same length.
            if (baseHeight == null)
            {
                baseHeight = baseMesh.vertices;
                vertices = new Vector3[baseHeight.Length];
                normals = new Vector3[baseHeight.Length];
                tangents = new Vector4[baseHeight.Length];
            }
            // With 64×64 samples and waveScale 4.59, verts ≈ 0.00112; verti, its reciprocal,
            // becomes normal y, so higher waves tilt normals more.
            float vert = Wave_X_scale / wh;
            float verts = waveScale / wh;
            float verti = 1f / verts;
            for (int m = 0; m < wh; m++)
            {
                // Vertex rows hold width+1 entries, so sample m skips one vertex per finished row:
                // width 64 maps sample 64 to vertex 65.
                int n = m + m / width;
                vertices[n] = baseHeight[n];
                // Only vertices below heighLine get the sideways shift from the imaginary part;
                // all get height from the real part.
                if (vertices[n].y < heighLine)
                {
                    vertices[n].x = vertices[n].x + (data[m].Im * vert);
                }
                vertices[n].y = vertices[n].y + (data[m].Re * verts);
                normals[n] = Vector3.Normalize(new Vector3(t_x[m].Re, verti, t_x[m].Im));
                // After a row's last sample, the seam vertex reuses that row's first sample, e.g.
                // vertex 64 repeats sample 0, so neighbouring tiles meet.
                if ((m + 1) % width == 0)
                {
                    n = n + 1;
                    int x = m + 1 - width;
                    vertices[n] = baseHeight[n];
                    if (vertices[n].y < heighLine)
                    {
                        vertices[n].x = vertices[n].x + (data[x].Im * vert);
                    }
                    vertices[n].y = vertices[n].y + (data[x].Re * verts);
                    normals[n] = Vector3.Normalize(new Vector3(t_x[x].Re, verti, t_x[x].Im));
                }
            }
            // The last vertex row repeats sample row 0, with its seam column wrapping to sample 0,
            // closing the tile in z.
            for (int z = 0; z < g_width; z++)
            {
                int x = z + offset;
                int y = z % width;
                vertices[x] = baseHeight[x];
                if (vertices[x].y < heighLine)
                {
                    vertices[x].x = vertices[x].x + (data[y].Im * vert);
                }
                vertices[x].y = vertices[x].y + (data[y].Re * verts);
                normals[x] = Vector3.Normalize(new Vector3(t_x[y].Re, verti, t_x[y].Im));
            }
            // Stops before gwgh, whose tangent is set in the upload step. At a row's seam vertex
            // the next vertex is the row's second one moved by size.x, e.g. vertex 64 uses vertex
            // 1 + (256,0,0).
            for (int n = 0; n < gwgh; n++)
            {
                if (!reflectionRefractionEnabled)
                {
                    if ((n + 1) % g_width == 0)
                    {
                        tangents[n] = Vector3.Normalize(vertices[n - width + 1] + new Vector3(size.x, 0f, 0f) - vertices[n]);
                    }
                    else
                    {
                        tangents[n] = Vector3.Normalize(vertices[n + 1] - vertices[n]);
                    }
                    // w is forced to 1 only until the first upload; afterwards the branch below
                    // keeps w, which the upload step animates.
                    tangents[n].w = 1f;
                }
                else
                {
                    Vector3 pPos;
                    if ((n + 1) % g_width == 0)
                    {
                        pPos = Vector3.Normalize(vertices[n - width + 1] + new Vector3(size.x, 0f, 0f) - vertices[n]);
                    }
                    else
                    {
                        pPos = Vector3.Normalize(vertices[n + 1] - vertices[n]);
                    }
                    tangents[n] = new Vector4(pPos.x, pPos.y, pPos.z, tangents[n].w);
                }
            }
        }
        if ((frame == fr4 || !spreadAlongFrames) && vertices != null)
        {
            // Snaps the tile to the multiple of size below the player: x 300 with size 256 gives
            // 256; y keeps the ocean's own height.
            if (followMainCamera && player != null)
            {
                centerOffset.x = Mathf.Floor(player.position.x * sizeInv.x) * size.x;
                centerOffset.z = Mathf.Floor(player.position.z * sizeInv.y) * size.z;
                centerOffset.y = transform.position.y;
                if (transform.position != centerOffset)
                {
                    ticked = true;
                    transform.position = centerOffset;
                }
            }
            // False during the first upload pass, so w only starts changing on the next cycle.
            if (reflectionRefractionEnabled)
            {
                float dTime = Time.deltaTime;
                Vector3 playerPos = player != null ? player.position : Vector3.zero;
                Vector3 mPos = transform.position;
                for (int z = 0; z < g_height; z++)
                {
                    for (int x = 0; x < g_width; x++)
                    {
                        int index = x + g_width * z;
                        // The seam column copies w from its row's first column and the last row
                        // copies from row 0, both already computed this pass; the corner follows
                        // the column rule.
                        if (x + 1 >= g_width)
                        {
                            tangents[index].w = tangents[g_width * z].w;
                        }
                        else if (z + 1 >= g_height)
                        {
                            tangents[index].w = tangents[x].w;
                        }
                        else
                        {
                            // tt compares the x gap to the next vertex with size.x/g_width: a
                            // negative gap sets w to 1, a gap below half raises w by 3 per second,
                            // otherwise w decays by 0.4 per second.
                            float dd = vertices[x + 1 + g_width * z].x - vertices[index].x;
                            float tt = dd / (size.x / g_width);
                            if (tt < 0f)
                            {
                                tangents[index].w = 1;
                            }
                            else if (tt < 0.5f)
                            {
                                tangents[index].w = tangents[index].w + 3f * dTime;
                            }
                            else
                            {
                                tangents[index].w = tangents[index].w - 0.4f * dTime;
                            }



                            if (player != null)
                            {
                                // Horizontal offset from the vertex's world position to the
                                // player, folded back by one tile in x and z; inside wakeDistance
                                // w gains another 3 per second.
                                Vector3 tDis = playerPos - vertices[index] - mPos;
                                if (tDis.x >= size.x) tDis.x -= size.x;
                                if (tDis.x <= -size.x) tDis.x += size.x;
                                if (tDis.z >= size.z) tDis.z -= size.z;
                                if (tDis.z <= -size.z) tDis.z += size.z;
                                tDis.y = 0;
                                if (tDis.sqrMagnitude < wakeDistance * wakeDistance)
                                    tangents[index].w = tangents[index].w + 3f * dTime;
                            }
                            // Keeps w within [0, 2].
                            tangents[index].w = Mathf.Clamp(tangents[index].w, 0f, 2f);
                        }
                    }
                }
            }
            // The last vertex is the row-seam case for the top row, done here because the step-3
            // loop stops before gwgh.
            Vector3 lastTangent = Vector3.Normalize(vertices[gwgh - width + 1] + new Vector3(size.x, 0f, 0f) - vertices[gwgh]);
            tangents[gwgh] = new Vector4(lastTangent.x, lastTangent.y, lastTangent.z, tangents[gwgh].w);


            // These arrays have the same length as the vertices set in GenerateHeightmap, as the
            // mesh requires.
            tiles_LOD.vertices = vertices;
            tiles_LOD.normals = normals;
            tiles_LOD.tangents = tangents;
            if (ticked) ticked = false;
            reflectionRefractionEnabled = true;

        }
    }
    /// <summary>
    /// 2π, used for wave numbers and the Box–Muller angle.
    /// </summary>
    private const float pix2 = 2f * Mathf.PI;


    Vector4[] tangentsLOD;
    Vector3[] verticesLOD;
    Vector3[] normalsLOD;
}
