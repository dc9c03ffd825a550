/*
 * Harmony patches for the game's unit editor and related systems, plus the BepInEx plugin entry
 * that creates one persistent object carrying Main and Maps. Two patches overwrite the unit
 * database's private weapon, prop, ability and projectile lists with every loaded object of each
 * kind, and set each item's m_showInEditor flag to true. One of them runs after each unit editor
 * Awake. The other runs once, before the first deserialized unit. Other patches replace unit and
 * faction lookups, skip terrain recentering, redirect music, put all loaded projectiles into
 * CameraSpawnObject, and call Main.instance.LoadProps after prop edits. The patches share static
 * state on Main: instance, LUCM, songoverwrite and songref.
 */
using BepInEx;
using HarmonyLib;
using Landfall.TABS;
using Landfall.TABS.UnitEditor;
using UCU;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Reflection;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;
using static Landfall.TABS.UnitEditor.UnitEditorManager;
using UnityEngine.Serialization;

namespace UCU
{
    /// <summary>
    /// Declares no members apart from its nested Harmony patch classes. The plugin's Awake below
    /// adds it as a component next to Main.
    /// </summary>
    class Maps : MonoBehaviour
    {

        /// <summary>
        /// Groups the prop-scaling patch. Its nested SetupResources is a different class from
        /// Maps.SetupResources below, despite the shared name.
        /// </summary>
        private class WeaponSizing
        {
            [HarmonyPatch(typeof(CharacterItem), "SetPropData")]
            private class SetupResources
            {
                /// <summary>
                /// Runs after the original CharacterItem.SetPropData, so the scale set here
                /// overrides any scale that method left on the object.
                /// </summary>
                [HarmonyPostfix]
                public static void Postfix(ref PropItemData propData, CharacterItem __instance)
                {
                    // Copies the prop data's m_scale straight onto the item's local scale.
                    // propData is read but never written here, although it is passed by ref.
                    __instance.gameObject.transform.localScale = propData.m_scale;
                }
            }
        }


        /// <summary>
        /// Runs after the unit editor wakes and rebuilds the database lists that the editor reads.
        /// Which sources are used depends on the LUCM setting, which counts as off in the editor,
        /// where the config stays unbound.
        /// </summary>
        [HarmonyPatch(typeof(UnitEditorManager), "Awake")]
        private class SetupResources
        {
            /// <summary>
            /// Takes no parameters, so it runs after each UnitEditorManager.Awake without using the
            /// manager instance.
            /// </summary>
            [HarmonyPostfix]
            public static void Postfix()
            {
                // LUCM branch: gathers every loaded WeaponItem, PropItem, SpecialAbility and
                // ProjectileEntity, not only those the database already lists. The later branch
                // tests the exact negation, so exactly one of the two runs on each call.
                if (!Application.isEditor && Main.LUCM.Value)
                {
                    // HideProjectilesAnyways collects names already taken, so each projectile name
                    // enters projectileObjects once. NamesToHideProjectilesAnyways holds
                    // substrings that exclude a projectile.
                    List<String> HideProjectilesAnyways = new List<string>();
                    List<String> NamesToHideProjectilesAnyways = new List<string>();
                    NamesToHideProjectilesAnyways.Add("Pulse");
                    NamesToHideProjectilesAnyways.Add("Laser");
                    NamesToHideProjectilesAnyways.Add("FocusBeam");
                    NamesToHideProjectilesAnyways.Add("ArmCannon");
                    NamesToHideProjectilesAnyways.Add("Neon");
                    NamesToHideProjectilesAnyways.Add("PASMAR");
                    NamesToHideProjectilesAnyways.Add("Stasis");
                    NamesToHideProjectilesAnyways.Add("Tesla");
                    // This is the asset whose private lists are overwritten at the end of this
                    // branch. The four result lists start empty, so each Awake replaces the lists
                    // rather than appending to them.
                    LandfallUnitDatabase load = Resources.Load("Landfall Unit Database") as LandfallUnitDatabase;
                    // FindObjectsOfTypeAll also returns inactive objects and loaded assets, so
                    // items that are not in any scene are included too.
                    WeaponItem[] weapons = Resources.FindObjectsOfTypeAll<WeaponItem>();
                    PropItem[] props = Resources.FindObjectsOfTypeAll<PropItem>();
                    SpecialAbility[] abilities = Resources.FindObjectsOfTypeAll<SpecialAbility>();
                    ProjectileEntity[] projectiles = Resources.FindObjectsOfTypeAll<ProjectileEntity>();
                    List<GameObject> weaponObjects = new List<GameObject>();
                    List<GameObject> propObjects = new List<GameObject>();
                    List<GameObject> abilityObjects = new List<GameObject>();
                    List<GameObject> projectileObjects = new List<GameObject>();

                    WeaponItem[] weaponArray = weapons;
                    for (int i = 0; i < weaponArray.Length; i++)
                    {
                        WeaponItem item = weaponArray[i];
                        // Gets the first WeaponItem on the same GameObject, typed as CharacterItem
                        // so the base class's private field can be set on it.
                        CharacterItem last = item.GetComponent<WeaponItem>();
                        // The private field is declared on CharacterItem, so it is looked up on
                        // that type rather than on WeaponItem.
                        typeof(CharacterItem).GetField("m_showInEditor", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(last, true);
                        weaponObjects.Add(item.gameObject);

                    }
                    PropItem[] propArray = props;
                    for (int i = 0; i < propArray.Length; i++)
                    {
                        PropItem item = propArray[i];
                        CharacterItem last = item.GetComponent<PropItem>();
                        typeof(CharacterItem).GetField("m_showInEditor", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(last, true);
                        propObjects.Add(item.gameObject);
                    }
                    SpecialAbility[] abilityArray = abilities;
                    for (int i = 0; i < abilityArray.Length; i++)
                    {
                        SpecialAbility item = abilityArray[i];
                        CharacterItem last = item.GetComponent<SpecialAbility>();
                        // The English localization table is used to detect ability names whose
                        // entry is blank.
                        Dictionary<string, string> myLanguage = Localizer.GetLanguage(Localizer.Language.English);
                        // The ability first gets a non-empty name, so the dictionary lookup below
                        // never receives a null key. Example: Name "" on an object called
                        // "Fireball" becomes "Fireball". A name with no English entry at all is
                        // kept.
                        if (last.Entity.Name == null || last.Entity.Name == String.Empty)
                        {
                            last.Entity.Name = item.gameObject.name;
                        }
                        // A name whose English entry exists but is empty or null is replaced with
                        // the object name as well.
                        if (myLanguage.Keys.Contains(last.Entity.Name))
                        {
                            if (myLanguage[last.Entity.Name] == String.Empty || myLanguage[last.Entity.Name] == null)
                            {
                                last.Entity.Name = item.gameObject.name;
                            }
                        }
                        typeof(CharacterItem).GetField("m_showInEditor", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(last, true);
                        abilityObjects.Add(item.gameObject);
                    }
                    ProjectileEntity[] projectileArray = projectiles;
                    for (int i = 0; i < projectileArray.Length; i++)
                    {
                        ProjectileEntity item = projectileArray[i];

                        // A projectile is kept only when neither its object name nor its entity
                        // name was recorded before, and both names are then recorded. Example: two
                        // projectiles both named "Arrow" give one entry, the first one found.
                        if (!(HideProjectilesAnyways.Contains(item.gameObject.name) || HideProjectilesAnyways.Contains(item.Entity.Name)))
                        {
                            HideProjectilesAnyways.Add(item.gameObject.name);
                            HideProjectilesAnyways.Add(item.gameObject.GetComponent<ProjectileEntity>().Entity.Name);
                            projectileObjects.Add(item.gameObject);

                        }
                       // The substring exclusion runs after the add, for every projectile. Remove
                       // does nothing when the object was skipped as a duplicate. The removed
                       // object's names stay recorded, so a later copy with the same name is not
                       // added either. ?. together with == true treats a null entity name as no
                       // match.
                       foreach(string name in NamesToHideProjectilesAnyways)
                        {
                                if (item.gameObject.name.Contains(name) || item.Entity.Name?.Contains(name) == true)
                            {
                                projectileObjects.Remove(item.gameObject);
                            }
                        }
                    }





                    // The names of all unit bases refill Main.instance.CustomBases. Clearing first
                    // stops repeated Awake calls from duplicating options. Every base needs a Unit
                    // component; otherwise GetComponent returns null and reading Entity throws.
                    IEnumerable<GameObject> unitBaseList = (Landfall.TABS.LandfallUnitDatabase.GetDatabase() as Landfall.TABS.LandfallUnitDatabase).UnitBaseList;
                    List<string> baseNames = new List<string>();
                    foreach (GameObject unitBase in unitBaseList)
                    {
                        baseNames.Add((unitBase.GetComponent<Unit>()).Entity.Name);
                    }
                    Main.instance.CustomBases.ClearOptions();
                    Main.instance.CustomBases.AddOptions(baseNames);
                    Type typelandunitdata = typeof(LandfallUnitDatabase);
                    // Writes the new lists into the private fields of the asset from
                    // Resources.Load. The base names above come from GetDatabase instead.
                    typelandunitdata.GetField("Weapons", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(load, weaponObjects);
                    typelandunitdata.GetField("CharacterProps", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(load, propObjects);
                    typelandunitdata.GetField("CombatMoves", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(load, abilityObjects);
                    typelandunitdata.GetField("Projectiles", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(load, projectileObjects);

                }
                // Non-LUCM branch, and always the branch taken inside the editor. It keeps only
                // the database's own weapon, prop and ability lists, flags them for the editor and
                // writes copies back. The projectile list is left as it is.
                if (Application.isEditor || !Main.LUCM.Value)
                {

                    LandfallUnitDatabase load = Resources.Load("Landfall Unit Database") as LandfallUnitDatabase;
                    // These lists are copied into new lists, and the fields are overwritten only
                    // after all three loops have finished enumerating them.
                    IEnumerable<GameObject> weapons = load.WeaponList;
                    IEnumerable<GameObject> props = load.CharacterPropList;
                    IEnumerable<GameObject> abilities = load.CombatMoveList;
                    List<GameObject> weaponObjects = new List<GameObject>();
                    List<GameObject> propObjects = new List<GameObject>();
                    List<GameObject> abilityObjects = new List<GameObject>();
                    foreach (GameObject item in weapons)
                    {
                        // item is already a GameObject here, so item.gameObject is the same
                        // object. GetComponent must find a WeaponItem on it, or the reflected
                        // SetValue receives a null target and throws.
                        CharacterItem last = item.GetComponent<WeaponItem>();
                        typeof(CharacterItem).GetField("m_showInEditor", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(last, true);
                        weaponObjects.Add(item.gameObject);
                    }
                    foreach (GameObject item in props)
                    {
                        CharacterItem last = item.GetComponent<PropItem>();
                        typeof(CharacterItem).GetField("m_showInEditor", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(last, true);
                        propObjects.Add(item.gameObject);
                    }
                    foreach (GameObject item in abilities)
                    {
                        // Same editor flag and name repair as in the LUCM branch. Here the flag is
                        // set before the name is checked, which makes no difference to the result.
                        CharacterItem last = item.GetComponent<SpecialAbility>();
                        typeof(CharacterItem).GetField("m_showInEditor", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(last, true);
                        Dictionary<string, string> myLanguage = Localizer.GetLanguage(Localizer.Language.English);

                        if (last.Entity.Name == null || last.Entity.Name == String.Empty)
                        {
                            last.Entity.Name = item.gameObject.name;
                        }
                        if (myLanguage.Keys.Contains(last.Entity.Name))
                        {
                            if (myLanguage[last.Entity.Name] == String.Empty || myLanguage[last.Entity.Name] == null)
                            {
                                last.Entity.Name = item.gameObject.name;
                            }
                        }
                        abilityObjects.Add(item.gameObject);
                    }
                    IEnumerable<GameObject> unitBaseList = (LandfallUnitDatabase.GetDatabase() as LandfallUnitDatabase).UnitBaseList;
                    List<string> baseNames = new List<string>();
                    foreach (GameObject unitBase in unitBaseList)
                    {
                        baseNames.Add((unitBase.GetComponent<Unit>()).Entity.Name);
                    }
                    Main.instance.CustomBases.ClearOptions();
                    Main.instance.CustomBases.AddOptions(baseNames);
                    Type typelandunitdata = typeof(LandfallUnitDatabase);
                    typelandunitdata.GetField("Weapons", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(load, weaponObjects);
                    typelandunitdata.GetField("CharacterProps", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(load, propObjects);
                    typelandunitdata.GetField("CombatMoves", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(load, abilityObjects);
                }

            }
            /// <summary>
            /// Fills the database lists from all loaded objects before
            /// UnitBlueprint.DeserializedUnit runs.
            /// </summary>
            [HarmonyPatch(typeof(UnitBlueprint), "DeserializedUnit")]
            private class LoadDatabase
            {
                /// <summary>
                /// Static, so the scan below happens at most once while this class is loaded,
                /// whichever caller triggers it.
                /// </summary>
                public static bool loadedalready = false;
                /// <summary>
                /// Returns void, so the original DeserializedUnit always runs after it.
                /// </summary>
                [HarmonyPrefix]
                public static void Prefix()
                {
                    // Runs only with LUCM on and outside the editor. The lists are filled before
                    // the first unit is deserialized, even if the unit editor has never woken.
                    if (!loadedalready && !Application.isEditor && Main.LUCM.Value)
                    {
                        List<String> HideProjectilesAnyways = new List<string>();
                        List<String> NamesToHideProjectilesAnyways = new List<string>();
                        NamesToHideProjectilesAnyways.Add("Pulse");
                        NamesToHideProjectilesAnyways.Add("Laser");
                        NamesToHideProjectilesAnyways.Add("FocusBeam");
                        NamesToHideProjectilesAnyways.Add("ArmCannon");
                        NamesToHideProjectilesAnyways.Add("Neon");
                        NamesToHideProjectilesAnyways.Add("PASMAR");
                        NamesToHideProjectilesAnyways.Add("Stasis");
                        NamesToHideProjectilesAnyways.Add("Tesla");
                           // The flag is set before the scan, so if the scan throws it is not
                           // retried on later calls.
                           loadedalready = true;
                        LandfallUnitDatabase load = Resources.Load("Landfall Unit Database") as LandfallUnitDatabase;
                        WeaponItem[] weapons = Resources.FindObjectsOfTypeAll<WeaponItem>();
                        PropItem[] props = Resources.FindObjectsOfTypeAll<PropItem>();
                        SpecialAbility[] abilities = Resources.FindObjectsOfTypeAll<SpecialAbility>();
                        ProjectileEntity[] projectiles = Resources.FindObjectsOfTypeAll<ProjectileEntity>();
                        List<GameObject> weaponObjects = new List<GameObject>();
                        List<GameObject> propObjects = new List<GameObject>();
                        List<GameObject> abilityObjects = new List<GameObject>();
                        List<GameObject> projectileObjects = new List<GameObject>();

                        WeaponItem[] weaponArray = weapons;
                        for (int i = 0; i < weaponArray.Length; i++)
                        {
                            WeaponItem item = weaponArray[i];
                            CharacterItem last = item.GetComponent<WeaponItem>();
                            typeof(CharacterItem).GetField("m_showInEditor", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(last, true);
                            weaponObjects.Add(item.gameObject);

                        }
                        PropItem[] propArray = props;
                        for (int i = 0; i < propArray.Length; i++)
                        {
                            PropItem item = propArray[i];
                            CharacterItem last = item.GetComponent<PropItem>();
                            typeof(CharacterItem).GetField("m_showInEditor", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(last, true);
                            propObjects.Add(item.gameObject);
                        }
                        // Unlike the Awake patch, this one does not repair ability names and does
                        // not touch CustomBases.
                        SpecialAbility[] abilityArray = abilities;
                        for (int i = 0; i < abilityArray.Length; i++)
                        {
                            SpecialAbility item = abilityArray[i];
                            CharacterItem last = item.GetComponent<SpecialAbility>();
                            typeof(CharacterItem).GetField("m_showInEditor", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(last, true);
                            abilityObjects.Add(item.gameObject);
                        }
                        ProjectileEntity[] projectileArray = projectiles;
                        for (int i = 0; i < projectileArray.Length; i++)
                        {
                            ProjectileEntity item = projectileArray[i];
                            if (!(HideProjectilesAnyways.Contains(item.gameObject.name) || HideProjectilesAnyways.Contains(item.Entity.Name)))
                            {
                                HideProjectilesAnyways.Add(item.gameObject.name);
                                HideProjectilesAnyways.Add(item.gameObject.GetComponent<ProjectileEntity>().Entity.Name);
                                projectileObjects.Add(item.gameObject);

                            }
                            foreach (string name in NamesToHideProjectilesAnyways)
                            {
                                if (item.gameObject.name.Contains(name) || item.Entity.Name?.Contains(name) == true)
                                {
                                    projectileObjects.Remove(item.gameObject);
                                }
                            }
                        }



                        Type typelandunitdata = typeof(LandfallUnitDatabase);
                        typelandunitdata.GetField("Weapons", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(load, weaponObjects);
                        typelandunitdata.GetField("CharacterProps", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(load, propObjects);
                        typelandunitdata.GetField("CombatMoves", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(load, abilityObjects);
                        typelandunitdata.GetField("Projectiles", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(load, projectileObjects);
                    }
                }
            }

            /// <summary>
            /// Replaces GetUnitByGUID completely: returning false skips the original.
            /// ___m_unitDictionary is the instance's private m_unitDictionary field, injected by
            /// Harmony.
            /// </summary>
            [HarmonyPatch(typeof(LandfallUnitDatabase), "GetUnitByGUID")]
            private class StupidErrorFix
            {
                [HarmonyPrefix]
                public static bool Prefix(DatabaseID id, LandfallUnitDatabase __instance, ref UnitBlueprint __result, ref Dictionary<DatabaseID, UnitBlueprint> ___m_unitDictionary)
                {
                    UnitBlueprint fix;
                    // A missing id is reported through TABSAnalytics.MissingDatabaseID and yields
                    // null, so callers must handle a null blueprint. The faction patch below
                    // relies on this to drop unknown units.
                    if (!___m_unitDictionary.ContainsKey(id))
                    {
                        TABSAnalytics.MissingDatabaseID(id);
                        fix = null;
                    }
                    else
                    {
                        fix = ___m_unitDictionary[id];
                    }
                    __result = fix;
                    return false;
                }
            }
            /// <summary>
            /// Both PropListing patches call Main.instance.LoadProps after the original finishes,
            /// one after RemoveProp and the other after SelectClothingItem.
            /// </summary>
            [HarmonyPatch(typeof(UnitEditorManager), "RemoveProp")]
            private class PropListing1
            {
                [HarmonyPostfix]
                public static void Postfix()
                {
                    Main.instance.LoadProps();
                }
            }
            [HarmonyPatch(typeof(UnitEditorClothingCell), "SelectClothingItem")]
            private class PropListing2
            {
                [HarmonyPostfix]
                public static void Postfix()
                {
                    Main.instance.LoadProps();
                }
            }
            /// <summary>
            /// Builds the faction from the serialized data without running the original method. The
            /// result is always marked custom.
            /// </summary>
            [HarmonyPatch(typeof(Faction), "Deserialize")]
            private class StupidErrorFix2
            {
                [HarmonyPrefix]
                public static bool Prefix(SerializedFaction serializedFaction, ref Faction __result)
                {
                    Faction fac = new Faction();
                    fac.Init(serializedFaction.ID);
                    fac.Entity.Name = serializedFaction.name;
                    fac.IsCustom = true;
                    LandfallUnitDatabase db = LandfallUnitDatabase.GetDatabase();
                    List<UnitBlueprint> list = new List<UnitBlueprint>();
                    // GUIDs that do not resolve are dropped. Example: three unit GUIDs with one
                    // unknown give a Units array of two, in their original order.
                    for (int i = 0; i < serializedFaction.units.Length; i++)
                    {
                        UnitBlueprint unitByGUID = db.GetUnitByGUID(serializedFaction.units[i]);
                        if (unitByGUID != null)
                        {
                            list.Add(unitByGUID);
                        }
                    }
                    fac.Units = list.ToArray();
                    // The icon and colour are looked up in the database by the serialized icon and
                    // color values.
                    fac.FactionIcon = db.GetFactionIcon(serializedFaction.icon);
                    fac.CustomFactionColor = db.CustomFactionColorDatabase.GetFactionColor(serializedFaction.color);
                    __result = fac;
                    return false;
                }
            }



            /// <summary>
            /// Returning false means the body of RecenterTerrain never runs, on any call.
            /// </summary>
            [HarmonyPatch(typeof(RandomizeTerrain), "RecenterTerrain")]
            private class FixTerrain
            {
                [HarmonyPrefix]
                public static bool Prefix()
                {
                    return false;
                }
            }
            [HarmonyPatch(typeof(MusicHandler), "PlaySong")]
            private class MusicHandlerPlaySong
            {
                [HarmonyPrefix]
                public static bool Prefix(MusicHandler __instance, ref string songRef)
                {
                    // While Main.songoverwrite is set, a request for any other song becomes a call
                    // for Main.songref. That call re-enters this prefix with a matching songRef,
                    // returns true and lets the original play it, so the recursion is one level
                    // deep.
                    if (Main.songoverwrite)
                    {
                        if (songRef != Main.songref)
                        {
                            __instance.PlaySong(Main.songref);
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                    return true;
                }
            }
            /// <summary>
            /// Replaces the camera spawner's object list with all loaded projectiles. The four
            /// lists are static, so they are shared by every CameraSpawnObject and are not rebuilt
            /// per instance.
            /// </summary>
            [HarmonyPatch(typeof(CameraSpawnObject), "Update")]
            private class DLCAddition
            {
                public static List<GameObject> listofgameobjects = new List<GameObject>();
                public static List<string> nameofobjects = new List<string>();
                public static List<string> soundslist = new List<string>();
                public static List<string> banneditems = new List<string>();
                [HarmonyPrefix]
                public static bool Prefix(CameraSpawnObject __instance)
                {
                    // The scan runs whenever listofgameobjects is empty, which first happens on
                    // the first call.
                    if (listofgameobjects.Count() < 1)
                    {
                        banneditems.Add("Pulse");
                        banneditems.Add("Laser");
                        banneditems.Add("FocusBeam");
                        banneditems.Add("ArmCannon");
                        banneditems.Add("Neon");
                        banneditems.Add("PASMAR");
                        banneditems.Add("Stasis");
                        banneditems.Add("Tesla");
                        ProjectileEntity[] projectiles = Resources.FindObjectsOfTypeAll<ProjectileEntity>();
                        foreach (ProjectileEntity projectile in projectiles)
                        {
                            // Duplicates are handled as in the database patches: a projectile is
                            // skipped if its object, object name or entity name was seen before.
                            // The entity name is recorded before an empty one is filled from the
                            // object name.
                            if (!(listofgameobjects.Contains(projectile.gameObject) || nameofobjects.Contains(projectile.gameObject.name) || nameofobjects.Contains(projectile.gameObject.GetComponent<ProjectileEntity>().Entity.Name)))
                            {
                                nameofobjects.Add(projectile.gameObject.name);
                                nameofobjects.Add(projectile.gameObject.GetComponent<ProjectileEntity>().Entity.Name);
                                if (projectile.gameObject.GetComponent<ProjectileEntity>().Entity.Name == null || projectile.gameObject.GetComponent<ProjectileEntity>().Entity.Name == String.Empty)
                                {
                                    projectile.gameObject.GetComponent<ProjectileEntity>().Entity.Name = projectile.gameObject.name;
                                }
                                listofgameobjects.Add(projectile.gameObject);
                                // Both names are tested against every banned substring, and a hit
                                // removes the object that was just added.
                                foreach (string name in new string[] { projectile.gameObject.name, projectile.gameObject.GetComponent<ProjectileEntity>().Entity.Name })
                                {
                                    foreach (string name2 in banneditems)
                                    {
                                        if (name.Contains(name2))
                                        {
                                            listofgameobjects.Remove(projectile.gameObject);
                                        }
                                    }
                                }
                                // One identical sound path is added for each projectile that
                                // passes the duplicate check, before the banned check removes any.
                                soundslist.Add("Medieval Attacks/Bow");
                            }
                        }
                        // Sorts by entity name, which is non-empty for every entry after the fill
                        // above. Every sound entry is the same string, so the sound list needs no
                        // matching reorder.
                        listofgameobjects = listofgameobjects.OrderBy(go => go.GetComponent<ProjectileEntity>().Entity.Name).ToList();
                    }
                    // Only the counts are compared. When they differ, both arrays are overwritten
                    // and the original Update is skipped for that frame. Example: a spawner
                    // holding 5 objects with a list of 40 is replaced; on the next call 40 equals
                    // 40 and the original runs.
                    if (!(listofgameobjects.ToArray().Count() == __instance.objectsToSpawn.Count()))

                    {
                        __instance.soundToPlay = soundslist.ToArray();
                        __instance.objectsToSpawn = listofgameobjects.ToArray();
                        return false;
                    } else
                    {
                        return true;
                    }
                }
            }
        }
    }

        /// <summary>
        /// BepInEx entry point. Its Awake builds the single GameObject that carries Main and Maps.
        /// </summary>
        [BepInPlugin("org.bepinex.plugins.UCM", "UCM", "6.0.0")]
    public class Example : BaseUnityPlugin
    {
        private void Awake()
        {
            GameObject gameObject = new GameObject("UCM");
            // DontDestroyOnLoad keeps the object and both its components alive across scene loads.
            UnityEngine.Object.DontDestroyOnLoad(gameObject);
            gameObject.AddComponent<Main>();
            gameObject.AddComponent<UCU.Maps>();
        }
    }

}
