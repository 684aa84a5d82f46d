/*
 * Builds and animates a fan-shaped spray trail mesh behind a moving player. AddSkidMark records
 * sections in a ring buffer of maxMarks entries, links each one by lastIndex to the section before
 * it, and flags the mesh dirty. LateUpdate then either rebuilds the whole mesh with
 * updateAddedSkid or, when nothing was added, only moves vertices and alpha with
 * updateSkidVertice. Each linked pair of sections becomes one quad whose outer edge swings out and
 * back along a projectile curve over FanLifeTime, while the whole quad drifts along MovingVectory.
 * InitMark must run after Awake and before sections are added, since it sets the curve constants
 * and the player used for surface heights.
 */
using UnityEngine;
using DG.Tweening;
using DG;
using System;

public class FanShapeSkidMarks : MonoBehaviour {
    const int MAX_SKID = 256;

    //UI组件需要
    public GameObject clone;
    /// <summary>
    /// Length of the ring buffer of sections. Indices handed out by AddSkidMark keep counting up
    /// and are reduced modulo this value on every read, so a section is overwritten once maxMarks
    /// newer ones exist.
    /// </summary>
    public int maxMarks = 128;

    public float markWidth = 0.275f;
    // Width of a skidmark
    public float groundOffset = 0.02f;
    // How much above the ground should the skidmarks be placed
    public float minDistance = 0.1f;

    /// <summary>
    /// Peak outward reach of the fan edge, reached at half of FanLifeTime; InitMark turns it into
    /// gravity and v0.
    /// </summary>
    public float FanMaxDistance = 10.0f;/**弹出去最远距离*/
    public float FanLifeTime = 1.0f;
    float FanC;
    /// <summary>
    /// Outward push a section has reached once it is maxLifeTime old; InitMark sets it from the
    /// value passed in.
    /// </summary>
    float curOffsetDis;/**当前偏心距离*/

    /// <summary>
    /// These buffers hold 256 quads of four vertices (1024 / 4), which matches the 1536 index slots
    /// at six per quad, so maxMarks must not exceed 256 or quad writes run past the arrays.
    /// </summary>
    private Vector3[] vertices = new Vector3[1024];
    private Vector3[] normals = new Vector3[1024];
    private Vector4[] tangents = new Vector4[1024];
    private Color[] colors = new Color[1024];
    private Vector2[] uvs = new Vector2[1024];
    private int[] triangles = new int[1536];
    private Mesh mesh;
    private int indexShift;
    /// <summary>
    /// Count of sections added since InitMark; it is also the next absolute index, and that
    /// section's slot is numMarks % maxMarks.
    /// </summary>
    private int numMarks;

    FanMarkSection[] skidmarks;

    /// <summary>
    /// Set by AddSkidMark so the next LateUpdate does a full rebuild instead of a vertex-only pass.
    /// </summary>
    private bool updated;

    private bool isDrifting;
    private PlayerController playerControl;
    private bool isUpdatePosY;
    /// <summary>
    /// Age at which the outward push reaches curOffsetDis in full; this is separate from
    /// FanLifeTime, which ends the section.
    /// </summary>
    public float maxLifeTime = 1.2f;/**最大漂移时长*/
    private float maxOffsetDis;
    private Vector3 preOffsetDis = Vector3.zero;

    /// <summary>
    /// InitMark recomputes gravity and v0; these defaults only apply before it runs.
    /// </summary>
    public float gravity = -100;
    private float v0 = 100;
    /// <summary>
    /// Control points of a quadratic Bézier whose y value remaps early time in getCurFanLenth.
    /// </summary>
    private Vector2 BezierP0;
    private Vector2 BezierP1;
    private Vector2 BezierP2;
    public float BezierScale;
    public float BezierScaleY = 0.5f;
    /// <summary>
    /// Each section drifts by its age times this speed along MovingVectory; Awake replaces both
    /// inspector values with ZDefine's.
    /// </summary>
    public float VerticleMovingSpeed = -20.0f;
    public Vector3 MovingVectory = new Vector3(0.1f, 0.0f, 1.0f);
    private void Awake() {
        //        newthe mesh and vertex
        skidmarks = new FanMarkSection[maxMarks];
        // Every slot gets an object up front, so AddSkidMark only overwrites fields and never
        // allocates.
        for (int i = 0; i < maxMarks; ++i) {
            skidmarks[i] = new FanMarkSection();
        }
        // Expects a MeshFilter on this GameObject; an existing mesh is reused, otherwise a new one
        // is assigned.
        if (((MeshFilter)GetComponent(typeof(MeshFilter))).mesh == null) {
            ((MeshFilter)GetComponent(typeof(MeshFilter))).mesh = new Mesh();
        }
        mesh = ((MeshFilter)GetComponent(typeof(MeshFilter))).mesh;

        UVTotleMoveScale = 0;
        // The curve covers only the first half of the life, the part where the fan grows.
        initBezier(FanLifeTime / 2.0f);
        VerticleMovingSpeed = ZDefine.autoMovingSpeed;
        MovingVectory = ZDefine.getAutoMovingVectory();
    }
    /// <summary>
    /// Solves launch speed and deceleration so that v0*t - g*t*t/2 peaks at height when t equals
    /// width. With height 10 and width 0.5, gravity is 2*10/0.25 = 80 and v0 = 40, which gives 20 -
    /// 10 = 10 at t = 0.5 and 0 again at t = 1.
    /// </summary>
    private void InitFanState(float height, float width, float _maxOffsetDis) {
        maxOffsetDis = _maxOffsetDis;
        curOffsetDis = maxOffsetDis;
        gravity = 2 * height / width / width;
        v0 = gravity * width;
    }
    /// <summary>
    /// Without y it follows the launch arc; with y of zero or more it falls from y, starting at
    /// rest. Times under half of FanLifeTime are first remapped through the Bézier y. With
    /// BezierScaleY at 0.5 that y equals t times the half life, so the remap leaves x unchanged,
    /// while larger values make the early part move faster.
    /// </summary>
    private float getCurFanLenth(float x, float y = -1) {
        float curTime = x;
        if (x < FanLifeTime * 0.5f) {
            curTime = getBezierScale(Mathf.Clamp01(x / FanLifeTime * 2));
        }
        if (y < 0) {
            return v0 * curTime - 0.5f * gravity * curTime * curTime;
        } else {
            return y - 0.5f * gravity * curTime * curTime;
        }
    }
    private void initBezier(float x) {
        BezierP0 = new Vector2(0, 0);
        BezierP1 = new Vector2(-x * BezierScale, x * BezierScaleY);
        BezierP2 = new Vector2(x, x);
    }
    private float getBezierScale(float t) {
        Vector2 curPt = (1 - t) * (1 - t) * BezierP0 + 2 * t * (1 - t) * BezierP1 + t * t * BezierP2;
        return curPt.y;
    }
    /// <summary>
    /// Starts a new trail: resetting the counter makes both mesh passes ignore earlier sections,
    /// the mesh is emptied, and the curve is set so the fan peaks at FanMaxDistance halfway through
    /// FanLifeTime.
    /// </summary>
    public void InitMark(PlayerController _playerControl, bool _isUpdatePosY, float _maxOffsetDis) {

        isUpdatePosY = _isUpdatePosY;
        playerControl = _playerControl;
        numMarks = 0;
        mesh.Clear();

        InitFanState(FanMaxDistance, FanLifeTime / 2.0f, _maxOffsetDis);

    }
    /// <summary>
    /// Returns the new section's absolute index, which the caller passes back as lastIndex for the
    /// next section to chain them; -1 starts a new strip. When trails are hidden nothing is stored,
    /// and the latest index, or -1 if there is none, is returned. curTime is later compared with
    /// Time.time, so it must be on that clock.
    /// </summary>
    public int AddSkidMark(Vector3 pos, Vector3 outDir, Vector3 normal, float heightScale, float curTime, bool isLeftSide, bool _isDrifting, int lastIndex) {
        if (!GameState.Instance.isShowTrail()) {
            return numMarks - 1;
        }
        AudioManager.instance.play(AudioManager.AUDIO_TYPE.UI_splash);
        isDrifting = _isDrifting;
        // Once the ring is full, this overwrites the oldest slot.
        FanMarkSection curCreate = skidmarks[numMarks % maxMarks];
        curCreate.pos = pos;
        curCreate.normal = normal;
        curCreate.lastIndex = lastIndex;
        curCreate.isLeftSide = isLeftSide;
        curCreate.heightScale = heightScale;
        curCreate.time = curTime;
        curCreate.curDropTime = curTime;
        curCreate.distance = 0;
        // Right-side sections store the opposite direction so both sides can share the vertex
        // formulas.
        if (isLeftSide) {
            curCreate.outDir = outDir;
        } else {
            curCreate.outDir = -outDir;
        }

        if (lastIndex != -1) {
            FanMarkSection lastMark = skidmarks[lastIndex % maxMarks];
            // Removes the drift the previous section has gained by this section's time, so the
            // direction is measured in the frame that moves with the spray.
            Vector3 lmDir = curCreate.pos - lastMark.pos - (curTime - lastMark.time) * VerticleMovingSpeed * MovingVectory;
            Vector3 newTangent = Vector3.Cross(lmDir, normal).normalized;
            // The lDir of up to five sections written just before this one is added in to smooth
            // the tangent; with fewer than five, the loop starts at zero.
            for (int i = Mathf.Max(0, numMarks - 5); i < numMarks; i++) {
                newTangent += skidmarks[i % maxMarks].lDir;
            }
            newTangent.Normalize();
            curCreate.lDir = newTangent;
            curCreate.rDir = -newTangent;
            curCreate.tangent = new Vector4(newTangent.x, newTangent.y, newTangent.z, 1);
            // A section that opened the strip was not given a tangent when it was added, so it
            // takes this one and the first quad gets matching tangents at both ends.
            if (lastMark.lastIndex == -1) {
                lastMark.tangent = curCreate.tangent;
                curCreate.lDir = newTangent;
                curCreate.rDir = -newTangent;
            }
        }

        ++numMarks;
        updated = true;

        return numMarks - 1;
    }

    float UVTotleMoveScale;//约时间，容许的速度
    public float UVMoveScale = 10.0f;
    public float leftScale = 0.3f;
    public float rightScale = 1.0f;
    float curLeftScale;
    float curRightScale;
    public float endLifeA = 0.05f;
    /// <summary>
    /// Runs after all Update calls, so sections added this frame are built into the mesh in the
    /// same frame.
    /// </summary>
    private void LateUpdate() {
        UVTotleMoveScale += Time.deltaTime * UVMoveScale;
        // While drifting, both sides spread at scale 2; otherwise leftScale and rightScale apply.
        if (isDrifting) {
            curLeftScale = 2;
            curRightScale = 2;
        } else {
            curLeftScale = leftScale;
            curRightScale = rightScale;
        }
        if (updated) {
            updateAddedSkid();
        } else {
            updateSkidVertice();
        }
    }
    public void clear() {
    }
    /// <summary>
    /// Outer edge point: dis times the side scale along outDir plus dis along the normal. With
    /// outDir along x, normal up, dis 10 and scale 0.3, it sits 3 out and 10 up from pos.
    /// </summary>
    private Vector3 getLeftVertice(FanMarkSection cur, float dis, float sideScale, float Normolscale) {
        return cur.pos + cur.outDir * dis * sideScale + cur.normal * dis * Normolscale;
    }
    private Vector3 getRightVertice(FanMarkSection cur, float dis, float rightScale, float Normolscale) {
        return cur.pos + cur.outDir * dis * rightScale + cur.normal * dis * Normolscale;
    }
    private float maxTrailCreatorDis = 4;
    public float disDamp = 20;
    /// <summary>
    /// Rebuilds every mesh attribute from the live window. Each section whose previous section is
    /// still in the window makes one quad from that section to it, and any other section breaks the
    /// strip. VertexCreate must advance exactly as VerDex does in updateSkidVertice, which writes
    /// positions and colors into the same slots.
    /// </summary>
    private bool updateAddedSkid() {
        updated = false;
        float edgeLines = 0;
        float endLines = 0;
        mesh.Clear();
        int VertexCreate = 0;
        bool isFirstCreate = true;
        // Visits up to maxMarks of the newest sections from oldest to newest, so quads are laid
        // out in the order the sections were added.
        for (int i = Mathf.Max(0, numMarks - maxMarks); i < numMarks; i++) {
            int curMarkIndex = i % maxMarks;
            // The previous section must be newer than the oldest index in the window, or its slot
            // may already hold a different section.
            if (skidmarks[curMarkIndex].lastIndex != -1 && skidmarks[curMarkIndex].lastIndex > numMarks - maxMarks) {
                FanMarkSection cur = skidmarks[curMarkIndex];
                FanMarkSection lastCur = skidmarks[cur.lastIndex % maxMarks];
                //                一个特效超过生命，位置设为相反的属性
                if (Time.time - cur.time > FanLifeTime) {
                    // An expired section keeps its quad slot but collapses it by copying vertex 1
                    // onto 0 and 3 onto 2, so later quads keep their numbering.
                    vertices[VertexCreate * 4] = vertices[VertexCreate * 4 + 1];
                    vertices[VertexCreate * 4 + 2] = vertices[VertexCreate * 4 + 3];
                    VertexCreate++;
                } else {
                    // Fan length on the launch arc at this section's age, for example 10 at half
                    // of FanLifeTime with the constants traced at InitFanState.
                    float curOutOffDis = getCurFanLenth(Time.time - cur.time);
                    float leftDis = curOutOffDis * cur.heightScale;
                    float lastLeftDis = getCurFanLenth(Time.time - lastCur.time) * lastCur.heightScale;
                    // The distances and time of both ends are stored so that updateSkidVertice
                    // can continue from them with a free fall.
                    skidmarks[curMarkIndex].distance = curOutOffDis;
                    skidmarks[curMarkIndex].curDropTime = Time.time;
                    lastCur.distance = getCurFanLenth(Time.time - lastCur.time);
                    lastCur.curDropTime = Time.time;

                    float curMaxLeftDis = FanC * cur.heightScale;

                    //                    leftLerpScale在时间上进行更定比例偏差
                    float leftLerpScale = Mathf.Clamp01((Time.time - cur.time) / maxLifeTime);
                    // The push grows linearly to curOffsetDis at maxLifeTime, plus 3 units that
                    // ramp in over the first fifth of that time. With maxLifeTime 1.2 and age 0.12
                    // the factor is 0.1, which gives 0.1*curOffsetDis + 1.5.
                    float curPosOffsetDis = leftLerpScale * curOffsetDis;
                    Vector3 curOffset = (curPosOffsetDis + 3.0f * Mathf.Clamp01(leftLerpScale * 5)) * cur.outDir;

                    // The push from the previous loop pass stands for the previous end's push; at
                    // a strip start it is seeded with this push so both ends of the first quad
                    // match.
                    if (isFirstCreate || lastCur.lastIndex == -1) {
                        preOffsetDis = curOffset;
                        isFirstCreate = false;
                    }

                    float lastMaxLeftDis = FanC * lastCur.heightScale;
                    //                    车轮朝向前运动速度

                    Vector3 curOffsetDisVector = (Time.time - cur.time) * VerticleMovingSpeed * MovingVectory;
                    Vector3 lastOffsetDisVector = (Time.time - lastCur.time) * VerticleMovingSpeed * MovingVectory;
                    // Each end drifts by its own age, so older ends have moved further along
                    // MovingVectory.
                    Vector3 lastCurShift = lastOffsetDisVector + preOffsetDis;
                    Vector3 curShift = curOffsetDisVector + curOffset;
                    // The left side puts the outer edge at vertices 0 and 2 and the base at 1 and
                    // 3, and the right side swaps them. The UVs below swap u to match, so u is 0
                    // on the outer edge and 1 at the base on both sides.
                    if (cur.isLeftSide) {
                        vertices[VertexCreate * 4] = getLeftVertice(lastCur, lastLeftDis, curLeftScale, 1) + lastCurShift;
                        vertices[VertexCreate * 4 + 1] = lastCur.pos + lastCurShift;
                        vertices[VertexCreate * 4 + 2] = getLeftVertice(cur, leftDis, curLeftScale, 1) + curShift;
                        vertices[VertexCreate * 4 + 3] = cur.pos + curShift;
                        // Snaps each base vertex to the ocean surface height under it and shifts
                        // its outer vertex by the same amount, so the fan keeps its height above
                        // the water.
                        if (isUpdatePosY && Time.time - cur.time < FanLifeTime) {
                            float preYPointOne = vertices[VertexCreate * 4 + 1].y;
                            vertices[VertexCreate * 4 + 1].y = playerControl.getOceanSurfacePosY(vertices[VertexCreate * 4 + 1]);
                            vertices[VertexCreate * 4].y += vertices[VertexCreate * 4 + 1].y - preYPointOne;

                            float preYPointFour = vertices[VertexCreate * 4 + 3].y;
                            vertices[VertexCreate * 4 + 3].y = playerControl.getOceanSurfacePosY(vertices[VertexCreate * 4 + 3]);
                            vertices[VertexCreate * 4 + 2].y += vertices[VertexCreate * 4 + 3].y - preYPointFour;

                        }
                        // edgeLines sums ZMyth.huffDis over each step along the strip for the v
                        // coordinate. The left side measures between the FanC-based outer points
                        // plus their shifts, while the right side measures between the base
                        // vertices after the surface snap.
                        edgeLines += ZMyth.huffDis(getLeftVertice(lastCur, lastMaxLeftDis, curLeftScale, 1) - getLeftVertice(cur, curMaxLeftDis, curLeftScale, 1) + lastCurShift - curShift);
                    } else {
                        vertices[VertexCreate * 4] = lastCur.pos + lastCurShift;
                        vertices[VertexCreate * 4 + 1] = getRightVertice(lastCur, lastLeftDis, curRightScale, 1) + lastCurShift;
                        vertices[VertexCreate * 4 + 2] = cur.pos + curShift;
                        vertices[VertexCreate * 4 + 3] = getRightVertice(cur, leftDis, curRightScale, 1) + curShift;
                        if (isUpdatePosY && Time.time - cur.time < FanLifeTime) {
                            float preYPointOne = vertices[VertexCreate * 4].y;
                            vertices[VertexCreate * 4].y = playerControl.getOceanSurfacePosY(vertices[VertexCreate * 4]);
                            vertices[VertexCreate * 4 + 1].y += vertices[VertexCreate * 4].y - preYPointOne;

                            float preYPointFour = vertices[VertexCreate * 4 + 2].y;
                            vertices[VertexCreate * 4 + 2].y = playerControl.getOceanSurfacePosY(vertices[VertexCreate * 4 + 2]);
                            vertices[VertexCreate * 4 + 3].y += vertices[VertexCreate * 4 + 2].y - preYPointFour;
                        }
                        edgeLines += ZMyth.huffDis(vertices[VertexCreate * 4] - vertices[VertexCreate * 4 + 2]);
                    }
                    // Kept for the next quad, whose previous end is this section.
                    preOffsetDis = curOffset;
                    normals[VertexCreate * 4] = lastCur.normal;
                    normals[VertexCreate * 4 + 1] = lastCur.normal;
                    normals[VertexCreate * 4 + 2] = cur.normal;
                    normals[VertexCreate * 4 + 3] = cur.normal;
                    tangents[VertexCreate * 4] = lastCur.tangent;
                    tangents[VertexCreate * 4 + 1] = lastCur.tangent;
                    tangents[VertexCreate * 4 + 2] = cur.tangent;
                    tangents[VertexCreate * 4 + 3] = cur.tangent;
                    // Fade-in near the newest sections. For the newest section numMarks - i - 2 is
                    // -1, so alpha is 0, and it reaches 1 four sections further back; the previous
                    // end adds one, so its alpha is one step higher.
                    float edgeAlpa = Mathf.Clamp01((numMarks - i - 2) / maxTrailCreatorDis);
                    float lastEdgeAlpa = Mathf.Clamp01((numMarks - i - 1) / maxTrailCreatorDis);
                    // Fade-out over the last endLifeA seconds of life: with FanLifeTime 1 and
                    // endLifeA 0.05, an age of 0.98 gives 0.02 / 0.05 = 0.4.
                    float endAlpa = Mathf.Clamp01((FanLifeTime - (Time.time - cur.time)) / endLifeA);
                    float lastEndAlpa = Mathf.Clamp01((FanLifeTime - (Time.time - lastCur.time)) / endLifeA);
                    colors[VertexCreate * 4] = new Color(1, 1, 1, lastEdgeAlpa * lastEndAlpa);
                    colors[VertexCreate * 4 + 1] = new Color(1, 1, 1, lastEdgeAlpa * lastEndAlpa);
                    colors[VertexCreate * 4 + 2] = new Color(1, 1, 1, edgeAlpa * endAlpa);
                    colors[VertexCreate * 4 + 3] = new Color(1, 1, 1, edgeAlpa * endAlpa);
                    // v runs from the distance summed before this quad to the sum after it,
                    // divided by disDamp; a sum of 10 with disDamp 20 gives 0.5.
                    if (cur.isLeftSide) {
                        uvs[VertexCreate * 4] = new Vector2(0, endLines / disDamp);
                        uvs[VertexCreate * 4 + 1] = new Vector2(1, endLines / disDamp);
                        uvs[VertexCreate * 4 + 2] = new Vector2(0, edgeLines / disDamp);
                        uvs[VertexCreate * 4 + 3] = new Vector2(1, edgeLines / disDamp);
                    } else {
                        uvs[VertexCreate * 4] = new Vector2(1, endLines / disDamp);
                        uvs[VertexCreate * 4 + 1] = new Vector2(0, endLines / disDamp);
                        uvs[VertexCreate * 4 + 2] = new Vector2(1, edgeLines / disDamp);
                        uvs[VertexCreate * 4 + 3] = new Vector2(0, edgeLines / disDamp);
                    }

                    // Moves every vertex down by groundOffset, after the surface snap and after
                    // the UV distance was measured.
                    vertices[VertexCreate * 4] += Vector3.up * -groundOffset;
                    vertices[VertexCreate * 4 + 1] += Vector3.up * -groundOffset;
                    vertices[VertexCreate * 4 + 2] += Vector3.up * -groundOffset;
                    vertices[VertexCreate * 4 + 3] += Vector3.up * -groundOffset;

                    // The two triangles are 0-2-1 and 2-3-1; the slots are filled out of order to
                    // give that winding.
                    triangles[VertexCreate * 6 + 0] = VertexCreate * 4 + 0;
                    triangles[VertexCreate * 6 + 2] = VertexCreate * 4 + 1;
                    triangles[VertexCreate * 6 + 1] = VertexCreate * 4 + 2;

                    triangles[VertexCreate * 6 + 3] = VertexCreate * 4 + 2;
                    triangles[VertexCreate * 6 + 5] = VertexCreate * 4 + 1;
                    triangles[VertexCreate * 6 + 4] = VertexCreate * 4 + 3;

                    VertexCreate++;
                    endLines = edgeLines;
                }
            } else {
                // A section without a usable previous section ends the strip, so the next quad
                // seeds its push again and its UVs start from zero.
                isFirstCreate = true;
                edgeLines = 0;
                endLines = 0;
            }
        }

        // Whole arrays are sent to the mesh every time; the quads beyond VertexCreate still hold an
        // earlier pass's data, so their triangles are cleared.
        Array.Clear(triangles, VertexCreate * 6, triangles.Length - VertexCreate * 6);
        // Vertices are set before triangles so that, after mesh.Clear, every index is in range of
        // the new vertex data.
        mesh.vertices = vertices;
        mesh.normals = normals;
        mesh.tangents = tangents;
        mesh.triangles = triangles;
        mesh.colors = colors;
        mesh.uv = uvs;
        return true;
    }

    /// <summary>
    /// Moves the existing quads without a rebuild: positions follow the fall and drift, and colors
    /// follow the fades, while triangles, normals and tangents are not reassigned. It must skip and
    /// count sections exactly as updateAddedSkid does, or positions land in another section's quad
    /// slot.
    /// </summary>
    private void updateSkidVertice() {
        int VerDex = 0;
        bool isFirstCreate = true;
        for (int i = Mathf.Max(0, numMarks - maxMarks); i < numMarks; i++) {
            int curIndex = i % maxMarks;
            if (skidmarks[curIndex].lastIndex != -1 && skidmarks[curIndex].lastIndex > numMarks - maxMarks) {
                FanMarkSection cur = skidmarks[curIndex];
                FanMarkSection lastCur = skidmarks[cur.lastIndex % maxMarks];
                if (Time.time - cur.time > FanLifeTime) {
                    vertices[VerDex * 4] = vertices[VerDex * 4 + 1];
                    vertices[VerDex * 4 + 2] = vertices[VerDex * 4 + 3];
                    VerDex++;
                } else {
                    //            leftLerpScale在时间上进行更定比例偏差
                    float tmp_leftLerpScale = Mathf.Clamp01((Time.time - cur.time) / maxLifeTime);
                    float tmp_currPosOffsetDis = tmp_leftLerpScale * curOffsetDis;
                    Vector3 tmp_curOffset = (tmp_currPosOffsetDis + 3.0f * Mathf.Clamp01(tmp_leftLerpScale * 5)) * cur.outDir;
                    // The push and the seed are those of updateAddedSkid, so the spray does not
                    // jump between a rebuild and the frames that only move it.
                    if (isFirstCreate || lastCur.lastIndex == -1) {
                        preOffsetDis = tmp_curOffset;
                        isFirstCreate = false;
                    }
                    // This continues the free fall from the distance stored at the last rebuild.
                    // The previous side falls from its own stored distance.
                    float leftDis = getCurFanLenth(Time.time - cur.curDropTime, cur.distance) * cur.heightScale;
                    float lastLeftDis = getCurFanLenth(Time.time - lastCur.curDropTime, lastCur.distance) * lastCur.heightScale;


                    //                    车轮朝向前运动速度

                    Vector3 curOffsetDisVector = (Time.time - cur.time) * VerticleMovingSpeed * MovingVectory;
                    Vector3 lastOffsetDisVector = (Time.time - lastCur.time) * VerticleMovingSpeed * MovingVectory;

                    Vector3 lastCurShift = lastOffsetDisVector + preOffsetDis;
                    Vector3 curShift = curOffsetDisVector + tmp_curOffset;
                    if (cur.isLeftSide) {

                        vertices[VerDex * 4] = getLeftVertice(lastCur, lastLeftDis, curLeftScale, 1) + lastCurShift;
                        vertices[VerDex * 4 + 1] = lastCur.pos + lastCurShift;

                        vertices[VerDex * 4 + 2] = getLeftVertice(cur, leftDis, curLeftScale, 1) + curShift;
                        vertices[VerDex * 4 + 3] = cur.pos + curShift;
                        if (isUpdatePosY && Time.time - cur.time < FanLifeTime) {
                            float preYPointOne = vertices[VerDex * 4 + 1].y;
                            vertices[VerDex * 4 + 1].y = playerControl.getOceanSurfacePosY(vertices[VerDex * 4 + 1]);
                            vertices[VerDex * 4].y += vertices[VerDex * 4 + 1].y - preYPointOne;
                            float preYPointFour = vertices[VerDex * 4 + 3].y;
                            vertices[VerDex * 4 + 3].y = playerControl.getOceanSurfacePosY(vertices[VerDex * 4 + 3]);
                            vertices[VerDex * 4 + 2].y += vertices[VerDex * 4 + 3].y - preYPointFour;
                        }
                    } else {
                        vertices[VerDex * 4] = lastCur.pos + lastCurShift;
                        vertices[VerDex * 4 + 1] = getRightVertice(lastCur, lastLeftDis, curRightScale, 1) + lastCurShift;
                        vertices[VerDex * 4 + 2] = cur.pos + curShift;
                        vertices[VerDex * 4 + 3] = getRightVertice(cur, leftDis, curRightScale, 1) + curShift;
                        if (isUpdatePosY && Time.time - cur.time < FanLifeTime) {
                            float preYPointOne = vertices[VerDex * 4].y;
                            vertices[VerDex * 4].y = playerControl.getOceanSurfacePosY(vertices[VerDex * 4]);
                            vertices[VerDex * 4 + 1].y += vertices[VerDex * 4].y - preYPointOne;

                            float preYPointFour = vertices[VerDex * 4 + 2].y;
                            vertices[VerDex * 4 + 2].y = playerControl.getOceanSurfacePosY(vertices[VerDex * 4 + 2]);
                            vertices[VerDex * 4 + 3].y += vertices[VerDex * 4 + 2].y - preYPointFour;
                        }
                    }
                    // Same downward shift as in the rebuild, so vertices match between the two
                    // passes.
                    vertices[VerDex * 4] += Vector3.up * -groundOffset;
                    vertices[VerDex * 4 + 1] += Vector3.up * -groundOffset;
                    vertices[VerDex * 4 + 2] += Vector3.up * -groundOffset;
                    vertices[VerDex * 4 + 3] += Vector3.up * -groundOffset;
                    preOffsetDis = tmp_curOffset;
                    float edgeAlpa = Mathf.Clamp01((numMarks - i - 2) / maxTrailCreatorDis);
                    float lastEdgeAlpa = Mathf.Clamp01((numMarks - i - 1) / maxTrailCreatorDis);
                    float endAlpa = Mathf.Clamp01((FanLifeTime - (Time.time - cur.time)) / endLifeA);
                    float lastEndAlpa = Mathf.Clamp01((FanLifeTime - (Time.time - lastCur.time)) / endLifeA);
                    colors[VerDex * 4] = new Color(1, 1, 1, lastEdgeAlpa * lastEndAlpa);
                    colors[VerDex * 4 + 1] = new Color(1, 1, 1, lastEdgeAlpa * lastEndAlpa);
                    colors[VerDex * 4 + 2] = new Color(1, 1, 1, edgeAlpa * endAlpa);
                    colors[VerDex * 4 + 3] = new Color(1, 1, 1, edgeAlpa * endAlpa);

                    VerDex++;
                }
            }
        }

        // uvs are resent as the last rebuild left them.
        mesh.vertices = vertices;
        mesh.uv = uvs;
        mesh.colors = colors;
    }
    /// <summary>
    /// One recorded section of the spray. pos, normal, outDir and heightScale place its fan edge,
    /// and time is the creation time it ages from. distance and curDropTime hold the length and
    /// time saved at the last rebuild, where the free fall starts.
    /// </summary>
    private class FanMarkSection {
        public Vector3 pos = Vector3.zero;
        public Vector3 normal = Vector3.zero;
        public Vector4 tangent = Vector4.zero;
        public Vector3 lDir = Vector3.zero;
        public Vector3 rDir = Vector3.zero;
        public Vector3 outDir = Vector3.zero;
        /// <summary>
        /// Absolute index from AddSkidMark, not a slot; -1 opens a strip.
        /// </summary>
        public int lastIndex;//上一条轨迹位置
        public bool isLeftSide = true;
        public float heightScale;
        public float time;
        public float curDropTime;
        public float distance;
    }
}
