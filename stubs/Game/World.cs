// Stand-in for the game's world and service types: music, terrain, the camera spawner and the
// custom content loader (Landfall.TABS.Workshop). Not the game: plain working versions of what
// the plugin calls, written from its calls.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MusicHandler
{
    public Dictionary<string, string> m_songs = new Dictionary<string, string>();
    public string playing = "";

    public void PlaySong(string songRef)
    {
        playing = songRef;
        Debug.Log("Playing song " + songRef);
    }
}

public class RandomizeTerrain : MonoBehaviour
{
    public AnimationCurve curve;
    TerrainData terrain;

    /// <summary>New random heights, weighted by the curve across the terrain, then recentred.</summary>
    public void Go(bool keepSeed)
    {
        int n = terrain.heightmapResolution;
        var heights = new float[n, n];
        for (int y = 0; y < n; y++) for (int x = 0; x < n; x++) heights[y, x] = UnityEngine.Random.Range(0f, 1f) * curve.Evaluate((float)x / (n - 1));
        terrain.SetHeights(0, 0, heights);
        RecenterTerrain();
    }

    void RecenterTerrain()
    {
        transform.position = new Vector3(-terrain.size.x / 2, 0, -terrain.size.z / 2);
    }
}

public class CameraSpawnObject : MonoBehaviour
{
    public GameObject[] objectsToSpawn = new GameObject[0];
    public string[] soundToPlay = new string[0];
    public string lastSpawned = "";
    int next;

    /// <summary>Spawns the next object of the list each frame, going round.</summary>
    void Update()
    {
        if (objectsToSpawn.Length == 0) return;
        lastSpawned = objectsToSpawn[next++ % objectsToSpawn.Length].name;
    }
}

namespace Landfall.TABS.Workshop
{
    public enum WorkshopContentType { Undefined }

    /// <summary>Loads the saved custom units and factions.</summary>
    public class CustomContentLoaderModIO
    {
        public List<string> SavedUnits = new List<string>();
        public List<SerializedFaction> SavedFactions = new List<SerializedFaction>();
        public List<Faction> Factions = new List<Faction>();

        public void QuickRefresh(WorkshopContentType type, Action onDone)
        {
            var db = LandfallUnitDatabase.GetDatabase();
            db.CustomUnits.Clear();
            Factions.Clear();
            foreach (string saved in SavedUnits) db.CustomUnits.Add(UnitBlueprint.DeserializedUnit(saved));
            foreach (SerializedFaction faction in SavedFactions) Factions.Add(Faction.Deserialize(faction));
            onDone?.Invoke();
        }
    }
}
