// Stand-in for Unity's rendering, sound and terrain types (Material, MeshRenderer, Sprite,
// AudioSource, Terrain, TerrainData, GUIStyle, GraphicsBuffer) and UnityEngine.Serialization.
// Not Unity: nothing is drawn or heard; each keeps the state the plugin and the game set.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Material : Object { }

    public class Sprite : Object { }

    public class MeshRenderer : Component
    {
        public Material[] materials = new Material[0];
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying;
        public void Play() { isPlaying = true; }
    }

    public class TerrainData : Object
    {
        public Vector3 size = new Vector3(1000, 600, 1000);
        public int heightmapResolution = 33;
        float[,] heights;
        public void SetHeights(int xBase, int yBase, float[,] part)
        {
            heights = heights ?? new float[heightmapResolution, heightmapResolution];
            for (int y = 0; y < part.GetLength(0); y++) for (int x = 0; x < part.GetLength(1); x++) heights[yBase + y, xBase + x] = part[y, x];
        }
        public override string ToString()
        {
            return "size " + size + ", heights mean " + (heights == null ? 0 : heights.Cast<float>().Average()).ToString("0.0000", System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public class Terrain : Behaviour
    {
        public TerrainData terrainData;
        public Material materialTemplate;
        public static GameObject CreateTerrainGameObject(TerrainData assignTerrain)
        {
            var go = new GameObject("Terrain");
            go.AddComponent<Terrain>().terrainData = assignTerrain;
            return go;
        }
    }

    public class GUIStyle { }

    /// <summary>Only imported by the plugin (using static); nothing of it is used.</summary>
    public sealed class GraphicsBuffer { }
}

namespace UnityEngine.Serialization
{
    /// <summary>Only imported by the plugin; nothing of it is used.</summary>
    public class FormerlySerializedAsAttribute : Attribute { }
}
