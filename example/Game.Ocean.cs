// The scene table's game scenes: the ocean (the big wave and the open sea).
using System.Collections.Generic;
using UnityEngine;

public static partial class SceneTable
{
    // The big wave "OceanWave" and the open sea's tile, both from the origin (256 x 256, sea level
    // 0). The rider starts 250 ahead of the wave in x and 140 in z (where initFindingWaveState and
    // GameStartingCtrl put the wave again): Game sets the returned wave's player to the rider's
    // root once the rider is placed.
    static OceanWave Ocean(int chapter)
    {
        OceanPrefabs();
        OceanWave wave = Place("OceanWave", null, typeof(MeshFilter), typeof(MeshRenderer), typeof(OceanWave)).GetComponent<OceanWave>();
        SurfaceOcean sea = Place("SurfaceOcean", null, typeof(MeshFilter), typeof(MeshRenderer), typeof(SurfaceOcean)).GetComponent<SurfaceOcean>();
        // The open sea moves; SurfaceOcean.Start stills it on small phones.
        sea.isHasNoWave = false;
        return wave;
    }

    // The wave's foam (a ParticleManager on the root listing its particles) and the camera's rain.
    static void OceanPrefabs()
    {
        Engine.Prefabs["Profeb/WaveTopEffect_2"] = () => Particles("WaveTopEffect_2");
        Engine.Prefabs["Profeb/WaveDownEffect_2"] = () => Particles("WaveDownEffect_2");
        Engine.Prefabs["Profeb/Rain_Light"] = () => Place("Rain_Light", null, typeof(ParticleSystem));
    }

    static GameObject Particles(string name)
    {
        GameObject root = Place(name, null, typeof(ParticleManager));
        root.GetComponent<ParticleManager>().particles = new List<ParticleSystem>
        {
            Place("Spray", root.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>(),
            Place("Foam", root.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>()
        };
        return root;
    }
}
