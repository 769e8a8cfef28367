using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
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
            return JsonSerializer.Deserialize<Prefs>(File.ReadAllText(Path.Combine(data, "playerprefs.json")));
        }

        public void Write(string data)
        {
            Directory.CreateDirectory(data);
            File.WriteAllText(Path.Combine(data, "playerprefs.json"), JsonSerializer.Serialize(this));
        }
    }

    /// <summary>Runs the built host as its own process with a command script, as a player would.</summary>
    public class HostRun
    {
        public string Data { get; }
        public string Output { get; private set; }

        public HostRun(string data = null)
        {
            Data = data ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        }

        public Prefs Saved { get { return Prefs.Read(Data); } }

        public HostRun Play(string commands, string scene = null, Dictionary<string, string> env = null)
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
            if (env != null) foreach (var pair in env) psi.Environment[pair.Key] = pair.Value;
            using (var p = Process.Start(psi))
            {
                var err = p.StandardError.ReadToEndAsync();
                var output = p.StandardOutput.ReadToEndAsync();
                p.StandardInput.Write(commands.Replace("; ", "\n") + "\nquit\n");
                p.StandardInput.Close();
                if (!p.WaitForExit(120000)) { p.Kill(); throw new TimeoutException("host did not end"); }
                Output = output.Result;
                if (Output.Contains("error:")) throw new Exception("host reported an error:\n" + Output + err.Result);
            }
            return this;
        }

        /// <summary>The lines printed by `screen` for one path, e.g. Line("Canvas/GamePage/TopBar/CoinBar/TxtCoin").</summary>
        public string Line(string path)
        {
            string found = null;
            foreach (var line in Output.Split('\n'))
                if (line.StartsWith(path + " ")) found = line.Trim();
            return found;
        }

        public string Text(string path)
        {
            var line = Line(path);
            if (line == null) return null;
            int start = line.IndexOf("text:\"") + 6;
            return line.Substring(start, line.IndexOf('"', start) - start);
        }
    }
}
