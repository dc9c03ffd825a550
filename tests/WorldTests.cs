/*
 * Drives the copied game through the unit editor scene and other scenes. The tests check the LUCM
 * setting and its item lists, terrain and map loading, the camera buttons, song choice, the game
 * fixes for factions, worn props and the spawner, and the ID list files written under --editor.
 * Several tests play twice on one copy and rely on what the first run saved. The last test skips
 * the game process and calls the reflection helpers on a RandomizeTerrain made in the test itself.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Landfall.TABS;
using UnityEngine;
using Xunit;
using static UCU.Tests.GameProcess;

namespace UCU.Tests
{
    /// <summary>The world, music, saved content and the game fixes.</summary>
    public class WorldTests
    {
        [Fact]
        public void LucmIsKeptAndFillsTheListsWithEveryLoadedItem()
        {
            using var game = new GameProcess();
            // LUCM starts off, so the saved unit reports its missing item. Clicking LUCM then
            // saves LUCM = true.
            string output = game.Play("scene UnitCreator; show Landfall Unit Database; click SETTINGSTOGGLE; click LUCM");
            Assert.Contains("Saved unit Custom Thor: missing item Secret Cape", output);
            string db = After(output, "show Landfall Unit Database");
            Assert.Contains("weapons: Sword=Sword, Bow=Bow, Spear=Spear\n", db);
            // Without LUCM the lists stay, and the nameless abilities are named all the same.
            Assert.Contains("abilities: Dodge=Dodge, Charge=Charge, Nameless Move=Nameless Move, Blank Move=Blank Move\n", db);
            Assert.Contains("LUCM = true", game.Config);

            // On restart the saved content loads and its unit already finds its item (a nameless
            // projectile is no hindrance), and the editor gets every loaded one.
            output = game.Play("show LUCM; scene UnitCreator; show Landfall Unit Database; show custombasedropdown");
            // The check covers the whole output, so no saved unit may report a missing item on
            // this run.
            Assert.DoesNotContain("missing item", output);
            Assert.Contains("Missing database ID 1:999", output);
            Assert.Contains("m_IsOn = True", After(output, "show LUCM"));
            db = After(output, "show Landfall Unit Database");
            Assert.Contains("weapons: Sword=Sword, Bow=Bow, Spear=Spear, Hidden Axe=Hidden Axe\n", db);
            Assert.Contains("props: Cool Hat=Cool Hat, Big Hat=Big Hat, Tunic=Tunic, Bracers=Bracers, Trousers=Trousers, Boots=Boots, Secret Cape=Secret Cape\n", db);
            Assert.Contains("abilities: Dodge=Dodge, Charge=Charge, Nameless Move=Nameless Move, Blank Move=Blank Move, Teleport=Teleport\n", db);
            // The match stops at "Dart=", so the text after that nameless projectile's equals sign
            // is not pinned down.
            Assert.Contains("projectiles: Arrow=Arrow, Boulder=Boulder, Cannonball=Cannonball, Dart=", db);
            Assert.Contains("options = [Humanoid, Halfling, Giant]", After(output, "show custombasedropdown"));
        }

        [Fact]
        public void TerrainIsMadeOnceBelowTheEditorAndRandomisedAgain()
        {
            using var game = new GameProcess();
            string output = game.Play("scene UnitCreator; click WORLDTOGGLE; click genterrain; show Terrain; click genterrain; show Terrain");
            string first = After(output, "show Terrain"), second = After(output, "show Terrain", 1);
            // Both shows give the same position, scale and layer, since the terrain is made once
            // and the next click only randomises it again.
            Assert.Contains("position (-300, -350, -300), scale (1, 1, 1), layer 9", first);
            Assert.Contains("position (-300, -350, -300), scale (1, 1, 1), layer 9", second);
            Assert.Contains("materialTemplate = Ground", first);
            // Takes the digits after "heights mean", so the means are compared as printed text.
            string Mean(string s) { return Regex.Match(s, @"heights mean ([\d.]+)").Groups[1].Value; }
            // The first mean must differ from 0.0000 and the second from the first, so each click
            // gives new heights.
            Assert.NotEqual("0.0000", Mean(first));
            Assert.NotEqual(Mean(first), Mean(second));

            // A loaded map hides the Plane; the terrain still takes its material.
            output = game.Play("scene UnitCreator; click WORLDTOGGLE; pick MapDropdown Farmland; click loadmap; click genterrain; show Terrain");
            Assert.Contains("position (-300, -350, -300), scale (1, 1, 1), layer 9", After(output, "show Terrain"));
            Assert.Contains("materialTemplate = Ground", After(output, "show Terrain"));
        }

        [Fact]
        public void MapLoadsBesideTheEditorWithThePlaneHidden()
        {
            using var game = new GameProcess();
            // Loading Farmland activates Farm and hides Plane, while UnitEditorManager stays
            // active.
            string output = game.Play("scene UnitCreator; click WORLDTOGGLE; pick MapDropdown Farmland; click loadmap; show Farm; show Plane; show UnitEditorManager; click loadmap; show Farm");
            Assert.Contains("Farm: active True", After(output, "show Farm"));
            Assert.Contains("Plane: active False", After(output, "show Plane"));
            Assert.Contains("UnitEditorManager: active True", After(output, "show UnitEditorManager"));
            // With the Plane already hidden the button throws after starting the load; the game goes on.
            Assert.Contains("NullReferenceException", After(output, "click loadmap", 1));
            Assert.Contains("Farm: active True", After(output, "show Farm", 1));
        }

        [Fact]
        public void CameraButtonsFlipTheirComponents()
        {
            using var game = new GameProcess();
            // cameranoclip is clicked before and after freecam. The first show finds both
            // CameraMovementCollision and MouseLook disabled. The second cameranoclip click
            // enables collision again, while MouseLook stays disabled.
            string output = game.Play("scene UnitCreator; click WORLDTOGGLE; click cameranoclip; click freecam; show Main Camera; click cameranoclip; show Main Camera");
            // Matching the component lines together with their newline and indent also fixes their
            // order in the printout.
            Assert.Contains("CameraMovementCollision (disabled): \n  MouseLook (disabled): ", After(output, "show Main Camera"));
            Assert.Contains("CameraMovementCollision: \n  MouseLook (disabled): ", After(output, "show Main Camera", 1));
        }

        [Fact]
        public void ChosenSongOverridesTheGamesSongsUntilDefault()
        {
            using var game = new GameProcess();
            // The chosen Hills song keeps playing after the move to MainMenu. After
            // playdefaultsong, entering UnitCreator plays the scene's own Editor song.
            string output = game.Play("scene UnitCreator; click WORLDTOGGLE; show songlist; pick songlist Hills; click playsong; scene MainMenu; show MusicHandler; "
                + "click playdefaultsong; scene UnitCreator; show MusicHandler");
            Assert.Contains("options = [Menu, Editor, Farmland, Hills, Battle]", After(output, "show songlist"));
            Assert.Contains("Playing song Hills", After(output, "click playsong"));
            Assert.Contains("playing = \"Hills\"", After(output, "show MusicHandler"));
            Assert.Contains("playing = \"Editor\"", After(output, "show MusicHandler", 1));
        }

        [Fact]
        public void GameFixesLoadTheFactionScaleWornPropsAndFillTheSpawner()
        {
            using var game = new GameProcess();
            // "frames 1" runs a frame in the Hills scene before the spawner is shown.
            string output = game.Play("show CustomContentLoaderModIO; scene UnitCreator; click EDITORTOGGLE; click head; click Big Hat; show Worn Big Hat; scene Hills; frames 1; show Spawner");
            Assert.Contains("Missing database ID 1:999", output);
            // The faction keeps Thor and Archer even though ID 1:999 is missing, and the worn Big
            // Hat is scaled by 1.5.
            Assert.Contains("Factions = [My Faction (Thor, Archer)]", After(output, "show CustomContentLoaderModIO"));
            Assert.Contains("worn scale (1.5, 1.5, 1.5)", After(output, "show Worn Big Hat"));
            Assert.Contains("objectsToSpawn = [Arrow, Boulder, Cannonball, Dart]", After(output, "show Spawner"));
        }

        [Fact]
        public void EditorStartWritesTheIdLists()
        {
            using var game = new GameProcess();
            string folder = Path.Combine(game.Folder, "Assets/StreamingAssets");
            // A plain run with no commands creates no StreamingAssets folder. The copy leaves that
            // folder out, so a folder found here could only have come from the game.
            game.Play("");
            Assert.False(Directory.Exists(folder));
            // The editor leaves the config unbound: the start, saved content and the unit editor go on without it.
            string output = game.Play("scene UnitCreator; show custombasedropdown", "--editor");
            // Regex.Matches counts every occurrence, so a second exception anywhere in the run
            // fails the test.
            Assert.Single(Regex.Matches(output, "NullReferenceException"));
            Assert.Contains("Missing database ID 1:999", output);
            Assert.Contains("options = [Humanoid, Halfling, Giant]", After(output, "show custombasedropdown"));
            // Ordinal order puts the names starting with a capital L before the lowercase ones,
            // whatever order the file system lists them in.
            Assert.Equal(new[] { "Lclothing.txt", "Lcombat.txt", "Lprojectiles.txt", "Lweapons.txt", "clothing.txt", "combat.txt", "projectiles.txt", "unitbase.txt", "voices.txt", "weapons.txt" },
                Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(f => f, StringComparer.Ordinal));
            // Each list starts with a header line, followed by one name and ID per line.
            Assert.Equal(new[] { "Generated by UCM by ModMaker#0000", "Humanoid 100", "Halfling 101", "Giant 102" }, File.ReadAllLines(Path.Combine(folder, "unitbase.txt")));
            Assert.Equal(new[] { "Generated by UCM by ModMaker#0000", "Hidden Axe 120" }, File.ReadAllLines(Path.Combine(folder, "Lweapons.txt")));
            // Only the line count of voices.txt is checked, not its content.
            Assert.Equal(3, File.ReadAllLines(Path.Combine(folder, "voices.txt")).Length);
        }

        [Fact]
        public void ReflectionHelpersReachPrivateMembers()
        {
            // Runs in the test process without a GameProcess.
            var terrain = new GameObject("Terrain").AddComponent<RandomizeTerrain>();
            var data = new TerrainData { size = new Vector3(100, 10, 50) };
            Reflection.SetField(terrain, "terrain", data);
            Assert.Same(data, Reflection.GetField(terrain, "terrain"));
            // RecenterTerrain returns null through CallMethod and moves the object back by half
            // the size on x and z. A size of (100, 10, 50) puts it at (-50, 0, -25), and the
            // height of 10 is not used.
            Assert.Null(terrain.CallMethod("RecenterTerrain"));
            Assert.Equal(new Vector3(-50, 0, -25), terrain.transform.position);

            var log = new StringWriter();
            // Console output is captured here so the helpers' failure messages can be checked.
            Console.SetOut(log);
            // Unknown method and field names come back as null and are reported on the console,
            // with nothing thrown.
            Assert.Null(terrain.CallMethod("NoSuchMethod"));
            Assert.Contains("Call Method NoSuchMethod nulled", log.ToString());
            Assert.Null(Reflection.GetField(terrain, "noSuchField"));
            Assert.Contains("(GetField) Failed to get field 'noSuchField'", log.ToString());
        }
    }
}
