// Stand-in for the game's database and content types (Landfall.TABS): the unit database, units,
// items, projectiles, factions, localisation and teams. Not the game: plain working versions of
// what the plugin calls, written from its calls.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Landfall.TABS
{
    public struct DatabaseID
    {
        public int m_modID, m_guid;
        public DatabaseID(int modID, int guid) { m_modID = modID; m_guid = guid; }
        public override string ToString() { return m_modID + ":" + m_guid; }
    }

    public class DatabaseEntity
    {
        public string Name;
        public DatabaseID GUID;
        public override string ToString() { return Name; }
    }

    public enum Team { Red, Blue }

    public static class TeamUtlity
    {
        public static Team GetOtherTeam(Team team) { return team == Team.Red ? Team.Blue : Team.Red; }
    }

    public class PropItemData
    {
        public Vector3 m_scale = Vector3.one, m_positionOffset;
        public override string ToString() { return "scale " + m_scale + " offset " + m_positionOffset; }
    }

    public abstract class CharacterItem : MonoBehaviour
    {
        public enum UnitBaseRestrictions { None }
        public DatabaseEntity Entity = new DatabaseEntity();
        public PropItemData PropData;
        bool m_showInEditor;

        /// <summary>Takes the worn item's data and places it at its offset (the scale is left as it is).</summary>
        public void SetPropData(PropItemData propData)
        {
            PropData = propData;
            transform.localPosition = propData.m_positionOffset;
        }
    }

    public class PropItem : CharacterItem
    {
        public string clothingType;
    }

    public class WeaponItem : CharacterItem { }

    public class SpecialAbility : CharacterItem { }

    public class ProjectileEntity : MonoBehaviour
    {
        public DatabaseEntity Entity = new DatabaseEntity();
    }

    public class Unit : MonoBehaviour
    {
        public DatabaseEntity Entity = new DatabaseEntity();
        public Team team;
    }

    public class MouseLook : MonoBehaviour { }

    public class LocalizeText : MonoBehaviour
    {
        public TMPro.TextMeshProUGUI Text;
    }

    public static class Localizer
    {
        public enum Language { English }
        public static readonly Dictionary<string, string> English = new Dictionary<string, string>();
        public static Dictionary<string, string> GetLanguage(Language language) { return English; }
    }

    public class UnitBlueprint
    {
        public DatabaseEntity Entity = new DatabaseEntity();
        public VoiceBundle voiceBundle;
        public GameObject UnitBase;
        public GameObject[] m_props = new GameObject[0];

        public UnitBlueprint() { }
        public UnitBlueprint(UnitBlueprint other)
        {
            Entity = new DatabaseEntity { Name = other.Entity.Name, GUID = other.Entity.GUID };
            voiceBundle = other.voiceBundle;
            UnitBase = other.UnitBase;
            m_props = other.m_props.ToArray();
        }

        /// <summary>Places a unit of the team in the battle, under the scene's Units.</summary>
        public GameObject Spawn(Vector3 position, Quaternion rotation, Team team, float size = 1)
        {
            var go = new GameObject("Spawned " + Entity.Name);
            go.transform.SetParent(GameObject.Find("Units")?.transform);
            var unit = go.AddComponent<Unit>();
            unit.Entity = Entity;
            unit.team = team;
            go.transform.position = position;
            return go;
        }

        /// <summary>
        /// Reads a saved unit, "Name;Unit base;prop;prop...", finding its base and props in the
        /// database lists; an item the lists lack is reported and left out.
        /// </summary>
        public static UnitBlueprint DeserializedUnit(string saved)
        {
            string[] parts = saved.Split(';');
            var db = LandfallUnitDatabase.GetDatabase();
            var props = new List<GameObject>();
            foreach (string name in parts.Skip(2))
            {
                GameObject prop = db.CharacterPropList.FirstOrDefault(p => p.name == name);
                if (prop == null) Debug.Log("Saved unit " + parts[0] + ": missing item " + name);
                else props.Add(prop);
            }
            return new UnitBlueprint
            {
                Entity = new DatabaseEntity { Name = parts[0], GUID = new DatabaseID(1, parts[0].GetHashCode() & 0xffff) },
                UnitBase = db.UnitBaseList.FirstOrDefault(b => b.name == parts[1]),
                m_props = props.ToArray()
            };
        }

        public override string ToString() { return Entity.Name; }
    }

    public class VoiceBundle : ScriptableObject
    {
        public DatabaseEntity Entity = new DatabaseEntity();
    }

    public class FactionColorDatabase
    {
        public Color[] colors = { new Color(1, 0, 0), new Color(0, 0, 1) };
        public Color GetFactionColor(int index) { return colors[index % colors.Length]; }
    }

    public class Faction
    {
        public DatabaseEntity Entity = new DatabaseEntity();
        public bool IsCustom;
        public UnitBlueprint[] Units = new UnitBlueprint[0];
        public Sprite FactionIcon;
        public Color CustomFactionColor;

        public void Init(DatabaseID id) { Entity.GUID = id; }

        /// <summary>Builds a saved faction; every unit ID must be in the database.</summary>
        public static Faction Deserialize(SerializedFaction serializedFaction)
        {
            var db = LandfallUnitDatabase.GetDatabase();
            var fac = new Faction();
            fac.Init(serializedFaction.ID);
            fac.Entity.Name = serializedFaction.name;
            fac.Units = serializedFaction.units.Select(db.GetUnitByGUID).ToArray();
            fac.FactionIcon = db.GetFactionIcon(serializedFaction.icon);
            fac.CustomFactionColor = db.CustomFactionColorDatabase.GetFactionColor(serializedFaction.color);
            return fac;
        }

        public override string ToString() { return Entity.Name + " (" + string.Join(", ", Units.Select(u => u?.Entity.Name ?? "null")) + ")"; }
    }

    public class SerializedFaction
    {
        public DatabaseID ID, icon;
        public string name;
        public DatabaseID[] units;
        public int color;
    }

    public class LandfallUnitDatabase : ScriptableObject
    {
        public List<GameObject> UnitBases = new List<GameObject>();
        List<GameObject> Weapons = new List<GameObject>();
        List<GameObject> CharacterProps = new List<GameObject>();
        List<GameObject> CombatMoves = new List<GameObject>();
        List<GameObject> Projectiles = new List<GameObject>();
        public List<VoiceBundle> Voices = new List<VoiceBundle>();
        Dictionary<DatabaseID, UnitBlueprint> m_unitDictionary = new Dictionary<DatabaseID, UnitBlueprint>();
        public List<UnitBlueprint> CustomUnits = new List<UnitBlueprint>();
        public ColorPalette colorPalette = new ColorPalette();
        public FactionColorDatabase CustomFactionColorDatabase = new FactionColorDatabase();
        public Dictionary<DatabaseID, Sprite> FactionIcons = new Dictionary<DatabaseID, Sprite>();

        public static LandfallUnitDatabase GetDatabase() { return (LandfallUnitDatabase)Resources.Load("Landfall Unit Database"); }

        public IEnumerable<GameObject> UnitBaseList { get { return UnitBases; } }
        public IEnumerable<GameObject> WeaponList { get { return Weapons; } }
        public IEnumerable<GameObject> CharacterPropList { get { return CharacterProps; } }
        public IEnumerable<GameObject> CombatMoveList { get { return CombatMoves; } }
        public IEnumerable<VoiceBundle> VoiceBundlesList { get { return Voices; } }
        public ProjectileEntity[] GetProjectiles() { return Projectiles.Select(p => p.GetComponent<ProjectileEntity>()).ToArray(); }
        public UnitBlueprint[] GetCustomUnits(bool includeHidden) { return CustomUnits.ToArray(); }

        public void AddUnit(UnitBlueprint unit) { m_unitDictionary[unit.Entity.GUID] = unit; }
        /// <summary>The unit of that ID; an ID the database lacks throws, as a dictionary does.</summary>
        public UnitBlueprint GetUnitByGUID(DatabaseID id) { return m_unitDictionary[id]; }
        public Sprite GetFactionIcon(DatabaseID id) { return FactionIcons.TryGetValue(id, out Sprite s) ? s : null; }

        public void Fill(IEnumerable<GameObject> weapons, IEnumerable<GameObject> props, IEnumerable<GameObject> moves, IEnumerable<GameObject> projectiles)
        {
            Weapons.AddRange(weapons); CharacterProps.AddRange(props); CombatMoves.AddRange(moves); Projectiles.AddRange(projectiles);
        }

        public override string ToString()
        {
            return string.Join("\n", new[] { ("weapons", Weapons), ("props", CharacterProps), ("abilities", CombatMoves), ("projectiles", Projectiles) }
                .Select(l => l.Item1 + ": " + string.Join(", ", l.Item2.Select(g => g.name + "=" + (g.GetComponent<CharacterItem>()?.Entity.Name ?? g.GetComponent<ProjectileEntity>().Entity.Name)))));
        }
    }

    public class ColorPalette
    {
        public ColorPaletteData[] Colors = new ColorPaletteData[0];
    }
}

public class ColorPaletteData
{
    public string m_name;
    public Color m_color;
    public override string ToString() { return m_name; }
}

public static class TABSAnalytics
{
    public static void MissingDatabaseID(Landfall.TABS.DatabaseID id) { Debug.Log("Missing database ID " + id); }
}

/// <summary>The game's services, each registered once by its type.</summary>
public static class ServiceLocator
{
    public static readonly Dictionary<Type, object> Services = new Dictionary<Type, object>();
    public static T GetService<T>() { return Services.TryGetValue(typeof(T), out object s) ? (T)s : default(T); }
    public static void RegisterService(object service) { Services[service.GetType()] = service; }
}

namespace Landfall.TABS.AI
{
    /// <summary>Only imported by the plugin; nothing of it is used.</summary>
    public class ImportOnly { }
}
