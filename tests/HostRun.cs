// Runs the host (the start) as its own process on a save folder, types the commands and returns what it printed.
using System;
using System.Diagnostics;
using System.IO;

public static class HostRun
{
    public static string NewSaveFolder()
    {
        var dir = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    public static string Run(string saveFolder, params string[] commands)
    {
        return Run(saveFolder, new string[0], commands);
    }

    // The host's process on a save folder, its input and output redirected; env: settings, each "NAME=value".
    public static ProcessStartInfo StartInfo(string saveFolder, string[] env)
    {
        var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll"))
        { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false, WorkingDirectory = AppContext.BaseDirectory };
        info.Environment["GAME_DATA_DIR"] = saveFolder;
        foreach (var e in env) info.Environment[e.Substring(0, e.IndexOf('='))] = e.Substring(e.IndexOf('=') + 1);
        return info;
    }

    public static string Run(string saveFolder, string[] env, params string[] commands)
    {
        var info = StartInfo(saveFolder, env);
        info.RedirectStandardError = true;
        using var process = Process.Start(info);
        var error = process.StandardError.ReadToEndAsync();
        foreach (var c in commands) process.StandardInput.WriteLine(c);
        process.StandardInput.Close();
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return output + error.Result;
    }
}
