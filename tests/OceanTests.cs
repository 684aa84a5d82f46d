using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class OceanTests
{
    // From the program's start (the loading scene) into a chapter's game scene; the wave has not
    // started yet (the scene is placed and awake).
    static OceanWave Play(int chapter = 1)
    {
        UILoadingScreenManager.jumpScreenKind = chapter;
        Engine.LoadScene(UILoadingScreenManager.LoadingName);
        for (int i = 0; i < 300 && Application.loadedLevelName != "changjing" + chapter; i++) Engine.Frame();
        Assert.Equal("changjing" + chapter, Application.loadedLevelName);
        return Harness.Find<OceanWave>();
    }

    static void Run(GameStatus state, float seconds)
    {
        GameState.Instance.setGameStatus(state);
        Engine.RunSeconds(seconds);
    }

    static Mesh MeshOf(Component c) { return c.GetComponent<MeshFilter>().mesh; }

    static float Crest(OceanWave wave) { return MeshOf(wave).vertices.Max(v => v.y); }

    // The mesh's surface at local (x, z): the triangle above the point, interpolated.
    static float Surface(Vector3[] v, int[] t, float x, float z)
    {
        for (int i = 0; i < t.Length; i += 3)
        {
            Vector3 a = v[t[i]], b = v[t[i + 1]], c = v[t[i + 2]];
            float d = (b.z - c.z) * (a.x - c.x) + (c.x - b.x) * (a.z - c.z);
            float u = ((b.z - c.z) * (x - c.x) + (c.x - b.x) * (z - c.z)) / d;
            float w = ((c.z - a.z) * (x - c.x) + (a.x - c.x) * (z - c.z)) / d;
            if (u >= -1e-5f && w >= -1e-5f && u + w <= 1 + 1e-5f) return u * a.y + w * b.y + (1 - u - w) * c.y;
        }
        throw new ArgumentException("off the mesh");
    }

    [Fact]
    public void TheWaveStandsUpAsTheGameStartsAndThenHoldsItsShape()
    {
        Harness.Reset();
        OceanWave wave = Play();
        // Hidden under the sea, flat, through the briefing; at sea level once it is closed.
        Harness.Run("wait 1");
        Assert.Equal(-1000, wave.OceanPostion.y);
        Harness.Run("tap OK", "wait 1");
        Assert.True(GameState.Instance.isGameFinding());
        Assert.Equal(0, wave.OceanPostion.y);
        Assert.Equal(0, Crest(wave));

        // The rider paddles onto the wave's face: the game starts and the wave stands up.
        Harness.Run("press Wheel", "drag Wheel 0 60");
        for (int i = 0; i < 600 && !GameState.Instance.isGameStarting(); i++) Engine.Frame();
        Assert.True(GameState.Instance.isGameStarting());
        float crest = 0;
        for (int i = 0; i < 100 && !wave.isStandUp(); i++)
        {
            Engine.Frames(3);
            Assert.True(Crest(wave) > crest, "rising at " + Time.time);
            crest = Crest(wave);
        }
        Assert.True(wave.isStandUp());
        Assert.Equal(0, wave.OceanPostion.y);

        // The rider has turned down it: the head flows along it for a second and its foam plays;
        // then the wave keeps its full height and its shape.
        ParticleSystem[] foam = wave.GetComponentsInChildren<ParticleSystem>();
        Assert.Equal(4, foam.Count(p => !p.isPlaying));
        Harness.Run("release Wheel", "wait 2");
        Assert.True(GameState.Instance.isGaming());
        Assert.All(foam, p => Assert.True(p.isPlaying));
        Assert.Equal(15, Crest(wave), 3);
        Vector3[] held = MeshOf(wave).vertices;
        Harness.Run("wait 2");
        Assert.Equal(held, MeshOf(wave).vertices);
        Harness.NoErrors();
    }

    [Fact]
    public void TheHeightAndEdgeTheWaveReportsAreThoseOfItsMesh()
    {
        Harness.Reset();
        OceanWave wave = Play(6);
        Assert.NotNull(Camera.main.transform.Find("Rain_Light(Clone)"));
        Run(GameStatus.GameStart, 4);
        Run(GameStatus.Gaming, 0.5f);
        Vector3 pos = wave.transform.position;
        Mesh mesh = MeshOf(wave);
        Vector3[] v = mesh.vertices;
        int[] t = mesh.triangles;
        for (float z = 1; z < 256; z += 13.7f)
        {
            for (float x = wave.EdgeMinX; x < wave.EdgeMaxX + 10; x += 2.3f)
            {
                Assert.Equal(Surface(v, t, x - pos.x, z) + pos.y, wave.getPlayerHeight(x, z + pos.z), 3);
                Assert.Equal(Surface(v, t, x - pos.x, z) + pos.y, wave.getRealPlayerHeight(x, z + pos.z), 3);
            }
            // Where the crest is up, walking back from the front the surface leaves the sea at the edge.
            if (Surface(v, t, 0, z) < 0.1f) continue;
            float edge = wave.getWaveXEdge(z + pos.z) - pos.x;
            Assert.True(edge > 0 && edge <= wave.EdgeMaxX - pos.x);
            Assert.True(Surface(v, t, edge - 0.5f, z) > 1e-4f);
            for (float x = edge; x < edge + 40; x += 1.9f) Assert.Equal(0, Surface(v, t, x, z), 4);
        }
        Harness.NoErrors();
    }

    [Fact]
    public void TheOpenSeaMovesWhileItsWavesAreOnAndStaysWhenTheyAreOff()
    {
        Harness.Reset();
        Play();
        SurfaceOcean sea = Harness.Find<SurfaceOcean>();
        Engine.Frames(10);
        Vector3[] before = MeshOf(sea).vertices;
        Engine.Frames(5);
        Assert.Contains(MeshOf(sea).vertices.Zip(before, (a, b) => (a - b).magnitude), d => d > 0.01f);
        // A rider off the sea's tile is told the height at its border.
        Assert.Equal(sea.getRealHeight(100, 0), sea.getRealHeight(100, -200));
        Assert.Equal(sea.getRealHeight(256, 30), sea.getRealHeight(600, 30));

        // Small phones have the waves off: the sea is drawn once and stays.
        Harness.Reset();
        MobileLayer.isInit = true;
        MobileLayer.layer = MobileLayer.SMALL_MOBILE;
        Play();
        sea = Harness.Find<SurfaceOcean>();
        Engine.Frames(10);
        before = MeshOf(sea).vertices;
        Assert.Contains(before, p => Math.Abs(p.y) > 0.01f);
        Engine.Frames(10);
        Assert.Equal(before, MeshOf(sea).vertices);
        Harness.NoErrors();

        // A tile set up with fewer rows than columns (and no sideways sway, so its mesh is a plain
        // grid) tells the height of its mesh.
        Harness.Reset();
        Play();
        sea = Harness.Find<SurfaceOcean>();
        sea.height = 32;
        sea.Wave_X_scale = 0;
        Engine.Frames(10);
        Vector3[] v = MeshOf(sea).vertices;
        int[] t = MeshOf(sea).triangles;
        for (float z = 3; z < 256; z += 17.3f)
            for (float x = 3; x < 256; x += 13.1f) Assert.Equal(Surface(v, t, x, z), sea.getRealHeight(x, z), 0.01f);
        Harness.NoErrors();
    }

    // The whole-ocean tile (no scene places it, so a scene of the test's own does), set up without a
    // sun as its Update allows: it builds its grid with the big wave and its sea moves.
    [Fact]
    public void AWholeOceanTileWithoutASunBuildsItsWaveAndMoves()
    {
        Harness.Reset();
        Engine.Scenes["whole-ocean-test"] = () => Engine.KeepEmpty(SceneTable.Place("WholeOcean", null, typeof(MeshFilter), typeof(MeshRenderer), typeof(MyWholeOcean)).GetComponent<MyWholeOcean>(), "sun");
        Engine.LoadScene("whole-ocean-test");
        MyWholeOcean ocean = Harness.Find<MyWholeOcean>();
        Engine.Frames(10);
        Vector3[] before = MeshOf(ocean).vertices;
        Assert.Equal(65 * 65, before.Length);
        Assert.InRange(before.Max(p => p.y), 10, 20);
        Engine.Frames(5);
        Assert.Contains(MeshOf(ocean).vertices.Zip(before, (a, b) => (a - b).magnitude), d => d > 0.01f);
        Harness.NoErrors();
    }

    [Fact]
    public void BothWaveShapesBuild()
    {
        float[] middle = new float[2];
        foreach (WaveDownShapeKind kind in new[] { WaveDownShapeKind.fanbiliFunction, WaveDownShapeKind.yiyuanerciFunction })
        {
            Harness.Reset();
            OceanWave wave = Play();
            wave.waveDownShapeKind = kind;
            Run(GameStatus.GameStart, 4);
            Assert.Equal(65 * 65, MeshOf(wave).vertexCount);
            float x0 = wave.OceanPostion.x, z = wave.WavePosZ + 200;
            Assert.Equal(15, wave.getPlayerHeight(x0, z), 3);
            // From the crest the face falls all the way to the sea at its front edge, and the back to
            // the sea at its back edge.
            float prev = 15;
            for (float x = x0 + 1; x <= wave.EdgeMaxX; x += 1)
            {
                float h = wave.getPlayerHeight(x, z);
                Assert.True(h < prev);
                prev = h;
            }
            Assert.Equal(0, prev, 3);
            Assert.Equal(0, wave.getPlayerHeight(wave.EdgeMinX, z), 3);
            middle[(int)kind] = wave.getPlayerHeight((x0 + wave.EdgeMaxX) / 2, z) / 15;
            Harness.NoErrors();
        }
        // The inverse-proportion face drops steeply under the crest; the quadratic one less so.
        Assert.InRange(middle[0], 0.1f, 0.2f);
        Assert.InRange(middle[1], 0.2f, 0.3f);
    }
}
