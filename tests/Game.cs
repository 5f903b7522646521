/*
 * Launches Player.dll under dotnet with its persistent, data and home paths all inside one fresh
 * temp folder per Game, so repeated Run calls act as restarts that share saves.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace Tests
{
    /// One whole game: the player run as a process on its own data folder, commands on standard input.
    public sealed class Game
    {
        public readonly string DataFolder = Path.Combine(Path.GetTempPath(), "mds-test-" + Guid.NewGuid().ToString("N"));

        public string Run(params string[] commands)
        {
            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = Directory.CreateDirectory(DataFolder).FullName,
            };
            start.Environment["MDS_PERSISTENT_PATH"] = Path.Combine(DataFolder, "persistent");
            start.Environment["MDS_DATA_PATH"] = Path.Combine(DataFolder, "data");
            start.Environment["HOME"] = DataFolder;
            using var process = Process.Start(start);
            // All commands are sent at once and stdin is then closed, so the player reads
            // end-of-input after the last one.
            process.StandardInput.Write(string.Join("\n", commands) + "\n");
            process.StandardInput.Close();
            // Stderr is drained asynchronously while stdout is read, so neither pipe can fill and
            // block the process; error text is appended after all output.
            var error = process.StandardError.ReadToEndAsync();
            var output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output + error.Result;
        }
    }
}
