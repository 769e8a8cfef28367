/*
 * Runs the built Host.dll through dotnet as a separate process and drives it with a text script.
 * Play sends the commands on standard input, one per line and ending in quit, and keeps the
 * standard output for the helpers to read. Text, TextIn and Screen pick values out of that printed
 * output. Prefs reads the playerprefs.json that the host leaves in the run's --data folder. A
 * later HostRun given the same folder continues from that save.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.Json;

namespace Game.Tests
{
    /// <summary>The saved PlayerPrefs file of a --data folder.</summary>
    public class Prefs
    {
        public Dictionary<string, int> Int { get; set; } = new Dictionary<string, int>();
        public Dictionary<string, float> Float { get; set; } = new Dictionary<string, float>();
        public Dictionary<string, string> String { get; set; } = new Dictionary<string, string>();

        public static Prefs Read(string data)
        {
            // Uses the default System.Text.Json options, which match property names by case, so
            // the file's keys must be exactly Int, Float and String; a missing file throws.
            return JsonSerializer.Deserialize<Prefs>(File.ReadAllText(Path.Combine(data, "playerprefs.json")));
        }

    }

    /// <summary>Runs the built host as its own process with a command script, as a player would.</summary>
    public class HostRun
    {
        public const string Coins = "Canvas/GamePage/TopBar/CoinBar/TxtCoin";
        public const string Gems = "Canvas/GamePage/TopBar/GemBar/TxtGem";
        public const string Notice = "Canvas/Notify/NotifyItem/Text";

        public string Data { get; }
        public string Output { get; private set; }

        public HostRun(string data = null)
        {
            // Each run without a folder gets its own folder in the temp directory, so tests never
            // share a save unless they pass one on.
            Data = data ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        }

        /// <summary>
        /// Reads the file again on every access, so it shows the save as the last Play left it.
        /// </summary>
        public Prefs Saved { get { return Prefs.Read(Data); } }

        /// <summary>
        /// Needs Play to have run first, since Output is null until then.
        /// </summary>
        public bool Has(string text) { return Output.Contains(text); }

        /// <summary>What the n-th `screen` command printed (from the end when negative).</summary>
        public string Screen(int n)
        {
            // Each line starting with "> " is a command the host echoes; only "> screen" opens a
            // new section, and any other command closes the current one, so wait or click output
            // is never counted. Screen(-1) is the last screen, and an index past the count throws.
            var sections = new List<StringBuilder>();
            StringBuilder current = null;
            foreach (var line in Output.Split('\n'))
            {
                if (line.StartsWith("> "))
                {
                    current = line.StartsWith("> screen") ? new StringBuilder() : null;
                    if (current != null) sections.Add(current);
                }
                else current?.AppendLine(line);
            }
            return sections[n < 0 ? sections.Count + n : n].ToString();
        }

        public HostRun Play(string commands, string scene = null, Dictionary<string, string> env = null, params string[] args)
        {
            var psi = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
            };
            psi.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
            psi.ArgumentList.Add("--data");
            psi.ArgumentList.Add(Data);
            if (scene != null)
            {
                psi.ArgumentList.Add("--scene");
                psi.ArgumentList.Add(scene);
            }
            foreach (var arg in args) psi.ArgumentList.Add(arg);
            if (env != null) foreach (var pair in env) psi.Environment[pair.Key] = pair.Value;
            using (var p = Process.Start(psi))
            {
                // Both streams are read in the background before any input is written, so the host
                // never blocks on a full output pipe while the test is still writing.
                var err = p.StandardError.ReadToEndAsync();
                var output = p.StandardOutput.ReadToEndAsync();
                // Without a scene the run starts in Loading: the game scene is open a second later.
                if (scene == null) commands = "wait 1; " + commands;
                // "a; b" becomes "a\nb\nquit\n". Closing input afterwards ends the script even if
                // quit is not reached.
                p.StandardInput.Write(commands.Replace("; ", "\n") + "\nquit\n");
                p.StandardInput.Close();
                // Two minutes at most; past that the process is killed and the test fails.
                if (!p.WaitForExit(120000)) { p.Kill(); throw new TimeoutException("host did not end"); }
                Output = output.Result;
                // Keeps the script as sent, with its added wait, plus the output in the data
                // folder for reading after a failure.
                File.WriteAllText(Path.Combine(Data, "output.txt"), commands + "\n----\n" + Output);
                // Any "error:" in the output fails the run, and the message also includes whatever
                // reached standard error.
                if (Output.Contains("error:")) throw new Exception("host reported an error:\n" + Output + err.Result);
            }
            return this;
        }

        /// <summary>The text last shown at this path, e.g. Text("Canvas/GamePage/TopBar/CoinBar/TxtCoin").</summary>
        public string Text(string path) { return TextIn(Output, path); }

        public static string TextIn(string output, string path)
        {
            string found = null;
            foreach (var line in output.Split('\n'))
                if (line.StartsWith(path + " text:\"")) found = line;
            if (found == null) return null;
            // Seven characters is the length of ` text:"`, so for `X text:"20"` the slice runs
            // from just after the first quote up to the last one, giving 20. The last matching
            // line wins, so this is the most recent value shown.
            int start = path.Length + 7;
            return found.Substring(start, found.LastIndexOf('"') - start);
        }
    }
}
