// Stand-in for the game's content and scenes: a small set of unit bases, items, projectiles,
// voices, songs, units, saved custom units and a saved faction, made in code, and the scenes of
// the build list. Not the game: invented content, enough for every path the plugin takes.
using System.Collections.Generic;
using System.Linq;
using Landfall.TABS;
using Landfall.TABS.GameState;
using Landfall.TABS.UnitEditor;
using Landfall.TABS.Workshop;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class GameContent
{
    static int nextGuid = 100;

    static T Item<T>(string objectName, string entityName, Vector3? scale = null) where T : Component
    {
        GameObject go = Engine.NewAsset(objectName);
        go.transform.localScale = scale ?? Vector3.one;
        T c = go.AddComponent<T>();
        var entity = new DatabaseEntity { Name = entityName, GUID = new DatabaseID(0, nextGuid++) };
        if (c is CharacterItem item) item.Entity = entity;
        if (c is ProjectileEntity projectile) projectile.Entity = entity;
        if (c is Unit unit) unit.Entity = entity;
        return c;
    }

    static PropItem Prop(string name, string type, float scale = 1)
    {
        var prop = Item<PropItem>(name, name, new Vector3(scale, scale, scale));
        prop.clothingType = type;
        return prop;
    }

    static GameObject Make(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        return go;
    }

    /// <summary>Makes the content, registers the services and the scenes; MainMenu comes first.</summary>
    public static void Load()
    {
        var db = new LandfallUnitDatabase { name = "Landfall Unit Database" };
        Engine.ResourceObjects[db.name] = db;
        db.UnitBases.AddRange(new[] { "Humanoid", "Halfling", "Giant" }.Select(n => Item<Unit>(n, n).gameObject));
        Localizer.English["Dodge"] = "Dodge";
        Localizer.English["ABILITY_BLANK"] = "";
        db.Fill(new[] { "Sword", "Bow", "Spear" }.Select(n => Item<WeaponItem>(n, n).gameObject),
            new[] { Prop("Cool Hat", "Head"), Prop("Big Hat", "Head", 1.5f), Prop("Tunic", "Torso"), Prop("Bracers", "Arms"), Prop("Trousers", "Legs"), Prop("Boots", "Feet") }.Select(p => p.gameObject),
            new[] { Item<SpecialAbility>("Dodge", "Dodge"), Item<SpecialAbility>("Charge", "Charge"), Item<SpecialAbility>("Nameless Move", ""), Item<SpecialAbility>("Blank Move", "ABILITY_BLANK") }.Select(a => a.gameObject),
            new[] { Item<ProjectileEntity>("Arrow", "Arrow"), Item<ProjectileEntity>("Boulder", "Boulder"), Item<ProjectileEntity>("Arrow 2", "Arrow"), Item<ProjectileEntity>("LaserBolt", "Laser Bolt") }.Select(p => p.gameObject));
        // Loaded with the game but in none of the database lists.
        Item<WeaponItem>("Hidden Axe", "Hidden Axe");
        Prop("Secret Cape", "Torso");
        Item<SpecialAbility>("Teleport", "Teleport");
        Item<ProjectileEntity>("Arrow", "Old Arrow");
        Item<ProjectileEntity>("Tesla Spark", "Spark");
        Item<ProjectileEntity>("Cannonball", "Cannonball");
        Item<ProjectileEntity>("Dart", null);
        db.Voices.AddRange(new[] { "Knight Voice", "Viking Voice" }.Select(n => new VoiceBundle { name = n, Entity = new DatabaseEntity { Name = n, GUID = new DatabaseID(0, nextGuid++) } }));
        db.colorPalette.Colors = new[] { ("Red", new Color(1, 0, 0)), ("Green", new Color(0, 1, 0)), ("Gold", new Color(1, 0.8f, 0)) }
            .Select(c => new ColorPaletteData { m_name = c.Item1, m_color = c.Item2 }).ToArray();
        var units = new[] { ("Thor", "Giant"), ("Squire", "Humanoid"), ("Archer", "Humanoid"), ("Viking", "Humanoid") }.Select(u => new UnitBlueprint
        {
            Entity = new DatabaseEntity { Name = u.Item1, GUID = new DatabaseID(0, nextGuid++) },
            UnitBase = db.UnitBases.First(b => b.name == u.Item2),
            voiceBundle = db.Voices[0],
        }).ToArray();
        foreach (UnitBlueprint unit in units) db.AddUnit(unit);

        var loader = new CustomContentLoaderModIO();
        loader.SavedUnits.AddRange(new[] { "Custom Thor;Giant;Cool Hat;Secret Cape", "Big Squire;Humanoid;Big Hat" });
        loader.SavedFactions.Add(new SerializedFaction { ID = new DatabaseID(1, 1), name = "My Faction", units = new[] { units[0].Entity.GUID, new DatabaseID(1, 999), units[2].Entity.GUID } });
        var music = new MusicHandler();
        foreach (string song in new[] { "Menu", "Editor", "Farmland", "Hills", "Battle" }) music.m_songs[song] = song + " Theme";
        ServiceLocator.RegisterService(loader);
        ServiceLocator.RegisterService(music);
        ServiceLocator.RegisterService(new GameStateManager());

        Scene("MainMenu", () => { Make("Menu"); loader.QuickRefresh(WorkshopContentType.Undefined, null); });
        Scene("UnitCreator", () => Editor(units));
        Scene("Farmland", () => Make("Farm"));
        Scene("Hills", () =>
        {
            Make("Hill");
            var spawner = Make("Spawner").AddComponent<CameraSpawnObject>();
            spawner.objectsToSpawn = new[] { db.GetProjectiles()[1].gameObject };
            spawner.soundToPlay = new[] { "Boulder" };
        });
    }

    /// <summary>A scene of the build list; as it loads the game resets the speed and asks for the scene's song.</summary>
    static void Scene(string name, System.Action build)
    {
        Engine.BuildScenes.Add(name);
        Engine.SceneBuilders[name] = () =>
        {
            build();
            Time.timeScale = 1;
            ServiceLocator.GetService<MusicHandler>().PlaySong(name == "MainMenu" ? "Menu" : name == "UnitCreator" ? "Editor" : name);
        };
    }

    static void Editor(UnitBlueprint[] units)
    {
        Make("UnitEditorManager").AddComponent<UnitEditorManager>();
        Transform ui = Make("Unit Editor UI").transform;
        ui.gameObject.AddComponent<UnitEditorUIManager>();
        Transform types = Make("ClothingTypes", ui).transform;
        foreach (string type in new[] { "Head", "Torso", "Arms", "Legs", "Feet", "Weapons" })
        {
            GameObject button = Make(type + " Type", types);
            var label = button.AddComponent<LocalizeText>();
            label.Text = button.AddComponent<TextMeshProUGUI>();
            label.Text.text = type;
            var typeButton = button.AddComponent<UnitEditorClothingTypeButton>();
            typeButton.name = label;
            typeButton.clothingType = type;
        }
        Make("ItemList", ui);
        Transform clothes = Make("Clothes", Make("Content", Make("ClothesAndPropsTab", ui).transform).transform).transform;
        foreach (string header in new[] { "Clothes Title", "Weapon Slots", "Divider" }) Make(header, clothes);
        Transform moves = Make("Combat Moves", ui).transform;
        foreach (string header in new[] { "Moves Title", "Slot A", "Slot B", "Divider" }) Make(header, moves);
        Make("Unit");
        Make("Units");
        Make("Plane").AddComponent<MeshRenderer>().materials = new[] { new Material { name = "Ground" } };
        Make("UI Camera");
        GameObject camera = Make("Main Camera");
        camera.AddComponent<CameraMovementCollision>();
        camera.AddComponent<MouseLook>();
        Make("SpawnTestEnemies").AddComponent<UnitEditorSpawnTestEnemies>().units = units;
    }
}
