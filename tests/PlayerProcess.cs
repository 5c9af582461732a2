using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

/// <summary>The player started as a user starts it, with its commands typed on standard input.</summary>
sealed class PlayerProcess : IDisposable
{
    readonly Process m_process;
    readonly StringBuilder m_output = new StringBuilder();

    /// <summary>A fresh settings file, so the best time and the speaker start unset.</summary>
    public static string NewPrefs() { return Path.Combine(Path.GetTempPath(), "player-prefs-" + Guid.NewGuid().ToString("N") + ".txt"); }

    public PlayerProcess(string scene = null, string prefs = null)
    {
        ProcessStartInfo info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false, StandardOutputEncoding = Encoding.UTF8 };
        info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
        if (scene != null) info.ArgumentList.Add(scene);
        info.Environment["PLAYERPREFS_PATH"] = prefs ?? NewPrefs();
        m_process = Process.Start(info);
        m_process.StandardInput.AutoFlush = true;
    }

    /// <summary>Runs the commands to the end of input; all that the player printed.</summary>
    public static string Run(string scene, string prefs, params string[] commands)
    {
        using (PlayerProcess player = new PlayerProcess(scene, prefs))
        {
            foreach (string command in commands) player.m_process.StandardInput.WriteLine(command);
            player.m_process.StandardInput.Close();
            string output = player.m_process.StandardOutput.ReadToEnd();
            player.m_process.WaitForExit();
            return output;
        }
    }

    /// <summary>Types a command; with show, returns the screen it printed (the lines up to the blank one).</summary>
    public List<string> Send(string command)
    {
        m_process.StandardInput.WriteLine(command);
        m_process.StandardInput.WriteLine("show");
        List<string> screen = new List<string>();
        bool inScreen = false;
        for (string line; (line = m_process.StandardOutput.ReadLine()) != null;)
        {
            m_output.AppendLine(line);
            if (line == "> show") { inScreen = true; continue; }
            if (inScreen && line.Length == 0) break;
            if (inScreen) screen.Add(line);
        }
        return screen;
    }

    /// <summary>Everything printed so far.</summary>
    public string Output { get { return m_output.ToString(); } }

    public void Dispose()
    {
        if (!m_process.HasExited) { m_process.StandardInput.Close(); m_process.WaitForExit(10000); }
        m_process.Dispose();
    }
}
