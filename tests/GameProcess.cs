/*
 * Gives each test its own copy of the built player in a temporary folder, runs it as a child
 * process fed with typed commands, and returns everything it printed. The folder lasts as long as
 * the object, so settings and files saved by one Play call are still there for the next call.
 * Dispose removes the folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace UCU.Tests
{
    /// <summary>A copy of the built game in a fresh folder, played as its own process from typed commands.</summary>
    public sealed class GameProcess : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "ucu-" + Guid.NewGuid().ToString("N"));

        public GameProcess()
        {
            var build = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd('/'));
            // With a base folder of <root>/<project>/bin/<config>/<target>, build.Name is
            // <target>, build.Parent.Name is <config>, and four Parents reach <root>. Files are
            // therefore copied from <root>/stubs/Player/bin/<config>/<target>.
            string player = Path.Combine(build.Parent.Parent.Parent.Parent.FullName, "stubs/Player/bin", build.Parent.Name, build.Name);
            // Config and StreamingAssets files are left out, so every copy starts with no saved
            // settings and no ID lists.
            foreach (string file in Directory.GetFiles(player, "*", SearchOption.AllDirectories).Where(f => !f.Contains("BepInEx/config") && !f.Contains("StreamingAssets")))
            {
                string target = Path.Combine(Folder, Path.GetRelativePath(player, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
        }

        /// <summary>Starts the game, types the commands, quits, and gives what it printed.</summary>
        public string Play(string commands, string arguments = "")
        {
            var start = new ProcessStartInfo("dotnet", "Player.dll " + arguments)
            {
                WorkingDirectory = Folder, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
            };
            using var process = Process.Start(start);
            // "click A; show B" is typed as click A, show B and quit, each on its own line, so the
            // game ends after the last command.
            process.StandardInput.Write(commands.Replace("; ", "\n") + "\nquit\n");
            process.StandardInput.Close();
            string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
            process.WaitForExit();
            return output;
        }

        /// <summary>What the nth command of that text printed.</summary>
        public static string After(string output, string command, int nth = 0)
        {
            // Splits at each prompt and keeps the chunks whose first line is exactly the command.
            // Because of the added newline, "show Tooltip" does not match a chunk for "show
            // TooltipText". nth counts the matches from zero.
            return output.Split("\n> ").Where(b => (b + "\n").StartsWith(command + "\n")).ElementAt(nth);
        }

        public string Config { get { return File.ReadAllText(Path.Combine(Folder, "BepInEx/config/org.bepinex.plugins.UCM.cfg")); } }

        public void Dispose() { Directory.Delete(Folder, true); }
    }
}
