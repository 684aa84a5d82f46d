using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Builds the big wave on OceanWave's vertex grid, animates it and answers the rider's questions
/// about it. The crest runs along z at local x = 0: behind it a parabola falls to the sea, in front
/// of it the face falls to the sea by the profile a subclass gives. Every row carries that profile
/// times the crest height (the stand-up progress times xHeight). The head is the wave's low-z end;
/// the lip it throws overhangs the face from there up to minZPos: under it lies the tube. Every
/// query reads the vertices, so it agrees with the mesh OceanWave draws.
/// </summary>
public abstract class WaveShapeSource
{
    // Back width and face length (and xHeight, the crest height), rounded to whole cells: the
    // back and height are MyWholeOcean.addBigWave's defaults (15, 15); the face is long enough for
    // a rider who paddles onto it to still be on it when the game lets him turn down it (the wave
    // comes 35 nearer in the 1.5 s before PlayerController's slow motion can start).
    private const float BackWidth = 15.0f;
    private const float FaceWidth = 90.0f;
    // When the head flow ends the lip overhangs the face up to OceanWave.curWaveFlowHeadPosZ (85).
    private const float HeadFlowPosZ = 85.0f;

    public float xHeight = 15.0f;
    /// <summary>
    /// Entries of the BaseBigWave tables: the face's columns from the crest (0) to the foot.
    /// </summary>
    public int waveHeightIndex;
    /// <summary>
    /// Full-height face per column: (x from the crest, height).
    /// </summary>
    public Vector2[] BaseBigWaveHeight;
    /// <summary>
    /// Per column, the surface's direction toward the crest, so Cross(dir, forward) is the up normal.
    /// </summary>
    public Vector3[] BaseBigWaveTagentDir;
    /// <summary>
    /// Per column, the angle in degrees by which the face rises toward the crest.
    /// </summary>
    public float[] BaseBigWaveAngle;
    // Local x: the lower face, from a quarter to three quarters of the face; pressing down takes
    // the rider to its middle (UnderWaterAimX); minXPos is its far end.
    public float UnderWaterAimX;
    public float UnderWaterMinX;
    public float UnderWaterMaxX;
    public float minXPos;
    // Local z: the head (the wave's end, 0) and how far its lip overhangs the face; the tube lies
    // between them.
    public float outLineZ;
    public float minZPos;
    // Local x: the back and front feet, where the wave leaves the sea level.
    public float EdgeMinX;
    public float EdgeMaxX;
    public float outLineX;

    private Transform m_transform;
    private List<ParticleSystem> waveDownParticle;
    private Vector3[] vertices;
    private float[] columnHeight;
    private int g_width;
    private int g_height;
    private Vector3 cellSize;
    private float standUpProcess;
    private float headFlowProcess;
    private bool isWaveDownPlayed;
    private float curPlayerX;
    private int curHeightXIndex;
    private float curHeightXScale;
    private int curHeightZIndex;

    /// <summary>
    /// The face's height as a part of the crest height at t, 0 at the crest and 1 at the foot: 1 at
    /// t = 0 and 0 at t = 1.
    /// </summary>
    protected abstract float getFaceHeight(float t);

    public void setClone(GameObject _clone) { }

    public void setTransform(Transform _transform) { m_transform = _transform; }

    public void setWaveDownParticle(List<ParticleSystem> particles) { waveDownParticle = particles; }

    public Vector3[] getVertices() { return vertices; }

    /// <summary>
    /// Fills OceanWave's empty grid and uv (cells of size / (g - 1)) and keeps the grid as the
    /// wave's vertices, first at sea level.
    /// </summary>
    public void initWaveShape(Vector3[] baseVertices, Vector2[] uv, Vector3 size, int gWidth, int gHeight)
    {
        g_width = gWidth;
        g_height = gHeight;
        cellSize = new Vector3(size.x / (gWidth - 1), 0, size.z / (gHeight - 1));
        // The feet lie on columns, so the mesh leaves the sea exactly at EdgeMinX and EdgeMaxX. The
        // grid starts at the back foot, which puts the crest (column backCells) at x = 0.
        int backCells = Mathf.Max(1, Mathf.RoundToInt(BackWidth / cellSize.x));
        int faceCells = Mathf.Max(1, Mathf.RoundToInt(FaceWidth / cellSize.x));
        EdgeMinX = -backCells * cellSize.x;
        EdgeMaxX = faceCells * cellSize.x;
        outLineX = EdgeMaxX;
        UnderWaterMinX = EdgeMaxX * 0.25f;
        UnderWaterAimX = EdgeMaxX * 0.5f;
        UnderWaterMaxX = EdgeMaxX * 0.75f;
        minXPos = UnderWaterMaxX;

        columnHeight = new float[gWidth];
        for (int x = 0; x < gWidth; x++)
        {
            if (x < backCells)
            {
                float b = (float)(x - backCells) / backCells;
                columnHeight[x] = 1 - b * b;
            }
            else if (x < backCells + faceCells)
            {
                columnHeight[x] = getFaceHeight((float)(x - backCells) / faceCells);
            }
        }

        // The foot's entry looks at the flat sea in front of it.
        waveHeightIndex = faceCells + 1;
        BaseBigWaveHeight = new Vector2[waveHeightIndex];
        BaseBigWaveTagentDir = new Vector3[waveHeightIndex];
        BaseBigWaveAngle = new float[waveHeightIndex];
        for (int i = 0; i < waveHeightIndex; i++)
        {
            float h = xHeight * columnHeight[backCells + i];
            float rise = h - xHeight * columnHeight[backCells + i + 1];
            BaseBigWaveHeight[i] = new Vector2(i * cellSize.x, h);
            BaseBigWaveTagentDir[i] = new Vector3(-cellSize.x, rise, 0).normalized;
            BaseBigWaveAngle[i] = Mathf.Atan2(rise, cellSize.x) * Mathf.Rad2Deg;
        }

        vertices = baseVertices;
        for (int z = 0; z < gHeight; z++)
        {
            for (int x = 0; x < gWidth; x++)
            {
                vertices[z * gWidth + x] = new Vector3(EdgeMinX + x * cellSize.x, 0, z * cellSize.z);
                uv[z * gWidth + x] = new Vector2((float)x / (gWidth - 1), (float)z / (gHeight - 1));
            }
        }
        updateWaveStandUp(0);
    }

    /// <summary>
    /// Raises the wave to process times its height (0 is the sea level); the head stands at z = 0.
    /// </summary>
    public void updateWaveStandUp(float process)
    {
        standUpProcess = process;
        headFlowProcess = 0;
        isWaveDownPlayed = false;
        updateVertices();
    }

    /// <summary>
    /// Throws the head's lip over the face from z = 0 (process 0) to HeadFlowPosZ (1), where its
    /// water falls: the wave-down foam plays once.
    /// </summary>
    public void updateWaveHeadFlow(float process)
    {
        headFlowProcess = process;
        if (process >= 1 && !isWaveDownPlayed && waveDownParticle != null)
        {
            isWaveDownPlayed = true;
            for (int i = 0, length = waveDownParticle.Count; i < length; i++)
            {
                waveDownParticle[i].Play();
            }
        }
        updateVertices();
    }

    /// <summary>
    /// The opening goes on raising the wave (progress past 1) while it waits for the rider; this
    /// holds the crest at its full height.
    /// </summary>
    public void updateWaveMaxHeight()
    {
        if (standUpProcess > 1)
        {
            standUpProcess = 1;
            updateVertices();
        }
    }

    private void updateVertices()
    {
        minZPos = headFlowProcess * HeadFlowPosZ;
        for (int i = 0; i < vertices.Length; i++)
        {
            vertices[i].y = standUpProcess * xHeight * columnHeight[i % g_width];
        }
    }

    /// <summary>
    /// The mesh surface at a local point (off the grid: at its nearest border).
    /// </summary>
    private float getLocalHeight(float x, float z)
    {
        float fx = Mathf.Clamp((x - EdgeMinX) / cellSize.x, 0, g_width - 1);
        float fz = Mathf.Clamp(z / cellSize.z, 0, g_height - 1);
        int col = Mathf.Min((int)fx, g_width - 2);
        int row = Mathf.Min((int)fz, g_height - 2);
        float u = fx - col;
        float t = fz - row;
        int i = row * g_width + col;
        float h00 = vertices[i].y;
        float h01 = vertices[i + 1].y;
        float h10 = vertices[i + g_width].y;
        float h11 = vertices[i + g_width + 1].y;
        // OceanWave cuts every cell along the diagonal from (row + 1, col) to (row, col + 1).
        if (u + t <= 1)
        {
            return h00 + (h01 - h00) * u + (h10 - h00) * t;
        }
        return h11 + (h10 - h11) * (1 - u) + (h01 - h11) * (1 - t);
    }

    /// <summary>
    /// World height of the surface at world (x, z).
    /// </summary>
    public float getPlayerHeight(float x, float z)
    {
        Vector3 pos = m_transform.position;
        return getLocalHeight(x - pos.x, z - pos.z) + pos.y;
    }

    /// <summary>
    /// The rider's world height at world (_x, _z); also keeps the rider's face column and row for
    /// getCurHeightXIndex/XScale/ZIndex and getPlayerZAngle. Behind the crest the index is -1 (flat).
    /// </summary>
    public float getRealPlayerHeight(float _x, float _z, bool isBehind)
    {
        Vector3 pos = m_transform.position;
        curPlayerX = _x - pos.x;
        float f = curPlayerX / cellSize.x;
        curHeightXIndex = isBehind ? -1 : (int)f;
        curHeightXScale = f - (int)f;
        curHeightZIndex = (int)((_z - pos.z) / cellSize.z);
        return getLocalHeight(curPlayerX, _z - pos.z) + pos.y;
    }

    public int getCurHeightXIndex() { return curHeightXIndex; }

    public float getCurHeightXScale() { return curHeightXScale; }

    public int getCurHeightZIndex() { return curHeightZIndex; }

    /// <summary>
    /// The crest height of row j (fractional) as a part of xHeight.
    /// </summary>
    public float getWaveHeightScale(float j, bool isShowLog)
    {
        float scale = getLocalHeight(0, j * cellSize.z) / xHeight;
        if (isShowLog)
        {
            Debug.Log("wave height scale at row " + j + ": " + scale);
        }
        return scale;
    }

    /// <summary>
    /// The angle (degrees, negated) by which the surface rises along z at world z, at the rider's x.
    /// </summary>
    public float getPlayerZAngle(float posZ)
    {
        float z = posZ - m_transform.position.z;
        float rise = getLocalHeight(curPlayerX, z + cellSize.z * 0.5f) - getLocalHeight(curPlayerX, z - cellSize.z * 0.5f);
        return -Mathf.Atan2(rise, cellSize.z) * Mathf.Rad2Deg;
    }

    /// <summary>
    /// World x where the surface along world z leaves the sea level in front of the wave.
    /// </summary>
    public float getWaveXEdge(float z)
    {
        Vector3 pos = m_transform.position;
        float localZ = z - pos.z;
        float fz = Mathf.Clamp(localZ / cellSize.z, 0, g_height - 1);
        float t = fz - Mathf.Min((int)fz, g_height - 2);
        // Along z the surface bends only at the columns and at the cells' diagonals: walking in from
        // the front, the edge is the last bend still at sea level.
        float edge = vertices[g_width - 1].x;
        for (int col = g_width - 2; col >= 0; col--)
        {
            float diagonalX = vertices[col].x + (1 - t) * cellSize.x;
            if (getLocalHeight(diagonalX, localZ) > 0)
            {
                break;
            }
            edge = diagonalX;
            if (getLocalHeight(vertices[col].x, localZ) > 0)
            {
                break;
            }
            edge = vertices[col].x;
        }
        return edge + pos.x;
    }

    /// <summary>
    /// Local x of the highest point: the crest.
    /// </summary>
    public float MaxXPos
    {
        get { return 0; }
    }
}
