/*
 * Each test copies the game, plays one scripted session of clicks, typing and hovers, and then
 * checks the printed object state picked out with After, along with the config file written to the
 * copy. The tests cover the startup log and default config, game speed, tooltips, panel colours,
 * window moves and the preview sound. Where a test calls Play twice on the same copy, the second
 * run starts from the settings the first run saved.
 */
using Xunit;
using static UCU.Tests.GameProcess;

namespace UCU.Tests
{
    /// <summary>The start and the panel's own jobs: speed, tooltips, colours, window, sound.</summary>
    public class PanelTests
    {
        /// <summary>
        /// These are the expected printouts of the default panel colours. The fresh config stores
        /// the same defaults as 272C37FF and FFFFFFFF, and the reset test expects Background again
        /// after resetui.
        /// </summary>
        const string Background = "RGBA(0.153, 0.173, 0.216, 1.000)", White = "RGBA(1.000, 1.000, 1.000, 1.000)";

        [Fact]
        public void StartLoadsThePluginWithItsConfigPanelAndPatches()
        {
            using var game = new GameProcess();
            string output = game.Play("click EDITORTOGGLE; click head; show EDITORTOGGLE; show Label; show MapDropdown");
            Assert.Contains("Loading [UCM 6.0.0] (UCU.Main)", output);
            Assert.Contains("Skipping [UCM 6.0.0] (UCU.Example)", output);
            // StartUp wakes again on the panel's own Main: the same bundle cannot load twice, and the game goes on.
            Assert.Contains("another AssetBundle with the same files is already loaded", output);
            Assert.Contains("Loaded UI", output);
            // The copy starts without a config file, so these keys show the values the plugin
            // writes on its first run.
            foreach (string key in new[] { "LUCM = false", "Tooltips = true", "Background Color = 272C37FF", "Text Color = FFFFFFFF" })
            {
                Assert.Contains(key, game.Config);
            }
            // An editor button pressed in the main menu throws in the UI call; the game logs it and goes on.
            Assert.Contains("NullReferenceException", After(output, "click head"));
            Assert.Contains("Image: color = " + Background, After(output, "show EDITORTOGGLE"));
            Assert.Contains("Text: text = \"_\"; color = " + White, After(output, "show Label"));
            Assert.Contains("options = [MainMenu, UnitCreator, Farmland, Hills]", After(output, "show MapDropdown"));
            // The faction fix is patched in: the saved faction loads without its missing unit.
            Assert.Contains("Missing database ID 1:999", output);
        }

        [Fact]
        public void GameSpeedIsHeldBoundedAndItsSettingsSwap()
        {
            using var game = new GameProcess();
            // Each "frames 2" after a scene load lets the game run before Time is read. A typed
            // max of abc is not taken, so the first slider show still has a max of 10. A max of 2
            // then pulls the value down from 3.456 to 2, and a min of 0.5 leaves it at 2.
            string output = game.Play("click SPEEDTOGGLE; click togglespeed; slide Speed-Slider 3.456; show SpeedText; scene UnitCreator; frames 2; show Time; "
                + "type gsmaxfield abc; show Speed-Slider; type gsmaxfield 2; show Speed-Slider; type gsminfield 0.5; show Speed-Slider; "
                + "click FieldSliderToggle; show SliderGroup; type gsspef 0.25; frames 2; show Time; click DisplayToggle; show SpecificSettings; "
                + "click togglespeed; scene UnitCreator; frames 2; show Time");
            // The text shows two decimals, while the slider keeps 3.456.
            Assert.Contains("text = \"3.46\"", After(output, "show SpeedText"));
            Assert.Contains("Time.timeScale = 3.46", After(output, "show Time"));
            Assert.Contains("m_MinValue = 0; m_MaxValue = 10; m_Value = 3.456", After(output, "show Speed-Slider"));
            Assert.Contains("m_MinValue = 0; m_MaxValue = 2; m_Value = 2", After(output, "show Speed-Slider", 1));
            Assert.Contains("m_MinValue = 0.5; m_MaxValue = 2; m_Value = 2", After(output, "show Speed-Slider", 2));
            Assert.Contains("active False", After(output, "show SliderGroup"));
            // Once the slider group is hidden, the value typed into gsspef becomes the time scale.
            Assert.Contains("Time.timeScale = 0.25", After(output, "show Time", 1));
            Assert.Contains("active False", After(output, "show SpecificSettings"));
            // With togglespeed clicked off, a new scene keeps the normal time scale of 1.
            Assert.Contains("Time.timeScale = 1", After(output, "show Time", 2));
        }

        [Fact]
        public void TooltipsWrapShowHideAndCanBeTurnedOff()
        {
            using var game = new GameProcess();
            // The last hover happens after tooltips are turned off in the settings.
            string output = game.Play("click EDITORTOGGLE; hover bypassclothing; show Tooltip; show TooltipText; leave bypassclothing; show Tooltip; "
                + "click SETTINGSTOGGLE; click tooltiptoggle; hover head; show Tooltip");
            Assert.Contains("active True", After(output, "show Tooltip"));
            // The tooltip text is broken into lines, and each new line starts with a space, as the
            // expected string spells out.
            Assert.Contains("\"Wears the first worn item fifteen\n more times, past the limit of\n the editor\"", After(output, "show TooltipText"));
            Assert.Contains("active False", After(output, "show Tooltip", 1));
            Assert.Contains("active False", After(output, "show Tooltip", 2));
            Assert.Contains("Tooltips = false", game.Config);
        }

        [Fact]
        public void PanelColoursApplySaveAndReset()
        {
            using var game = new GameProcess();
            // Channels are typed as 0 to 255 and shown as fractions: 255 gives 1.000 (hex FF) and
            // 128 gives 0.502 (hex 80). The unparsable x leaves blue at 0.004, stored as 01, so
            // the background saves as FF8001FF. Blue 0 then gives the text colour FF8000FF.
            string output = game.Play("click SETTINGSTOGGLE; type RedField 255; type GreenField 128; type BlueField x; show ColorPreview; click SetBackground; "
                + "type BlueField 0; click SetText; show SettingsTitle; show Label; show Checkmark");
            string orange = "RGBA(1.000, 0.502, 0.004, 1.000)", text = "RGBA(1.000, 0.502, 0.000, 1.000)";
            Assert.Contains("Image: color = " + orange, After(output, "show ColorPreview"));
            // The background colour reaches the settings title as well as the preview, and the
            // text colour reaches both labels and checkmark images.
            Assert.Contains("Image: color = " + orange, After(output, "show SettingsTitle"));
            Assert.Contains("color = " + text, After(output, "show Label"));
            Assert.Contains("Image: color = " + text, After(output, "show Checkmark"));
            Assert.Contains("Background Color = FF8001FF", game.Config);
            Assert.Contains("Text Color = FF8000FF", game.Config);

            // This second run on the same copy starts with the saved colours in place. resetui
            // then restores both defaults and writes them to the config.
            output = game.Play("show SettingsTitle; show Label; click SETTINGSTOGGLE; click resetui; show SettingsTitle; show Label");
            Assert.Contains("Image: color = " + orange, After(output, "show SettingsTitle"));
            Assert.Contains("color = " + text, After(output, "show Label"));
            Assert.Contains("Image: color = " + Background, After(output, "show SettingsTitle", 1));
            Assert.Contains("color = " + White, After(output, "show Label", 1));
            Assert.Contains("Background Color = 272C37FF", game.Config);
        }

        [Fact]
        public void WindowMinimisesRestoresClosesAndDrags()
        {
            using var game = new GameProcess();
            // Dragging the editor title moves the whole editor window, and closing the window
            // turns its toggle off. Minimising moves MinimizeToggle and turns WORLDTOGGLE off, the
            // second click moves MinimizeToggle back, and clicking Minimized1 shows MainPanel.
            string output = game.Play("click EDITORTOGGLE; drag EditorTitle 10 -5; show Editor; click EditorClose; show EDITORTOGGLE; show Editor; "
                + "click WORLDTOGGLE; click MinimizeToggle; show MinimizeToggle; show Minimized1; show WORLDTOGGLE; show World; "
                + "click MinimizeToggle; show MinimizeToggle; click Minimized1; show MainPanel");
            // The drag of 10, -5 leaves the editor at (210, -5, 0).
            Assert.Contains("position (210, -5, 0)", After(output, "show Editor"));
            Assert.Contains("m_IsOn = False", After(output, "show EDITORTOGGLE"));
            Assert.Contains("active False", After(output, "show Editor", 1));
            Assert.Contains("position (-0.6, 0, 0)", After(output, "show MinimizeToggle"));
            Assert.Contains("active False (self False)", After(output, "show Minimized1"));
            Assert.Contains("m_IsOn = False", After(output, "show WORLDTOGGLE"));
            Assert.Contains("active False", After(output, "show World"));
            Assert.Contains("position (90, 0, 0)", After(output, "show MinimizeToggle", 1));
            Assert.Contains("active True", After(output, "show MainPanel"));
        }

        [Fact]
        public void ColourPreviewPlaysItsSound()
        {
            using var game = new GameProcess();
            // The preview's audio does not play until the preview itself is clicked.
            string output = game.Play("click SETTINGSTOGGLE; show ColorPreview; click ColorPreview; show ColorPreview");
            Assert.Contains("isPlaying = False", After(output, "show ColorPreview"));
            Assert.Contains("isPlaying = True", After(output, "show ColorPreview", 1));
        }
    }
}
