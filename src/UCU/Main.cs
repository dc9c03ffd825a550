/*
 * Runs an in-game editor overlay as a BepInEx plugin that drives the game's unit editor, music,
 * terrain, camera, test spawner and time scale. UI controls call Buttons with a string key, or
 * InputField, InputSlider, Dropdown and the toggle handlers with the control itself, and each
 * routes by that key or the control's GameObject name. The input handlers only store text and
 * numbers in shared fields (clothingval, rmability, USN, US, size, position, randomizeramount and
 * others), which Buttons and UpdateProps read later, so a field must be filled before the button
 * that uses it is pressed. Awake sets the static instance, binds config, adds a StartUp component,
 * applies all Harmony patches in the assembly and paints the UI colors, in that order. Update,
 * LateUpdate and FixedUpdate keep the forced time scale applied, and Update also turns the RGB
 * fields into a live color preview.
 */
using BepInEx;
using BepInEx.Configuration;
using HarmonyLib;
using Landfall.TABS;
using Landfall.TABS.GameState;
using Landfall.TABS.UnitEditor;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System.Reflection;
using System;

namespace UCU
{
    /// <summary>
    /// BepInEx identifies the plugin by this GUID and names its config file after it, so changing
    /// the GUID starts a fresh config.
    /// </summary>
    [BepInPlugin("org.bepinex.plugins.UCM", "UCM", "6.0.0")]
    public class Main : BaseUnityPlugin
    {
        public List<GameObject> objs = new List<GameObject>();
        public List<PropItemData> objs2 = new List<PropItemData>();
        /// <summary>
        /// When true, each Update, LateUpdate and FixedUpdate parses gamespeed and writes it to
        /// Time.timeScale; the "togglespeed" button flips it.
        /// </summary>
        public bool forcetimet = false;
        /// <summary>
        /// Last speed that parsed, so text that fails to parse keeps the previous speed rather than
        /// falling back to 1.
        /// </summary>
        public float forcetime = 1;
        /// <summary>
        /// Text from EDITCLOTHFIELD; "getclothfromname" turns value n into child n + 2 of the
        /// Clothes list, so "1" opens child 3.
        /// </summary>
        public string clothingval = "1";
        /// <summary>
        /// Spawn count as text, set by UNITAMOUNTFIELD and parsed with int.Parse at every loop
        /// check, so non-numeric text throws a FormatException when a spawn button is pressed.
        /// </summary>
        public string US = "0";
        /// <summary>
        /// Index into the spawn source's blueprint array, kept as text; "spawnspec" resets and
        /// rewrites it before use.
        /// </summary>
        public string USID = "0";
        /// <summary>
        /// Substring looked for in unit names by "spawnspec"; the match is case-sensitive.
        /// </summary>
        public string USN = "Thor";
        /// <summary>
        /// Scale applied by UpdateProps to the selected prop; written by XPROP/YPROP/ZPROP and by
        /// the Prop-Slider.
        /// </summary>
        public Vector3 size = new Vector3(1, 1, 1);
        /// <summary>
        /// Local position offset applied by UpdateProps; written by XPOS/YPOS/ZPOS and by the
        /// PositionSlider.
        /// </summary>
        public Vector3 position = new Vector3(0, 0, 0);
        /// <summary>
        /// One-based position in the worn clothes list. UpdateProps rewrites it when the dropdown
        /// name matches a blueprint prop and keeps the old value when nothing matches.
        /// </summary>
        public string propindex = "1";
        public string propsearch = "Cool Hat";
        /// <summary>
        /// Scene name loaded additively by "loadmap", taken from the MapDropdown selection.
        /// </summary>
        public string mapname = "";
        public bool inputtype = false;
        /// <summary>
        /// Text from EDITABILTIYFIELD; "removeability" adds 3 to it to pick a child of "Combat
        /// Moves", so "1" selects child 4.
        /// </summary>
        public string rmability = "";
        /// <summary>
        /// Filled on the first "ucspawner" press. The VANILLA spawn branches read its units, so
        /// "ucspawner" has to be pressed once before them.
        /// </summary>
        public GameObject defaultspawner;
        /// <summary>
        /// Set first thing in Awake; SetupUIColors and "resetui" reach the live plugin's fields
        /// through it.
        /// </summary>
        public static Main instance;
        /// <summary>
        /// Config entries stay null until LoadConfig binds them, and Awake skips that in the
        /// editor, so editor-only paths check Application.isEditor before reading them.
        /// </summary>
        public static ConfigEntry<bool> LUCM;
        public static ConfigEntry<bool> tooltips;
        public static ConfigEntry<Color> backgroundcolor;
        public static ConfigEntry<Color> textcolor;
        public float maxvalue = 10;
        public bool pspp = false;
        public float minvalue = 0;
        public int currentsong = 0;
        /// <summary>
        /// Staging color. SetAllImages and SetAllText apply whatever it holds and also save it to
        /// config, and Update overwrites it every frame while the RGB fields all have text.
        /// </summary>
        public Color currentcolor = Color.black;
        /// <summary>
        /// RGB 39, 44, 55 scaled to 0–1; used as the background config default and restored by
        /// "resetui".
        /// </summary>
        public Color bgcolor = new Color(39f/255f, 44f/255f, 55f/255f);
        /// <summary>
        /// White; the text color config default and the value "resetui" restores.
        /// </summary>
        public Color texcolor = new Color(1f, 1f, 1f);
        /// <summary>
        /// Tooltip panel shown by LoadTooltip; its child Text receives the wrapped tip.
        /// </summary>
        public GameObject tipobj;
        public RectTransform Minbutton;
        /// <summary>
        /// Axis that the Prop-Slider writes ("xscale", "yscale" or "zscale"). While empty, the
        /// slider changes no axis but still calls UpdateProps.
        /// </summary>
        public string selectedslider = "";
        /// <summary>
        /// Axis that the PositionSlider writes ("xpos", "ypos" or "zpos"), chosen by the matching
        /// buttons.
        /// </summary>
        public string selectedslider2 = "";
        /// <summary>
        /// Root whose direct children MoveTo hides when the panel is minimized.
        /// </summary>
        public Transform UI;
        /// <summary>
        /// Container searched by InputToggle for children whose names contain "specific".
        /// </summary>
        public Transform GAMESPEED;
        public static int i2 = 0;
        public static List<string> unitbasenames = new List<string>();
        /// <summary>
        /// Spef and Slid are shown one at a time by InputToggle2.
        /// </summary>
        public GameObject Spef;
        public GameObject Slid;
        /// <summary>
        /// The red, green and blue fields hold values from 0 to 255 that Update reads every frame
        /// to build currentcolor.
        /// </summary>
        public InputField red;
        public InputField green;
        public InputField blue;
        /// <summary>
        /// Images that SetAllImages leaves alone and SetAllText paints with the text color instead.
        /// </summary>
        public List<Image> exclusions = new List<Image>();
        /// <summary>
        /// Played by Groovy; the Image on the same GameObject also shows the live RGB preview.
        /// </summary>
        public AudioSource AS;
        public Dropdown maps;
        public Dropdown songs;
        public bool updateprops = false;
        /// <summary>
        /// Holds the speed as text; the speed slider and the gsspef field write it, and the frame
        /// methods parse it.
        /// </summary>
        public Text gamespeed;
        /// <summary>
        /// Its meaning depends on the button. For "randomweapon" and "randomprojectile" 1 means
        /// main hand and any other value off hand; for "randomweaponcolor" any positive value means
        /// main hand; for "randomclothing" and "randomability" it is a count; for
        /// "randomclothingcolor" it is a one-based worn-item number.
        /// </summary>
        public static int randomizeramount = 1;

        /// <summary>
        /// Submesh passed to ColorProp by the two color randomizers, set from randomizerfield2.
        /// </summary>
        public static int submeshindex = 0;

        /// <summary>
        /// RandomizerDropdown text; "removeall" acts only on "CLOTHING" or "ABILITIES".
        /// </summary>
        public static string selectedrandomizer = "CLOTHING";

        public static IEnumerable<GameObject> baselist
        {
            get
            {
                // Queried from the database on every access, so the getter returns the current
                // base prefabs rather than a cached list.
                return LandfallUnitDatabase.GetDatabase().UnitBaseList;
            }
        }

        /// <summary>
        /// Its selected text, "VANILLA" or "UNIT CREATOR", picks the spawn source; any other text
        /// makes both spawn buttons do nothing.
        /// </summary>
        public Dropdown ucspawner;

        /// <summary>
        /// songref holds the key last played by "playsong", and songoverwrite is set by "playsong"
        /// and cleared by "playdefaultsong".
        /// </summary>
        public static string songref = "";

        public static bool songoverwrite = false;

        /// <summary>
        /// Filled by LoadProps with blueprint prop names in blueprint order; UpdateProps matches
        /// its selected text against the same order.
        /// </summary>
        public Dropdown props;

        public static List<string> scenes = new List<string>();

        /// <summary>
        /// Stays false until Update manages to read the song list, so the load is retried every
        /// frame until then.
        /// </summary>
        public bool loadedsongs = false;

        /// <summary>
        /// Shared generator for every randomizer button.
        /// </summary>
        public static System.Random rand = new System.Random();

        /// <summary>
        /// posx to scalez are one set of labels and posx1 to scalez1 a second; CalculateText writes
        /// both sets in step, and each label's "X: ", "Y: " or "Z: " prefix marks its axis.
        /// </summary>
        public Text posx;

        public Text posy;

        public Text posz;

        public Text scalex;

        public Text scaley;

        public Text scalez;

        public Text posx1;

        public Text posy1;

        public Text posz1;

        public Text scalex1;

        public Text scaley1;

        public Text scalez1;

        public Dropdown CustomBases;

        /// <summary>
        /// Order matters here: instance must be set before SetupUIColors, which reads it, and
        /// LoadConfig must run before SetupUIColors, which reads the entries.
        /// </summary>
        public void Awake()
        {
            instance = this;
            if (!Application.isEditor)
            {
                LoadConfig();
            }
            this.gameObject.AddComponent<StartUp>();
            new Harmony("SoltevoUCM").PatchAll();
            if (!Application.isEditor)
            {
                // SetAllImages and SetAllText find "UCMUI(Clone)" by name, so that object must
                // already be in the scene when Awake runs.
                SetupUIColors();
            }
        }

        /// <summary>
        /// Config.Bind returns the saved value when the file has one and otherwise writes the given
        /// default; the color defaults come from the bgcolor and texcolor initializers.
        /// </summary>
        public void LoadConfig()
        {
            LUCM = Config.Bind("General", "LUCM", false, "Adds all landfall assets, but is not shareable to others than UCM v5.0+ users");
            tooltips = Config.Bind("General", "Tooltips", true, "Whether or not tooltips are shown");
            backgroundcolor = Config.Bind("General", "Background Color", bgcolor, "The colors for the background in the UI");
            textcolor = Config.Bind("General", "Text Color", texcolor, "The color of text/images for the UI");
        }

        /// <summary>
        /// Each key is tested with its own if and there is no else, so only the branch whose key
        /// matches runs, and an unknown key does nothing.
        /// </summary>
        public void Buttons(string button)
        {
            // Opens the clothing page, then finds the slot button whose label reads "Head" and
            // calls its OnButtonPressed by name through MonoBehaviour.Invoke, which reaches a
            // method whatever its access level.
            if (button == "head")
            {
                GameObject ge = GameObject.Find("Unit Editor UI");
                ge.GetComponent<UnitEditorUIManager>().NavigateToPage("CLOTHINGLIST");
                UnitEditorManager gm = GameObject.Find("UnitEditorManager").GetComponent<UnitEditorManager>();
                var gd = UnityEngine.Object.FindObjectsOfType<UnitEditorClothingTypeButton>();
                foreach (UnitEditorClothingTypeButton gf in gd)
                {
                    if (gf.name.Text.text == "Head")
                    {
                        gf.Invoke("OnButtonPressed", 0);
                    }
                }
            }
            // The torso, arms, legs and feet branches repeat the head steps and differ only in the
            // label they match.
            if (button == "torso")
            {
                GameObject gg = GameObject.Find("Unit Editor UI");
                gg.GetComponent<UnitEditorUIManager>().NavigateToPage("CLOTHINGLIST");
                UnitEditorManager gh = GameObject.Find("UnitEditorManager").GetComponent<UnitEditorManager>();
                var gi = UnityEngine.Object.FindObjectsOfType<UnitEditorClothingTypeButton>();
                foreach (UnitEditorClothingTypeButton gj in gi)
                {
                    if (gj.name.Text.text == "Torso")
                    {
                        gj.Invoke("OnButtonPressed", 0);
                    }
                }
            }
            if (button == "arms")
            {
                GameObject gk = GameObject.Find("Unit Editor UI");
                gk.GetComponent<UnitEditorUIManager>().NavigateToPage("CLOTHINGLIST");
                UnitEditorManager gl = GameObject.Find("UnitEditorManager").GetComponent<UnitEditorManager>();
                var gn = UnityEngine.Object.FindObjectsOfType<UnitEditorClothingTypeButton>();
                foreach (UnitEditorClothingTypeButton go in gn)
                {
                    if (go.name.Text.text == "Arms")
                    {
                        go.Invoke("OnButtonPressed", 0);
                    }
                }
            }
            if (button == "legs")
            {
                GameObject gp = GameObject.Find("Unit Editor UI");
                gp.GetComponent<UnitEditorUIManager>().NavigateToPage("CLOTHINGLIST");
                UnitEditorManager gq = GameObject.Find("UnitEditorManager").GetComponent<UnitEditorManager>();
                var gr = UnityEngine.Object.FindObjectsOfType<UnitEditorClothingTypeButton>();
                foreach (UnitEditorClothingTypeButton gs in gr)
                {
                    if (gs.name.Text.text == "Legs")
                    {
                        gs.Invoke("OnButtonPressed", 0);
                    }
                }
            }
            if (button == "feet")
            {
                GameObject gt = GameObject.Find("Unit Editor UI");
                gt.GetComponent<UnitEditorUIManager>().NavigateToPage("CLOTHINGLIST");
                UnitEditorManager gu = GameObject.Find("UnitEditorManager").GetComponent<UnitEditorManager>();
                var gv = UnityEngine.Object.FindObjectsOfType<UnitEditorClothingTypeButton>();
                foreach (UnitEditorClothingTypeButton gw in gv)
                {
                    if (gw.name.Text.text == "Feet")
                    {
                        gw.Invoke("OnButtonPressed", 0);
                    }
                }
            }
            // Goes to the clothing page first, then asks the UI manager to swap in the
            // special-ability list.
            if (button == "ability")
            {
                GameObject ch = GameObject.Find("Unit Editor UI");
                ch.GetComponent<UnitEditorUIManager>().NavigateToPage("CLOTHINGLIST");
                ch.GetComponent<UnitEditorUIManager>().ShowSpecialAbilities();
            }
            // int.Parse throws on empty or non-numeric rmability, and an index past the last child
            // of "Combat Moves" throws when GetChild runs.
            if (button == "removeability")
            {
                GameObject ci = GameObject.Find("Combat Moves");
                int u = int.Parse(rmability) + 3;
                (ci.transform.GetChild(u).gameObject.GetComponent<UnitEditorEquipedAbilityCell>()).Invoke("ShowAbility", 0);
            }
            // Walks ClothesAndPropsTab/Content/Clothes, logs the chosen child's name, then invokes
            // CustomizeItem on it. With clothingval "2" the index is 2 + 4 - 2 = 4.
            if (button == "getclothfromname")
            {
                GameObject cj = (GameObject) GameObject.Find("ClothesAndPropsTab").transform.Find("Content").transform.Find("Clothes").gameObject ;
                int v = int.Parse(clothingval) + 4;
                Debug.Log("Herewego");
                Debug.Log(cj.transform.GetChild(v - 2).gameObject.name);
                (cj.transform.GetChild(v - 2).gameObject.GetComponent<UnitEditorEquipedClothingCell>()).Invoke("CustomizeItem", 0);
            }
            if (button == "bypassclothing")
            {
                UnitEditorManager editorManager = GameObject.Find("UnitEditorManager").GetComponent<UnitEditorManager>();
                FieldInfo clothesField = typeof(UnitEditorManager).GetField("equipedClothes", BindingFlags.NonPublic | BindingFlags.Instance);
                var clothes = clothesField.GetValue(editorManager);
                // equipedClothes is private in UnitEditorManager and is reached by reflection;
                // renaming it in the game makes GetField return null and reading it fail.
                CharacterItem firstItem = ((List<UnitEditorManager.EquipedClothingWrapper>) clothes)[0].prop;
                // Equips the first worn item 15 more times, so at least one item must already be
                // worn for index 0 to exist.
                for (int i = 0; i < 15; i++)
                {
                    editorManager.EquipNewProp(firstItem);
                }
            }
            if (button == "LUCM")
            {
                LUCM.Value = !LUCM.Value;
            }
            // Builds the terrain only when none exists; later presses reuse it and only rerun
            // Go(false).
            if (button == "genterrain")
            {
                if (GameObject.Find("Terrain") == null)
                {
                    TerrainData terr = new UnityEngine.TerrainData();
                    // A 512 by 512 by 512 terrain; moving it to (-300, -350, -300) further down
                    // places most of it off to one side and well below the origin.
                    terr.size = new Vector3(512, 512, 512);
                    GameObject tr = Terrain.CreateTerrainGameObject(terr);
                    var p = tr.GetComponent<Terrain>().terrainData;
                    tr.layer = 9;
                    // Borrows the material from the scene's "Plane" object, so this requires a
                    // Plane to be present; it is found even while loadmap keeps it hidden.
                    tr.GetComponent<Terrain>().materialTemplate = Resources.FindObjectsOfTypeAll<MeshRenderer>().First(x => x.gameObject.name == "Plane").materials[0];
                    // Adds the randomizer and gives it a flat curve of 1 from 0 to 1, then points
                    // its non-public terrain field at this terrain's data.
                    tr.AddComponent<RandomizeTerrain>();
                    RandomizeTerrain pp = tr.GetComponent<RandomizeTerrain>();
                    pp.curve = AnimationCurve.Constant(0, 1, 1);
                    // ~BindingFlags.Default sets every flag bit, so the field is found whatever
                    // its access level and whether it is static or instance.
                    Reflection.SetField<RandomizeTerrain>(pp, "terrain", p, ~BindingFlags.Default);
                    // The existence test and these Find calls all rely on the name "Terrain",
                    // which CreateTerrainGameObject gives the new object.
                    GameObject.Find("Terrain").transform.position = new Vector3(-300, -350, -300);
                }
                GameObject.Find("Terrain").GetComponent<RandomizeTerrain>().Go(false);
            }
            // Loads mapname on top of the open scenes instead of replacing them, then hides
            // "Plane"; mapname stays empty until MapDropdown has been used.
            if (button == "loadmap")
            {
                SceneManager.LoadScene(mapname, LoadSceneMode.Additive);
                GameObject.Find("Plane").SetActive(false);
            }
            if (button == "cameranoclip")
            {
                // Sets enabled to the opposite of isActiveAndEnabled, so a component on an
                // inactive object is switched on rather than off.
                FindObjectOfType<CameraMovementCollision>().enabled = !FindObjectOfType<CameraMovementCollision>().isActiveAndEnabled;
            }
            if (button == "freecam")
            {
                FindObjectOfType<MouseLook>().enabled = !FindObjectOfType<MouseLook>().isActiveAndEnabled;
            }
            // Takes the key at currentsong from the song dictionary's key order, the same order
            // Update loaded into the dropdown, so dropdown index n plays the nth key.
            if (button == "playsong")
            {
                MusicHandler ji = ServiceLocator.GetService<MusicHandler>();
                songref = ji.m_songs.Keys.ToArray().ElementAt(currentsong);
                ServiceLocator.GetService<MusicHandler>().PlaySong(songref);
                songoverwrite = true;
            }
            if (button == "playdefaultsong")
            {
                songoverwrite = false;
            }
            // The spawner is cached because FindObjectOfType skips inactive objects, so it could
            // not be found again after this branch has hidden it.
            if (button == "ucspawner")
            {
                if (defaultspawner == null)
                {
                    defaultspawner = FindObjectOfType<UnitEditorSpawnTestEnemies>().gameObject;
                }
                bool lf = (defaultspawner.GetComponent<UnitEditorSpawnTestEnemies>()).gameObject.activeInHierarchy;
                defaultspawner.GetComponent<UnitEditorSpawnTestEnemies>().gameObject.SetActive(!lf);
            }
            // Spawns US random units for the team opposite the editor's current team, then starts
            // the battle once every unit has spawned.
            if (button == "spawnrandom")
            {
                if (ucspawner.options[ucspawner.value].text == "VANILLA")
                {
                    Debug.Log("fire");
                    Team teamt = GameObject.Find("UnitEditorManager").GetComponent<UnitEditorManager>().currentTeam;
                    teamt = TeamUtlity.GetOtherTeam(teamt);
                    Debug.Log("Ice");
                    UnitBlueprint[] unitent = defaultspawner.GetComponent<UnitEditorSpawnTestEnemies>().units;
                    GameObject cameraR = GameObject.Find("UI Camera");
                    // Turns the UI camera half a turn unless its yaw already reads 180, and the
                    // spawn offsets below use the camera's forward and right after that turn.
                    if (cameraR.transform.eulerAngles.y != 180)
                    {
                        cameraR.transform.eulerAngles = new Vector3(cameraR.transform.eulerAngles.x, cameraR.transform.eulerAngles.y + 180, cameraR.transform.eulerAngles.z);
                    }
                    Debug.Log(int.Parse(US));
                    System.Random y = new System.Random();
                    // Each pass picks an index uniformly. With p2 = 3 a unit lands between 10 and
                    // 23 units ahead, and the integer Range puts it between -3 and 2 units
                    // sideways; US "0" spawns none but still enters battle.
                    for (int u = 0; u < int.Parse(US); u++)
                    {
                        int up = y.Next(unitent.Length);
                        UnitBlueprint p1 = unitent[up];
                        Debug.Log("Water");
                        int p2 = UnityEngine.Random.Range(1, 5);
                        p1.Spawn(cameraR.transform.forward * UnityEngine.Random.Range(10f, 20f + p2) + cameraR.transform.right * UnityEngine.Random.Range(-p2, p2), Quaternion.identity, teamt, 1);
                        Debug.Log("Water2");
                        Debug.Log("Air");
                    }
                    ServiceLocator.GetService<GameStateManager>().EnterBattleState();
                }
                if (ucspawner.options[ucspawner.value].text == "UNIT CREATOR")
                {
                    Debug.Log("fire");
                    Team teampr = GameObject.Find("UnitEditorManager").GetComponent<UnitEditorManager>().currentTeam;
                    teampr = TeamUtlity.GetOtherTeam(teampr);
                    Debug.Log("Ice");
                    // The same spawn steps as the VANILLA branch, drawing from the custom-unit
                    // list instead of the spawner's units.
                    UnitBlueprint[] unitpr = LandfallUnitDatabase.GetDatabase().GetCustomUnits(false);
                    GameObject cameraf = GameObject.Find("UI Camera");
                    if (cameraf.transform.eulerAngles.y != 180)
                    {
                        cameraf.transform.eulerAngles = new Vector3(cameraf.transform.eulerAngles.x, cameraf.transform.eulerAngles.y + 180, cameraf.transform.eulerAngles.z);
                    }
                    Debug.Log(int.Parse(US));
                    System.Random yw = new System.Random();
                    for (int ux = 0; ux < int.Parse(US); ux++)
                    {
                        int uw = yw.Next(unitpr.Length);
                        UnitBlueprint p3 = unitpr[uw];
                        Debug.Log("Water");
                        int p4 = UnityEngine.Random.Range(1, 5);
                        p3.Spawn(cameraf.transform.forward * UnityEngine.Random.Range(10f, 20f + p4) + cameraf.transform.right * UnityEngine.Random.Range(-p4, p4), Quaternion.identity, teampr, 1);
                        Debug.Log("Water2");
                        Debug.Log("Air");
                    }
                    ServiceLocator.GetService<GameStateManager>().EnterBattleState();
                }
            }
            // Spawns US copies of a single unit chosen by name, using the same team, camera and
            // placement rules as "spawnrandom".
            if (button == "spawnspec")
            {
                if (ucspawner.options[ucspawner.value].text == "VANILLA")
                {
                    Debug.Log("fire");
                    Team teampe = GameObject.Find("UnitEditorManager").GetComponent<UnitEditorManager>().currentTeam;
                    teampe = TeamUtlity.GetOtherTeam(teampe);
                    Debug.Log("Ice");
                    UnitBlueprint[] unitpe = defaultspawner.GetComponent<UnitEditorSpawnTestEnemies>().units;
                    int uy = 0;
                    // Leaves USID at the last unit whose name contains USN, so the latest match
                    // wins. When nothing matches, USID stays "0", the list's first unit.
                    USID = "0";
                    foreach (UnitBlueprint p5 in unitpe)
                    {
                        if (p5.Entity.Name.Contains(USN))
                        {
                            USID = uy.ToString();
                        }
                        uy++;
                    }
                    GameObject cameraps = GameObject.Find("UI Camera");
                    if (cameraps.transform.eulerAngles.y != 180)
                    {
                        cameraps.transform.eulerAngles = new Vector3(cameraps.transform.eulerAngles.x, cameraps.transform.eulerAngles.y + 180, cameraps.transform.eulerAngles.z);
                    }
                    Debug.Log(int.Parse(US));
                    for (int ve = 0; ve < int.Parse(US); ve++)
                    {
                        // Every copy uses the same USID, so all spawned units are that one
                        // blueprint; only their positions vary.
                        UnitBlueprint p7 = unitpe[int.Parse(USID)];
                        int p8 = UnityEngine.Random.Range(1, 5);
                        p7.Spawn(cameraps.transform.forward * UnityEngine.Random.Range(10f, 20f + p8) + cameraps.transform.right * UnityEngine.Random.Range(-p8, p8), Quaternion.identity, teampe, 1);
                    }
                    ServiceLocator.GetService<GameStateManager>().EnterBattleState();
                }
                if (ucspawner.options[ucspawner.value].text == "UNIT CREATOR")
                {
                    Debug.Log("fire");
                    Team teamps = GameObject.Find("UnitEditorManager").GetComponent<UnitEditorManager>().currentTeam;
                    teamps = TeamUtlity.GetOtherTeam(teamps);
                    Debug.Log("Ice");
                    UnitBlueprint[] unitps = LandfallUnitDatabase.GetDatabase().GetCustomUnits(false);
                    int um = 0;
                    // Same name-match rule as the vanilla branch: the last match wins and the
                    // first unit is used when none match.
                    USID = "0";
                    foreach (var p9 in unitps)
                    {
                        if (p9.Entity.Name.Contains(USN))
                        {
                            USID = um.ToString();
                        }
                        um++;

                    }
                    GameObject cameraA = GameObject.Find("UI Camera");
                    if (cameraA.transform.eulerAngles.y != 180)
                    {
                        cameraA.transform.eulerAngles = new Vector3(cameraA.transform.eulerAngles.x, cameraA.transform.eulerAngles.y + 180, cameraA.transform.eulerAngles.z);
                    }
                    Debug.Log(int.Parse(US));
                    for (int uxd = 0; uxd < int.Parse(US); uxd++)
                    {
                        UnitBlueprint p11 = unitps[int.Parse(USID)];
                        int p12 = UnityEngine.Random.Range(1, 5);
                        p11.Spawn(cameraA.transform.forward * UnityEngine.Random.Range(10f, 20f + p12) + cameraA.transform.right * UnityEngine.Random.Range(-p12, p12), Quaternion.identity, teamps, 1);
                    }
                    ServiceLocator.GetService<GameStateManager>().EnterBattleState();
                }
            }
            // These six buttons only choose which axis the next slider move writes; they change no
            // value themselves.
            if (button == "xscale")
            {
                selectedslider = "xscale";
            }
            if (button == "yscale")
            {
                selectedslider = "yscale";
            }
            if (button == "zscale")
            {
                selectedslider = "zscale";
            }
            if (button == "xpos")
            {
                selectedslider2 = "xpos";
            }
            if (button == "ypos")
            {
                selectedslider2 = "ypos";
            }
            if (button == "zpos")
            {
                selectedslider2 = "zpos";
            }
            // Turning it off stops the per-frame writes but leaves Time.timeScale at the last
            // value written.
            if (button == "togglespeed")
            {
                forcetimet = !forcetimet;
            }
            if (button == "tooltiptoggle")
            {
                tooltips.Value = !tooltips.Value;
            }
            // Images get the background default first and text the text default second, and both
            // SetAll calls also save the colors to config.
            if (button == "resetui")
            {
                currentcolor = bgcolor;
                instance.SetAllImages();
                currentcolor = texcolor;
                instance.SetAllText();
            }
            // Replaces the editor's base list with a single entry built from the first base's
            // blueprint. The entry is renamed to custombase and points at the base prefab whose
            // Entity.Name matches.
            if (button == "UpdateCustom")
            {
                foreach (var gameObject in baselist)
                {
                    if (gameObject.GetComponent<Unit>().Entity.Name == custombase)
                    {
                        UnitEditorManager editorManager = GameObject.Find("UnitEditorManager").GetComponent<UnitEditorManager>();
                        // After a match has replaced UnitBases, a later match reads the new single
                        // entry here, so when several prefabs share the name the last one wins.
                        var firstBase = editorManager.UnitBases[0];
                        UnitBlueprint blueprint = new UnitBlueprint(firstBase.UnitBaseBlueprint);
                        // The voice bundle is assigned explicitly from the first base's blueprint.
                        blueprint.voiceBundle = firstBase.UnitBaseBlueprint.voiceBundle;
                        List<UnitEditorManager.UnitBaseWrapper> newBases = new List<UnitEditorManager.UnitBaseWrapper>();
                        UnitEditorManager.UnitBaseWrapper newBase = new UnitEditorManager.UnitBaseWrapper();
                        newBase.BaseDisplayName = custombase;
                        newBase.BaseIcon = firstBase.BaseIcon;
                        newBase.UnitBaseBlueprint = blueprint;
                        newBase.UnitBaseRestriction = CharacterItem.UnitBaseRestrictions.None;
                        newBase.UnitBaseBlueprint.UnitBase = gameObject;
                        newBases.Add(newBase);
                        GameObject.Find("UnitEditorManager").GetComponent<UnitEditorManager>().UnitBases = newBases.ToArray();
                        GameObject.Find("UnitEditorManager").GetComponent<UnitEditorManager>().UIManager.InitlizeUnitBaseButtons(newBases.ToArray());
                    }
                }
            }
            // Gathers the CharacterItem under each weapon prefab and equips one at random. Only
            // randomizeramount 1 means main hand, so 2 or 0 equips to the off hand.
            if (button == "randomweapon")
            {
                UnitEditorManager editorManager = GameObject.Find("UnitEditorManager").GetComponent<UnitEditorManager>();
                var weaplist = LandfallUnitDatabase.GetDatabase().WeaponList;
                List<CharacterItem> weapons = new List<CharacterItem>();
                foreach (GameObject gameObject in weaplist)
                {
                    weapons.Add(gameObject.GetComponentInChildren<CharacterItem>());
                }
                bool mainHand;
                if (randomizeramount == 1)
                {
                    mainHand = true;
                }
                else
                {
                    mainHand = false;
                }
                Debug.Log(mainHand);
                CharacterItem weapon = weapons[rand.Next(weapons.Count)];
                editorManager.SpawnWeapon(weapon, mainHand);
            }
            // Reads the non-public mainHandWeapon or offhandWeapon by reflection and colors
            // submesh submeshindex with one random palette color. Here 2 picks the main hand,
            // unlike "randomweapon".
            if (button == "randomweaponcolor")
            {
                var colors = LandfallUnitDatabase.GetDatabase().colorPalette.Colors;
                ColorPaletteData color = colors[rand.Next(colors.Length)];
                UnitEditorManager editorManager = GameObject.Find("UnitEditorManager").GetComponent<UnitEditorManager>();
                UnitEditorManager.EquipedWeaponWrapper weapon = null;
                if (randomizeramount > 0)
                {
                    Debug.Log(true);
                    weapon = (UnitEditorManager.EquipedWeaponWrapper) typeof(UnitEditorManager).GetField("mainHandWeapon", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(editorManager);
                }
                else
                {
                    Debug.Log(false);
                    weapon = (UnitEditorManager.EquipedWeaponWrapper) typeof(UnitEditorManager).GetField("offhandWeapon", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(editorManager);
                }
                editorManager.ColorProp(weapon, submeshindex, color);
            }
            // The hand rule is the same as in "randomweapon": 1 means main hand and anything else
            // off hand.
            if (button == "randomprojectile")
            {
                UnitEditorManager editorManager = GameObject.Find("UnitEditorManager").GetComponent<UnitEditorManager>();
                var proj = LandfallUnitDatabase.GetDatabase().GetProjectiles();
                bool mainHand;
                if (randomizeramount == 1)
                {
                    mainHand = true;
                }
                else
                {
                    mainHand = false;
                }
                Debug.Log(mainHand);
                var projectile = proj[rand.Next(proj.Length)];
                editorManager.EquipProjectile(projectile, mainHand);
            }
            // Each of the randomizeramount picks is independent, so the same item can be drawn
            // twice, and an amount of 0 or less equips nothing.
            if (button == "randomclothing")
            {
                UnitEditorManager editorManager = GameObject.Find("UnitEditorManager").GetComponent<UnitEditorManager>();
                var proplist = LandfallUnitDatabase.GetDatabase().CharacterPropList;
                List<CharacterItem> clothing = new List<CharacterItem>();
                foreach (GameObject gameObject in proplist)
                {
                    clothing.Add(gameObject.GetComponentInChildren<CharacterItem>());
                }
                for (int i = 0; i < randomizeramount; i++)
                {
                    CharacterItem item = clothing[rand.Next(clothing.Count)];
                    editorManager.EquipNewProp(item);
                }
            }
            if (button == "randomclothingcolor")
            {
                // One palette color is drawn per press and applied to a single worn item.
                var colors = LandfallUnitDatabase.GetDatabase().colorPalette.Colors;
                ColorPaletteData color = colors[rand.Next(colors.Length)];
                UnitEditorManager editorManager = GameObject.Find("UnitEditorManager").GetComponent<UnitEditorManager>();
                var clothes = (List<UnitEditorManager.EquipedClothingWrapper>) typeof(UnitEditorManager).GetField("equipedClothes", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(editorManager);
                // Here randomizeramount is the worn item's number, so 1 is the first item; an
                // amount past the worn count throws.
                editorManager.ColorProp(clothes[randomizeramount - 1], submeshindex, color);
            }
            // Equips randomizeramount abilities drawn independently from the combat move list, so
            // repeats are possible.
            if (button == "randomability")
            {
                UnitEditorManager editorManager = GameObject.Find("UnitEditorManager").GetComponent<UnitEditorManager>();
                var movelist = LandfallUnitDatabase.GetDatabase().CombatMoveList;
                List<SpecialAbility> abilities = new List<SpecialAbility>();
                foreach (GameObject gameObject in movelist)
                {
                    abilities.Add(gameObject.GetComponentInChildren<SpecialAbility>());
                }
                for (int i = 0; i < randomizeramount; i++)
                {
                    SpecialAbility ability = abilities[rand.Next(abilities.Count)];
                    editorManager.EquipNewAbility(ability);
                }
            }
            // CLOTHING uses the editor's own ClearClothes. ABILITIES swaps the non-public
            // equipedAbilities list for an empty one, then clears the ability UI so the display
            // matches the data.
            if (button == "removeall")
            {
                Debug.Log(selectedrandomizer);
                UnitEditorManager editorManager = GameObject.Find("UnitEditorManager").GetComponent<UnitEditorManager>();
                if (selectedrandomizer == "CLOTHING")
                {
                    editorManager.ClearClothes();
                }
                if (selectedrandomizer == "ABILITIES")
                {
                    FieldInfo abilitiesField = typeof(UnitEditorManager).GetField("equipedAbilities", BindingFlags.Instance | BindingFlags.NonPublic);
                    abilitiesField.SetValue(editorManager, new List<UnitEditorManager.EquipedSpecialAbility>());
                    editorManager.UIManager.RemoveAllAbilityUI();

                }
            }
        }

        /// <summary>
        /// Routes by the field's GameObject name. Float fields ignore text that fails to parse,
        /// while the two randomizer fields use int.Parse and throw on empty or non-integer text.
        /// </summary>
        public void InputField(InputField value)
        {
            if (value.gameObject.name == "gsminfield")
            {
                if (float.TryParse(value.text, out float b))
                {
                    // Finds "Speed-Slider" among the field's siblings, so the min and max fields
                    // must share a parent with that slider.
                    value.transform.parent.Find("Speed-Slider").GetComponent<Slider>().minValue = b;
                }
            }
            if (value.gameObject.name == "gsmaxfield")
            {
                if (float.TryParse(value.text, out float bb))
                {
                    value.transform.parent.Find("Speed-Slider").GetComponent<Slider>().maxValue = bb;
                }
            }
            if (value.gameObject.name == "gsspef")
            {
                // Copied without parsing; the frame methods parse it later and keep the old speed
                // when it fails.
                gamespeed.text = value.text;
            }
            if (value.gameObject.name == "EDITCLOTHFIELD")
            {
                clothingval = value.text;
            }
            if (value.gameObject.name == "EDITABILTIYFIELD")
            {
                rmability = value.text;
            }
            if (value.gameObject.name == "UNITNAMEFIELD")
            {
                USN = value.text;
            }
            if (value.gameObject.name == "UNITAMOUNTFIELD")
            {
                US = value.text;
            }
            // The six prop fields each set one component of size or position, then call
            // UpdateProps at once so the worn prop follows the typed value.
            if (value.gameObject.name == "XPROP")
            {
                if (float.TryParse(value.text, out float bb))
                {
                    size.x = bb;
                    UpdateProps();
                }
            }
            if (value.gameObject.name == "YPROP")
            {
                if (float.TryParse(value.text, out float bb))
                {
                    size.y = bb;
                    UpdateProps();
                }
            }
            if (value.gameObject.name == "ZPROP")
            {
                if (float.TryParse(value.text, out float bb))
                {
                    size.z = bb;
                    UpdateProps();
                }
            }
            if (value.gameObject.name == "XPOS")
            {
                if (float.TryParse(value.text, out float bb))
                {
                    position.x = bb;
                    UpdateProps();
                }
            }
            if (value.gameObject.name == "YPOS")
            {
                if (float.TryParse(value.text, out float bb))
                {
                    position.y = bb;
                    UpdateProps();
                }
            }
            if (value.gameObject.name == "ZPOS")
            {
                if (float.TryParse(value.text, out float bb))
                {
                    position.z = bb;
                    UpdateProps();
                }
            }
            // These four fields change the Prop-Slider and PositionSlider ranges found among their
            // siblings, not the prop itself.
            if (value.gameObject.name == "minfieldprop")
            {
                if (float.TryParse(value.text, out float b))
                {
                    value.transform.parent.Find("Prop-Slider").GetComponent<Slider>().minValue = b;
                }
            }
            if (value.gameObject.name == "maxfieldprop")
            {
                if (float.TryParse(value.text, out float bb))
                {
                    value.transform.parent.Find("Prop-Slider").GetComponent<Slider>().maxValue = bb;
                }
            }
            if (value.gameObject.name == "minfieldpos")
            {
                if (float.TryParse(value.text, out float b))
                {
                    value.transform.parent.Find("PositionSlider").GetComponent<Slider>().minValue = b;
                }
            }
            if (value.gameObject.name == "maxfieldpos")
            {
                if (float.TryParse(value.text, out float bb))
                {
                    value.transform.parent.Find("PositionSlider").GetComponent<Slider>().maxValue = bb;
                }
            }
            if (value.gameObject.name == "randomizerfield")
            {
                randomizeramount = int.Parse(value.text);
            }
            if (value.gameObject.name == "randomizerfield2")
            {
                submeshindex = int.Parse(value.text);
            }
        }

        /// <summary>
        /// The speed slider's value is rounded to two places away from zero before display, so
        /// 1.5678 shows as "1.57".
        /// </summary>
        public void InputSlider(Slider value)
        {
            if (value.gameObject.name == "Speed-Slider")
            {
                gamespeed.text = System.Math.Round(value.value, 2, System.MidpointRounding.AwayFromZero).ToString();
            }
            // Writes the slider value into whichever scale axis selectedslider names, then
            // refreshes labels and the prop.
            if (value.gameObject.name == "Prop-Slider")
            {
                if (selectedslider == "xscale")
                {
                    size.x = value.value;
                }
                if (selectedslider == "yscale")
                {
                    size.y = value.value;
                }
                if (selectedslider == "zscale")
                {
                    size.z = value.value;
                }
                UpdateProps();
            }
            // The same steps for position, driven by selectedslider2.
            if (value.gameObject.name == "PositionSlider")
            {
                if (selectedslider2 == "xpos")
                {
                    position.x = value.value;
                }
                if (selectedslider2 == "ypos")
                {
                    position.y = value.value;
                }
                if (selectedslider2 == "zpos")
                {
                    position.z = value.value;
                }
                UpdateProps();
            }
        }

        public void Dropdown(Dropdown value)
        {
            if (value.gameObject.name == "MapDropdown")
            {
                // Reads the option text from the maps field using the event dropdown's index, so
                // the two are expected to be the same control.
                mapname = maps.options[value.value].text;
            }
            if (value.gameObject.name == "songlist")
            {
                currentsong = value.value;
            }
            if (value.gameObject.name == "RandomizerDropdown")
            {
                selectedrandomizer = value.options[value.value].text;
            }
            if (value.gameObject.name == "custombasedropdown")
            {
                // Stored in the static custombase that "UpdateCustom" compares with unit names.
                custombase = value.options[value.value].text;
            }
        }

        /// <summary>
        /// Lower-cases each child name before testing, so any "specific" child of GAMESPEED is
        /// hidden while the toggle is on and shown while it is off.
        /// </summary>
        public void InputToggle(bool Bool)
        {
            foreach (Transform gameObject in GAMESPEED)
            {
                if (gameObject.name.ToLower().Contains("specific"))
                {
                    gameObject.gameObject.SetActive(!Bool);
                }
            }
        }

        public void InputToggle2(bool Bool)
        {
            Spef.SetActive(!Bool);
            Slid.SetActive(Bool);
        }

        public void AdjustClosedWindow(Toggle toggle)
        {
            // Setting isOn on a Toggle fires its onValueChanged listeners when the value changes.
            toggle.isOn = false;
        }

        /// <summary>
        /// Minimizing moves Minbutton to x = -0.6 and hides every direct child of UI except
        /// Minbutton, matched by name. It also unchecks "Minimized1" and every Toggle under UI
        /// whose name contains "TOGGLE", inactive ones included.
        /// </summary>
        public void MoveTo(bool Bool)
        {
            if (Bool == false)
            {
                Minbutton.position = new Vector3(-0.600f, Minbutton.position.y, 0);
                foreach (Transform gameObject in UI)
                {
                    if (gameObject.name != Minbutton.name)
                    {
                        if (gameObject.name == "Minimized1")
                        {
                            gameObject.GetComponent<Toggle>().isOn = false;
                        }
                        gameObject.gameObject.SetActive(false);
                    }
                }
                // GetComponentsInChildren with true includes inactive objects and the UI transform
                // itself.
                foreach (Transform gameObject in UI.GetComponentsInChildren(typeof(Transform), true))
                {
                    if (gameObject.name.Contains("TOGGLE"))
                    {
                        gameObject.GetComponent<Toggle>().isOn = false;
                    }
                }
            }
            if (Bool == true)
            {
                // Restoring only moves the button to x = 90; the children hidden above are not
                // reactivated here.
                Minbutton.position = new Vector3(90, Minbutton.position.y, 0);
            }
        }

        /// <summary>
        /// The editor always shows tips. A build shows them only when the Tooltips config entry is
        /// on.
        /// </summary>
        public void LoadTooltip(string tooltip)
        {
            bool toggle = true;
            if (Application.isEditor)
            {
                toggle = true;
            }
            else
            {
                toggle = tooltips.Value;
            }
            if (toggle)
            {
                tipobj.SetActive(true);
                // A counter runs over every character. At the 31st character a break becomes
                // pending and counting restarts, then a newline goes in before the next space, so
                // a long word with no space after it is never broken.
                int o = 0;
                List<char> t = new List<char>();
                bool p = false;
                foreach (var character in tooltip)
                {
                    o++;
                    if (o > 30)
                    {
                        o = 0;
                        p = true;
                    }
                    if (p && character == ' ')
                    {
                        p = false;
                        t.Add('\n');
                    }
                    t.Add(character);
                }
                tipobj.GetComponentInChildren<Text>().text = new string(t.ToArray());
                // Forces the layout to rebuild now so the panel fits the new text in this frame.
                LayoutRebuilder.ForceRebuildLayoutImmediate(tipobj.GetComponent<RectTransform>());
            }
        }

        /// <summary>
        /// Both paths end with the panel hidden, including when tooltips were switched off while a
        /// tip was showing.
        /// </summary>
        public void unLoadTooltip()
        {
            bool toggle = true;
            if (!Application.isEditor)
            {
                toggle = tooltips.Value;
            }
            if (toggle)
            {
                tipobj.SetActive(false);
            }
            else
            {
                if (tipobj.activeSelf)
                {
                    tipobj.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Saves currentcolor as the background config value, then paints every Image under the UI,
        /// inactive ones included, except the exclusions.
        /// </summary>
        public void SetAllImages()
        {
            GameObject t = GameObject.Find("UCMUI(Clone)");
            Image[] o = t.GetComponentsInChildren<Image>(true);
            backgroundcolor.Value = currentcolor;
            foreach (Image temp in o)
            {
                if (!exclusions.Contains(temp))
                {
                    temp.color = currentcolor;
                }
            }
        }

        /// <summary>
        /// Saves currentcolor as the text config value, then paints every Text under the UI and the
        /// excluded images with it.
        /// </summary>
        public void SetAllText()
        {
            GameObject t = GameObject.Find("UCMUI(Clone)");
            Text[] text = t.GetComponentsInChildren<Text>(true);
            textcolor.Value = currentcolor;
            foreach (Text temp in text)
            {
                temp.color = currentcolor;
            }
            foreach (Image temp in exclusions)
            {
                temp.color = currentcolor;
            }
        }

        /// <summary>
        /// Must run after LoadConfig, because the config entries are read here; in the editor they
        /// stay unbound, so Awake skips it there.
        /// </summary>
        public static void SetupUIColors()
        {
            // FirstOrDefault returns null when no Toggle is named "LUCM", so the UI must contain
            // one for this line to succeed.
            if (LUCM.Value)
            {
                UnityEngine.GameObject.Find("UCMUI(Clone)").GetComponentsInChildren<Toggle>(true).FirstOrDefault(x => x.gameObject.name == "LUCM").isOn = true;
            }
            instance.currentcolor = backgroundcolor.Value;
            instance.SetAllImages();
            instance.currentcolor = textcolor.Value;
            instance.SetAllText();
        }

        public void Groovy()
        {
            AS.Play();
        }

        /// <summary>
        /// The text argument only picks axes: a label containing "X: " rewrites both X position
        /// labels and both X scale labels. Each value is rounded to two places away from zero and
        /// round-tripped through a string, so 0.125 shows as "0.13".
        /// </summary>
        public void CalculateText(string text, Vector3 pos, Vector3 scale)
        {
            var truncatedValuex = float.Parse(System.Math.Round(pos.x, 2, System.MidpointRounding.AwayFromZero).ToString());
            var truncatedValuextruncatedValuex = float.Parse(System.Math.Round(scale.x, 2, System.MidpointRounding.AwayFromZero).ToString());
            var truncatedValuey = float.Parse(System.Math.Round(pos.y, 2, System.MidpointRounding.AwayFromZero).ToString());
            var truncatedValueytruncatedValuex = float.Parse(System.Math.Round(scale.y, 2, System.MidpointRounding.AwayFromZero).ToString());
            var truncatedValuez = float.Parse(System.Math.Round(pos.z, 2, System.MidpointRounding.AwayFromZero).ToString());
            var truncatedValueztruncatedValuex = float.Parse(System.Math.Round(scale.z, 2, System.MidpointRounding.AwayFromZero).ToString());
            if (text.Contains("X: "))
            {
                posx.text = "X: " + truncatedValuex.ToString();
                posx1.text = "X: " + truncatedValuex.ToString();
                scalex.text = "X: " + truncatedValuextruncatedValuex.ToString();
                scalex1.text = "X: " + truncatedValuextruncatedValuex.ToString();
            }
            if (text.Contains("Y: "))
            {
                posy.text = "Y: " + truncatedValuey.ToString();
                posy1.text = "Y: " + truncatedValuey.ToString();
                scaley.text = "Y: " + truncatedValueytruncatedValuex.ToString();
                scaley1.text = "Y: " + truncatedValueytruncatedValuex.ToString();
            }
            if (text.Contains("Z: "))
            {
                posz.text = "Z: " + truncatedValuez.ToString();
                posz1.text = "Z: " + truncatedValuez.ToString();
                scalez.text = "Z: " + truncatedValueztruncatedValuex.ToString();
                scalez1.text = "Z: " + truncatedValueztruncatedValuex.ToString();
            }
        }

        /// <summary>
        /// Each label's own text selects its axis, so as long as the labels keep their prefixes,
        /// these calls refresh every axis in both sets.
        /// </summary>
        public void UpdateProps()
        {
            CalculateText(posx.text, position, size);
            CalculateText(posy.text, position, size);
            CalculateText(posz.text, position, size);
            CalculateText(posx1.text, position, size);
            CalculateText(posy1.text, position, size);
            CalculateText(posz1.text, position, size);
            CalculateText(scalex.text, position, size);
            CalculateText(scaley.text, position, size);
            CalculateText(scalez.text, position, size);
            CalculateText(scalex1.text, position, size);
            CalculateText(scaley1.text, position, size);
            CalculateText(scalez1.text, position, size);
            var t = GameObject.Find("UnitEditorManager");
            var t1 = t.GetComponent<UnitEditorManager>();
            Type t2 = typeof(UnitEditorManager);
            FieldInfo t3 = t2.GetField("equipedClothes", BindingFlags.NonPublic | BindingFlags.Instance);
            var t4 = t3.GetValue(t1);
            var t5 = (List<UnitEditorManager.EquipedClothingWrapper>)t4;
            UnitBlueprint t6 = (UnitBlueprint)typeof(UnitEditorManager).GetMethod(
                "GetBlueprint", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(t.GetComponent<UnitEditorManager>(),
                null);
            // Counts blueprint props from 1 and keeps the last one whose name equals the dropdown
            // text. With props [Hat, Cape, Hat] and "Hat" selected, propindex becomes "3" and
            // t5[2] is used.
            int t7 = 1;
            foreach (var temp in t6.m_props)
            {
                if (((CharacterItem)temp.GetComponent<PropItem>()).Entity.Name == props.options[props.value].text)
                {
                    propindex = t7.ToString();
                }
                t7++;
            }
            // The blueprint index is reused on the worn-clothes list, which assumes both lists
            // share an order and that at least propindex items are worn.
            CharacterItem t8 = t5[int.Parse(propindex) - 1].spawnedProp;
            PropItemData t9 = t5[int.Parse(propindex) - 1].propData;
            Debug.Log(t8.name);
            // The values go on the live prop's transform for display and into both the spawned
            // prop's PropData and the wrapper's propData so the offset and scale are kept.
            t8.transform.localScale = size;
            Vector3 positionoffset = new Vector3();
            positionoffset.x = position.x;
            positionoffset.y = position.y;
            positionoffset.z = position.z;
            t8.transform.localPosition = positionoffset;
            t8.PropData.m_positionOffset = positionoffset;
            t9.m_scale = size;
            t9.m_positionOffset = position;
        }

        /// <summary>
        /// Clears the dropdown and resets its selection before refilling it in blueprint order, the
        /// order UpdateProps counts in.
        /// </summary>
        public void LoadProps()
        {
            Debug.Log("o");
            props.ClearOptions();
            Debug.Log("o1");
            props.value = 0;
            Debug.Log("o2");
            var t = GameObject.Find("UnitEditorManager");
            Debug.Log("o3");
            Type t2 = typeof(UnitEditorManager);
            Debug.Log("o4");
            var t3 = t2.GetMethod(
                "GetBlueprint", BindingFlags.Instance | BindingFlags.NonPublic);
            Debug.Log("o5");
            var t4 = t.GetComponent<UnitEditorManager>();
            UnitBlueprint t5 = (UnitBlueprint)t3.Invoke(t4, null);
            Debug.Log("o6");
            List<string> t6 = new List<string>();
            Debug.Log("o7");
            foreach (GameObject t7 in t5.m_props)
            {
                Debug.Log("o8");
                t6.Add(((CharacterItem)t7.GetComponent<PropItem>()).Entity.Name);
            }
            Debug.Log("o9");
            props.AddOptions(t6);
        }

        public void Update()
        {
            // Exceptions from the music service are swallowed, leaving loadedsongs false so the
            // next frame tries again.
            if (!loadedsongs)
            {
                try
                {
                    songs.ClearOptions();
                    songs.AddOptions(ServiceLocator.GetService<MusicHandler>().m_songs.Keys.ToList());
                    loadedsongs = true;
                }
                catch
                {

                }
            }
            if (forcetimet)
            {
                if (float.TryParse(gamespeed.text, out float b))
                {
                    forcetime = b;
                }
                Time.timeScale = forcetime;
            }
            // These early returns skip only the color preview; the time scale above has already
            // been applied this frame.
            if (red == null)
            {
                return;
            }
            if (green == null)
            {
                return;
            }
            if (blue == null)
            {
                return;
            }
            if (red.text == "")
            {
                return;
            }
            if (green.text == "")
            {
                return;
            }
            if (blue.text == "")
            {
                return;
            }
            // A channel that fails to parse falls back to 1, so it shows as 1/255 rather than
            // full. With 255, 128 and 0 the color is roughly (1, 0.5, 0).
            if (!float.TryParse(red.text, out float bb))
            {
                bb = 1;
            }
            if (!float.TryParse(green.text, out float bc))
            {
                bc = 1;
            }
            if (!float.TryParse(blue.text, out float bd))
            {
                bd = 1;
            }
            currentcolor = new Color(bb / 255, bc / 255, bd / 255);
            (AS.gameObject.GetComponent<Image>()).color = currentcolor;
        }

        /// <summary>
        /// The same forced-speed step as in Update; repeating it in LateUpdate and FixedUpdate
        /// writes the scale again at each of those points in the frame.
        /// </summary>
        public void LateUpdate()
        {
            if (forcetimet)
            {
                if (float.TryParse(gamespeed.text, out float b))
                {
                    forcetime = b;
                }
                Time.timeScale = forcetime;
            }
        }

        public void FixedUpdate()
        {
            if (forcetimet)
            {
                if (float.TryParse(gamespeed.text, out float b))
                {
                    forcetime = b;
                }
                Time.timeScale = forcetime;
            }
        }

        /// <summary>
        /// Base name that "UpdateCustom" compares with Unit.Entity.Name; written by the
        /// custombasedropdown.
        /// </summary>
        public static string custombase = "";
    }
}
