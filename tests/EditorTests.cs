/*
 * Tests the panel's unit editor, spawner, props, base and randomiser buttons by playing
 * GameProcess scripts of semicolon-separated commands (scene, click, type, pick, slide, show) and
 * reading the printed output. Each test starts its own process, which the using declaration
 * disposes, and plays one script. It then takes the output after a named command with After and
 * checks it with Contains, Matches or a count. The optional index passed to After picks a later
 * run of the same command. A button that fails is checked through the exception name that appears
 * in the output.
 */
using System.Text.RegularExpressions;
using Xunit;
using static UCU.Tests.GameProcess;

namespace UCU.Tests
{
    /// <summary>The panel's unit editor jobs, in the game's unit editor.</summary>
    public class EditorTests
    {
        /// <summary>
        /// Script prefix that loads the UnitCreator scene and clicks EDITORTOGGLE, so the script
        /// that follows starts on the unit editor page.
        /// </summary>
        const string Editor = "scene UnitCreator; click EDITORTOGGLE; ";

        /// <summary>
        /// Regex.Escape makes brackets and dots in part match literally, so the result is the
        /// number of non-overlapping plain-text occurrences.
        /// </summary>
        static int Count(string text, string part) { return Regex.Matches(text, Regex.Escape(part)).Count; }

        [Fact]
        public void ClothingTypeButtonsOpenTheirPageAFrameLater()
        {
            using var game = new GameProcess();
            // The first show runs before any click, so it shows the UNIT page with nothing open.
            // The last show follows torso, arms and legs, so only the last clicked type, Legs, is
            // expected.
            string output = game.Play(Editor + "show Unit Editor UI; click head; show Unit Editor UI; click feet; show Unit Editor UI; show ItemList; click torso; click arms; click legs; show Unit Editor UI");
            Assert.Contains("page = \"UNIT\"; shown = \"\"", After(output, "show Unit Editor UI"));
            Assert.Contains("page = \"CLOTHINGLIST\"; shown = \"Head\"", After(output, "show Unit Editor UI", 1));
            Assert.Contains("shown = \"Feet\"", After(output, "show Unit Editor UI", 2));
            Assert.Contains("children [Boots]", After(output, "show ItemList"));
            Assert.Contains("shown = \"Legs\"", After(output, "show Unit Editor UI", 3));
        }

        [Fact]
        public void AbilityButtonShowsSpecialAbilities()
        {
            using var game = new GameProcess();
            string output = game.Play(Editor + "click ability; show Unit Editor UI; show ItemList");
            Assert.Contains("page = \"CLOTHINGLIST\"; shown = \"Special Abilities\"", After(output, "show Unit Editor UI"));
            Assert.Contains("children [Dodge, Charge, Nameless Move, Blank Move]", After(output, "show ItemList"));
        }

        [Fact]
        public void WornAbilityOfTheTypedNumberOpens()
        {
            using var game = new GameProcess();
            // Dodge and Charge are worn, so the typed number 2 opens Charge, which means the count
            // starts at 1. The number 3 is past the two worn abilities.
            string output = game.Play(Editor + "click ability; click Dodge; click Charge; type EDITABILTIYFIELD 2; click removeability; show Unit Editor UI; "
                + "type EDITABILTIYFIELD 3; click removeability; show Unit Editor UI");
            Assert.Contains("page = \"ABILITY\"; shown = \"Special Abilities\"; opened = \"Charge\"", After(output, "show Unit Editor UI"));
            Assert.Contains("ArgumentOutOfRangeException", After(output, "click removeability", 1));
        }

        [Fact]
        public void WornItemOfTheTypedNumberOpensToCustomise()
        {
            using var game = new GameProcess();
            // Cool Hat is worn first and Tunic second, so 1 opens Cool Hat and 2 opens Tunic. The
            // shown type stays Torso, the last type clicked, not the opened item's type.
            string output = game.Play(Editor + "click head; click Cool Hat; click torso; click Tunic; type EDITCLOTHFIELD 1; click getclothfromname; show Unit Editor UI; "
                + "type EDITCLOTHFIELD 2; click getclothfromname; show Unit Editor UI");
            Assert.Contains("page = \"CUSTOMIZE\"; shown = \"Torso\"; opened = \"Cool Hat\"", After(output, "show Unit Editor UI"));
            Assert.Contains("opened = \"Tunic\"", After(output, "show Unit Editor UI", 1));
        }

        [Fact]
        public void BypassWearsTheFirstItemFifteenMoreTimes()
        {
            using var game = new GameProcess();
            // The first bypass click comes before anything is worn and fails. After Big Hat and
            // Cool Hat are worn, Big Hat is the first item, and one plus fifteen more makes 16
            // entries.
            string output = game.Play(Editor + "click bypassclothing; click head; click Big Hat; click Cool Hat; click bypassclothing; show Clothes");
            Assert.Contains("ArgumentOutOfRangeException", After(output, "click bypassclothing"));
            Assert.Equal(16, Count(After(output, "show Clothes"), "Worn Big Hat"));
        }

        [Fact]
        public void VanillaSpawnerHidesAndShows()
        {
            using var game = new GameProcess();
            // The first ucspawner click deactivates SpawnTestEnemies and the second activates it
            // again.
            string output = game.Play("scene UnitCreator; click SPAWNTOGGLE; click ucspawner; show SpawnTestEnemies; click ucspawner; show SpawnTestEnemies");
            Assert.Contains("active False", After(output, "show SpawnTestEnemies"));
            Assert.Contains("active True", After(output, "show SpawnTestEnemies", 1));
        }

        [Fact]
        public void RandomUnitsSpawnFromTheChosenListAndStartTheBattle()
        {
            using var game = new GameProcess();
            // The first spawn runs with the amount field empty, so parsing fails and the state
            // stays Editor. Amount 3 then spawns three units from the default list and starts the
            // battle. After UNIT CREATOR is picked, amount 2 adds two more units from that list,
            // making five children.
            string output = game.Play("scene UnitCreator; click SPAWNTOGGLE; click ucspawner; click ucspawner; type UNITAMOUNTFIELD; click spawnrandom; show GameStateManager; "
                + "type UNITAMOUNTFIELD 3; click spawnrandom; show Units; show GameStateManager; pick SpawnerDropdown UNIT CREATOR; type UNITAMOUNTFIELD 2; click spawnrandom; show Units");
            Assert.Contains("FormatException", After(output, "click spawnrandom"));
            Assert.Contains("state = \"Editor\"", After(output, "show GameStateManager"));
            Assert.Matches(@"children \[Spawned (Thor|Squire|Archer|Viking), Spawned (Thor|Squire|Archer|Viking), Spawned (Thor|Squire|Archer|Viking)\]", After(output, "show Units"));
            Assert.Contains("state = \"Battle\"", After(output, "show GameStateManager", 1));
            Assert.Matches(@"\[(Spawned \w+, ){3}Spawned (Custom Thor|Big Squire), Spawned (Custom Thor|Big Squire)\]", After(output, "show Units", 1));
        }

        [Fact]
        public void UnitByNameSpawnsTheLastMatchOfTheOtherTeamInFrontOfTheCamera()
        {
            using var game = new GameProcess();
            // The amount is 2 throughout until the third spawn, where it is 1. "nobody" matches no
            // unit, and "Squ" is searched in the UNIT CREATOR list.
            string output = game.Play("scene UnitCreator; click SPAWNTOGGLE; click ucspawner; click ucspawner; type UNITAMOUNTFIELD 2; type UNITNAMEFIELD r; click spawnspec; "
                + "show Units; show Units/Spawned Archer; type UNITNAMEFIELD nobody; type UNITAMOUNTFIELD 1; click spawnspec; show Units; "
                + "pick SpawnerDropdown UNIT CREATOR; type UNITNAMEFIELD Squ; click spawnspec; show Units");
            // "r" is in Thor, Squire and Archer: the last of them wins.
            Assert.Contains("children [Spawned Archer, Spawned Archer]", After(output, "show Units"));
            // The regex accepts any x, a y of exactly 0, and a z from -10 down to just above -25.
            Assert.Matches(@"position \(-?\d+(\.\d+)?, 0, -(1\d|2[0-4])(\.\d+)?\)", After(output, "show Units/Spawned Archer"));
            Assert.Contains("team = Blue", After(output, "show Units/Spawned Archer"));
            // A name that matches nothing spawns the list's first unit.
            Assert.Contains("children [Spawned Archer, Spawned Archer, Spawned Thor]", After(output, "show Units", 1));
            // Only the end of the second output line is checked: the newest child must be Big
            // Squire, the UNIT CREATOR unit whose name contains "Squ".
            Assert.EndsWith("Spawned Big Squire]", After(output, "show Units", 2).Split('\n')[1]);
        }

        [Fact]
        public void ChosenWornPropMovesAndScalesWithItsSavedData()
        {
            using var game = new GameProcess();
            // Big Hat is chosen in the dropdown, so the sliders and fields below change only Big
            // Hat. The position minimum is lowered to -5 first so that -4 falls in the slider's
            // range.
            string output = game.Play(Editor + "click head; click Cool Hat; click Big Hat; click PROPSTOGGLE; show PropDropdown; pick PropDropdown Big Hat; click xscale; slide Prop-Slider 2.345; "
                + "click zpos; type minfieldpos -5; slide PositionSlider -4; type YPROP 0.5; type XPOS abc; show ScaleX; show PosZ1; show ScaleY; show PosX; show Worn Cool Hat; show Worn Big Hat; "
                + "click Worn Cool Hat; show PropDropdown");
            Assert.Contains("options = [Cool Hat, Big Hat]", After(output, "show PropDropdown"));
            // 2.345 is shown with two decimals as 2.35.
            Assert.Contains("\"X: 2.35\"", After(output, "show ScaleX"));
            Assert.Contains("\"Z: -4\"", After(output, "show PosZ1"));
            Assert.Contains("\"Y: 0.5\"", After(output, "show ScaleY"));
            // "abc" is not a number, so the X position stays 0.
            Assert.Contains("\"X: 0\"", After(output, "show PosX"));
            // Cool Hat was never chosen, so it keeps unit scale and no offset.
            Assert.Contains("worn = Cool Hat [-, -] scale (1, 1, 1) offset (0, 0, 0) worn scale (1, 1, 1) at (0, 0, 0)", After(output, "show Worn Cool Hat"));
            Assert.Contains("worn = Big Hat [-, -] scale (2.35, 0.5, 1) offset (0, 0, -4) worn scale (2.35, 0.5, 1) at (0, 0, -4)", After(output, "show Worn Big Hat"));
            // Clicking the worn Cool Hat removes it from the prop choices, leaving only Big Hat.
            Assert.Contains("options = [Big Hat]", After(output, "show PropDropdown", 1));
        }

        [Fact]
        public void ChosenBaseBecomesTheEditorsOnlyBase()
        {
            using var game = new GameProcess();
            // Before a base is picked, UpdateCustom leaves all three bases. After Giant is picked,
            // Giant alone remains, both in the manager and in the UI's base buttons.
            string output = game.Play(Editor + "click UpdateCustom; show UnitEditorManager; pick custombasedropdown Giant; click UpdateCustom; show UnitEditorManager; show Unit Editor UI");
            Assert.Contains("UnitBases = [Humanoid (Humanoid), Halfling (Halfling), Giant (Giant)]", After(output, "show UnitEditorManager"));
            Assert.Contains("UnitBases = [Giant (Giant)]", After(output, "show UnitEditorManager", 1));
            Assert.Contains("baseButtons = [\"Giant (Giant)\"]", After(output, "show Unit Editor UI"));
        }

        [Fact]
        public void RandomiserWearsColoursAndRemoves()
        {
            using var game = new GameProcess();
            // The two randomiser fields act as amounts or numbers for each button. For example, 2
            // before randomweapon and randomprojectile, and 0 or 3 before the colour and clothing
            // clicks.
            string output = game.Play("scene UnitCreator; click RANDOMTOGGLE; click randomclothing; click randomclothingcolor; click randomweapon; type randomizerfield 2; click randomweapon; click randomprojectile; "
                + "type randomizerfield2 1; click randomweaponcolor; type randomizerfield 0; click randomweaponcolor; type randomizerfield 3; click randomclothing; click randomability; "
                + "type randomizerfield 2; type randomizerfield2 0; click randomclothingcolor; type randomizerfield 5; click randomclothingcolor; show UnitEditorManager; "
                + "pick RandomizerDropdown ABILITIES; click removeall; show Combat Moves; pick RandomizerDropdown CLOTHING; click removeall; show UnitEditorManager");
            string worn = After(output, "show UnitEditorManager");
            // Both weapons get one of three colours. Only the offhand weapon shows a projectile
            // name, matching the projectile randomised while the field held 2.
            Assert.Matches(@"mainHandWeapon = \w+ \[-, (Red|Green|Gold)\] .* projectile -; offhandWeapon = \w+ \[-, (Red|Green|Gold)\] .* projectile [\w ]+;", worn);
            // The amount numbers the worn item to colour: 1 the first, 2 the second.
            Assert.Matches(@"equipedClothes = \[[^\[]+\[(Red|Green|Gold), -\][^\[]+\[(Red|Green|Gold), -\][^\[]+\[-, -\][^\[]+\[-, -\][^\[]+\]; main", worn);
            // Exactly three abilities are worn after randomability runs with the field at 3.
            Assert.Matches(@"equipedAbilities = \[[\w ]+, [\w ]+, [\w ]+\]", worn);
            // The third colour click uses the number 5, which names no worn item in the list
            // matched above.
            Assert.Contains("ArgumentOutOfRangeException", After(output, "click randomclothingcolor", 2));
            // Removing all abilities leaves Combat Moves with only its fixed title, slots and
            // divider.
            Assert.Contains("children [Moves Title, Slot A, Slot B, Divider]", After(output, "show Combat Moves"));
            // Removing all clothing empties the clothes, and the abilities stay empty from the
            // earlier removal.
            Assert.Contains("equipedClothes = []", After(output, "show UnitEditorManager", 1));
            Assert.Contains("equipedAbilities = []", After(output, "show UnitEditorManager", 1));
        }
    }
}
