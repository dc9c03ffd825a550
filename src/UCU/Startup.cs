/*
 * On Awake, this class writes name-and-GUID listings of the unit database's content to text files
 * in the streaming assets folder, but only when running in the Windows editor. It also
 * instantiates a UI prefab from an asset bundle embedded in the assembly resources, and subscribes
 * to scene loads. GetIDs lists what the database holds and fills Main.unitbasenames, while
 * GetAllIDs lists loaded objects of the same kinds that the database lacks, writing them to files
 * prefixed with L. Whenever the MainMenu scene loads, scene names from the build settings are
 * pushed into the maps options on Main.instance, which must already exist by then.
 */
using UnityEngine;
using Landfall.TABS;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Landfall.TABS.AI;
using System.Xml.Serialization;
using Landfall.TABS.UnitEditor;
using Landfall.TABS.Workshop;

namespace UCU
{
    class StartUp : MonoBehaviour
    {

        /// <summary>
        /// The flag is static, so it persists across StartUp instances and scene loads. Once it is
        /// set, ABUI does nothing, so the embedded bundle is loaded and its UI instantiated only
        /// once per run.
        /// </summary>
        public static bool setupABUI = false;
        public static int i2 = 0;
        public static string downloadlink;
        public static GUIStyle style = new GUIStyle();
        public static GUIStyle style2 = new GUIStyle();
        public static GUIStyle style3 = new GUIStyle();

        /// <summary>
        /// Both listing calls run first and return at once outside the Windows editor. The UI and
        /// the scene hook are set up on every platform.
        /// </summary>
        void Awake()
        {
            GetIDs();
            GetAllIDs();
            ABUI();
            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        /// <summary>
        /// Reads the bytes from the embedded resource, loads them as an asset bundle and
        /// instantiates the first asset it returns; an empty bundle would make the [0] index throw.
        /// DontDestroyOnLoad keeps the instance alive through later scene changes.
        /// </summary>
        public static void ABUI()
        {
            if (!setupABUI)
            {
                object UI = Instantiate(AssetBundle.LoadFromMemory(Properties.Resources.ucmui).LoadAllAssets()[0]);
                GameObject.DontDestroyOnLoad((Object)UI);
                Debug.Log("Loaded UI");
                setupABUI = true;
            }
        }

        /// <summary>
        /// Rebuilds the scene choices each time MainMenu loads, so the list reflects the build
        /// settings. Other scenes are ignored.
        /// </summary>
        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            if (scene.name == "MainMenu")
            {
                Debug.Log("OnSceneLoaded: " + scene.name);
                // Options are cleared first so that repeated MainMenu loads don't stack duplicate
                // entries.
                Main.instance.maps.ClearOptions();
                Debug.Log(scene.name);
                int SceneCount = SceneManager.sceneCountInBuildSettings;
                Debug.Log(SceneCount);
                // A list of SceneCount null entries is created so each index can be assigned
                // directly. Entry i holds the scene at build index i, so each option's position
                // matches its build index.
                Main.scenes = new string[SceneCount].ToList();
                for (int i = 0; i < SceneCount; i++)
                {
                    Debug.Log(i);
                    Main.scenes[i] = Path.GetFileNameWithoutExtension(SceneUtility.GetScenePathByBuildIndex(i));

                }
                Main.instance.maps.AddOptions(Main.scenes);
            }
        }

        /// <summary>
        /// Asks the mod content loader from the service locator to refresh with an undefined
        /// content type and a null argument. It then logs how many projectiles the database reports
        /// afterwards.
        /// </summary>
        public void ResetFactions()
        {
            Debug.Log("Resetting Factions");
            CustomContentLoaderModIO loader = ServiceLocator.GetService<CustomContentLoaderModIO>();
            loader.QuickRefresh(WorkshopContentType.Undefined, null);
            Debug.Log(LandfallUnitDatabase.GetDatabase().GetProjectiles().Length);
        }
        
        /// <summary>
        /// Collects every loaded projectile, ability, prop and weapon that Unity knows of,
        /// including assets not placed in a scene. Those absent from the unit database are written
        /// to Lprojectiles, Lcombat, Lclothing and Lweapons text files. Outside the Windows editor
        /// it returns without writing anything.
        /// </summary>
        public static void GetAllIDs()
        {
            if(Application.platform != RuntimePlatform.WindowsEditor)
            {
                return;
            }
            // The list holds a single tuple, so everything below reads index 0.
            List<(ProjectileEntity[], SpecialAbility[], PropItem[], WeaponItem[])> loaded = new List<(ProjectileEntity[], SpecialAbility[], PropItem[], WeaponItem[])> { (Resources.FindObjectsOfTypeAll<ProjectileEntity>(), Resources.FindObjectsOfTypeAll<SpecialAbility>(), Resources.FindObjectsOfTypeAll<PropItem>(), Resources.FindObjectsOfTypeAll<WeaponItem>()) };
            List<IEnumerable<GameObject>> databaseLists = new List<IEnumerable<GameObject>>();
            // The order here is unit bases, combat moves, props, weapons. Each position is paired
            // with tuple items 1 to 4 below, except that position 0 stands for projectiles, which
            // are checked against the database's projectiles.
            databaseLists.AddRange(new List<IEnumerable<GameObject>> { LandfallUnitDatabase.GetDatabase().UnitBaseList, LandfallUnitDatabase.GetDatabase().CombatMoveList, LandfallUnitDatabase.GetDatabase().CharacterPropList, LandfallUnitDatabase.GetDatabase().WeaponList });

            List<ProjectileEntity> missingProjectiles = new List<ProjectileEntity>();
            List<SpecialAbility> missingAbilities = new List<SpecialAbility>();
            List<PropItem> missingProps = new List<PropItem>();
            List<WeaponItem> missingWeapons = new List<WeaponItem>();
            // Each branch fires only when the current list is the same object as the one at that
            // position, so every category is checked once. Contains is a linear scan, so the cost
            // grows with the loaded count times the database size.
            foreach (IEnumerable<GameObject> databaseList in databaseLists)
            {
                if(databaseList == databaseLists[0]) {
                    foreach (var item in loaded[0].Item1)
                    {
                        if (!LandfallUnitDatabase.GetDatabase().GetProjectiles().Contains(item))
                        {
                            missingProjectiles.Add(item);
                        }
                    }
                }
                if (databaseList == databaseLists[1])
                {
                    foreach (var item in loaded[0].Item2)
                    {
                        // Abilities, props and weapons are matched by their GameObject, since the
                        // database lists hold GameObjects rather than components.
                        if (!databaseLists[1].Contains(item.gameObject))
                        {
                            missingAbilities.Add(item);
                        }
                    }
                }
                if (databaseList == databaseLists[2])
                {
                    foreach (var item in loaded[0].Item3)
                    {
                        if (!databaseLists[2].Contains(item.gameObject))
                        {
                            missingProps.Add(item);
                        }
                    }
                }
                if (databaseList == databaseLists[3])
                {
                    foreach (var item in loaded[0].Item4)
                    {
                        if (!databaseLists[3].Contains(item.gameObject))
                        {
                            missingWeapons.Add(item);
                        }
                    }
                }
            }
            List<(ProjectileEntity[], SpecialAbility[], PropItem[], WeaponItem[])> missing = new List<(ProjectileEntity[], SpecialAbility[], PropItem[], WeaponItem[])> { (missingProjectiles.ToArray(), missingAbilities.ToArray(), missingProps.ToArray(), missingWeapons.ToArray()) };

            // CreateDirectory leaves an existing folder alone, so the call does no harm when the
            // folder is already there.
            if (!File.Exists(Application.streamingAssetsPath))
            {
                Directory.CreateDirectory(Application.streamingAssetsPath);
            }            
            string path = "";
            // The counter l selects both the output file and the tuple item: 0 for projectiles, 1
            // for abilities, 2 for props and 3 for weapons.
            for(int l = 0; l < 4; l++)
            {
                if (l == 0)
                        path = Application.streamingAssetsPath + "/Lprojectiles.txt";
                if (l == 1)
                        path = Application.streamingAssetsPath + "/Lcombat.txt";
                if (l == 2)
                        path = Application.streamingAssetsPath + "/Lclothing.txt";
                if (l == 3)
                        path = Application.streamingAssetsPath + "/Lweapons.txt";
                // Deleting and then creating means each run starts the file fresh with one header
                // line, and entries are appended after it.
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
                using (StreamWriter sw = File.CreateText(path))
                {
                    sw.WriteLine("Generated by UCM by ModMaker#0000");
                }
                if(l == 0)
                    foreach (var item in missing[0].Item1)
                    {
                        string guid = item.Entity.GUID.ToString();
                        // Drops the first two characters of the GUID's string form, and a string
                        // shorter than two characters would throw here. Each line then reads as
                        // the item name, a space and this trimmed value.
                        guid = guid.Substring(2);
                        // The file is reopened for every item, so if a write fails partway, the
                        // lines already written stay in the file.
                        using (StreamWriter sw = File.AppendText(path))
                        {
                            sw.WriteLine($"{item.name} {guid}");
                        }
                    }
                if (l == 1)
                    foreach (var item in missing[0].Item2)
                    {
                        string guid = item.Entity.GUID.ToString();
                        guid = guid.Substring(2);
                        using (StreamWriter sw = File.AppendText(path))
                        {
                            sw.WriteLine($"{item.name} {guid}");
                        }
                    }
                if (l == 2)
                    foreach (var item in missing[0].Item3)
                    {
                        string guid = item.Entity.GUID.ToString();
                        guid = guid.Substring(2);
                        using (StreamWriter sw = File.AppendText(path))
                        {
                            sw.WriteLine($"{item.name} {guid}");
                        }
                    }
                if (l == 3)
                    foreach (var item in missing[0].Item4)
                    {
                        string guid = item.Entity.GUID.ToString();
                        guid = guid.Substring(2);
                        using (StreamWriter sw = File.AppendText(path))
                        {
                            sw.WriteLine($"{item.name} {guid}");
                        }
                    }
            }
        }
            /// <summary>
            /// Writes the full contents of the database: first one file per list (unitbase, combat,
            /// clothing, weapons), then voices and projectiles, each as a header followed by
            /// name-and-GUID lines. It also appends every unit base name to Main.unitbasenames and
            /// stores the resulting count in Main.i2. Names are appended rather than replaced, so
            /// each call adds them again.
            /// </summary>
            public static void GetIDs()
        {
            if (Application.platform != RuntimePlatform.WindowsEditor)
            {
                return;
            }
            List<IEnumerable<GameObject>> databaseLists = new List<IEnumerable<GameObject>>();
            databaseLists.AddRange(new List<IEnumerable<GameObject>> { LandfallUnitDatabase.GetDatabase().UnitBaseList, LandfallUnitDatabase.GetDatabase().CombatMoveList, LandfallUnitDatabase.GetDatabase().CharacterPropList, LandfallUnitDatabase.GetDatabase().WeaponList });
            if (!File.Exists(Application.streamingAssetsPath))
            {
                Directory.CreateDirectory(Application.streamingAssetsPath);
            }
            foreach (GameObject unitbaseGO in LandfallUnitDatabase.GetDatabase().UnitBaseList)
            {
                Main.unitbasenames.Add(unitbaseGO.name);
            }
            Main.i2 = Main.unitbasenames.Count;
            string path = "";
            foreach (var databaseList in databaseLists)
            {
                // The path is chosen by which list this is. The same reference checks below pick
                // the component type that supplies the GUID.
                if(databaseList == databaseLists[0])
                path = Application.streamingAssetsPath + "/unitbase.txt";
                if(databaseList == databaseLists[1])
                path = Application.streamingAssetsPath + "/combat.txt";
                if (databaseList == databaseLists[2])
                    path = Application.streamingAssetsPath + "/clothing.txt";
                if (databaseList == databaseLists[3])
                    path = Application.streamingAssetsPath + "/weapons.txt";
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
                using (StreamWriter sw = File.CreateText(path))
                {
                    sw.WriteLine("Generated by UCM by ModMaker#0000");
                }
                foreach(GameObject item in databaseList)
                {
                    if(databaseList == databaseLists[0])
                    {
                        // Unit bases take their GUID from the Unit component, combat moves from
                        // SpecialAbility, props from PropItem and weapons from WeaponItem.
                        string guid = item.GetComponent<Unit>().Entity.GUID.ToString();
                        guid = guid.Substring(2);
                        using (StreamWriter sw = File.AppendText(path))
                        {
                            sw.WriteLine($"{item.name} {guid}");
                        }
                    }
                    if (databaseList == databaseLists[1])
                    {
                        string guid = item.GetComponent<SpecialAbility>().Entity.GUID.ToString();
                        guid = guid.Substring(2);
                        using (StreamWriter sw = File.AppendText(path))
                        {
                            sw.WriteLine($"{item.name} {guid}");
                        }
                    }
                if (databaseList == databaseLists[2])
                {
                    string guid = item.GetComponent<PropItem>().Entity.GUID.ToString();
                    guid = guid.Substring(2);
                    using (StreamWriter sw = File.AppendText(path))
                    {
                        sw.WriteLine($"{item.name} {guid}");
                    }
                }
                if (databaseList == databaseLists[3])
                {
                    string guid = item.GetComponent<WeaponItem>().Entity.GUID.ToString();
                    guid = guid.Substring(2);
                    using (StreamWriter sw = File.AppendText(path))
                    {
                        sw.WriteLine($"{item.name} {guid}");
                    }
                }
            }
            }       
            // Voices and projectiles are not GameObject lists, so they are written separately,
            // reading Entity from each item directly.
            path = Application.streamingAssetsPath + "/voices.txt";
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            using (StreamWriter sw = File.CreateText(path))
            {
                sw.WriteLine("Generated by UCM by ModMaker#0000");
            }
            foreach (var item in LandfallUnitDatabase.GetDatabase().VoiceBundlesList)
            {
                string guid = item.Entity.GUID.ToString();
                guid = guid.Substring(2);
                using (StreamWriter sw = File.AppendText(path))
                {
                    sw.WriteLine($"{item.name} {guid}");
                }
            }
            path = Application.streamingAssetsPath + "/projectiles.txt";
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            using (StreamWriter sw = File.CreateText(path))
            {
                sw.WriteLine("Generated by UCM by ModMaker#0000");
            }
            // This is the same projectile set that GetAllIDs compares against when it builds
            // Lprojectiles.txt.
            foreach (var item in LandfallUnitDatabase.GetDatabase().GetProjectiles())
            {
                string guid = item.Entity.GUID.ToString();
                guid = guid.Substring(2);
                using (StreamWriter sw = File.AppendText(path))
                {
                    sw.WriteLine($"{item.name} {guid}");
                }
            }
        }
    }
}
