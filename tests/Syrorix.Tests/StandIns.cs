/*
 * Runs a Python script from the repository's stubs folder as a child process on a loopback port,
 * so tests can talk to it over TCP. The constructor takes a free port, writes the given data to a
 * temp file, starts python3 with the port, the data path and the extra arguments, and collects
 * stdout lines until the first one shows up. Mikro and Syveza pick the script and its arguments.
 * MikroConfig and SyvezaConfig build client settings for the chosen port, and Dispose ends the
 * process.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Syrorix.Models.Configuration;

namespace Syrorix.Tests
{
    /// <summary>
    /// Starts a stand-in of stubs/ on a free loopback port and stops it on Dispose.
    /// </summary>
    public sealed class StandIn : IDisposable
    {
        private readonly Process _process;
        /// <summary>
        /// Filled on the process's output-reading thread and read on the test thread, so every
        /// access locks on this list.
        /// </summary>
        private readonly List<string> _output = new List<string>();
        public int Port { get; }

        /// <summary>What the stand-in printed so far.</summary>
        public string Output { get { lock (_output) return string.Join("\n", _output); } }

        public static string RepoRoot
        {
            get
            {
                // Starts at the test binary's folder and climbs parent folders until one contains
                // a stubs directory.
                var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                while (!Directory.Exists(Path.Combine(dir.FullName, "stubs")))
                    dir = dir.Parent;
                return dir.FullName;
            }
        }

        public StandIn(string script, string arguments, string dataFileName, string data)
        {
            // Port 0 lets the OS choose an unused port; the listener is stopped at once so the
            // script can bind that number itself.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            // The GUID prefix gives each instance its own data file, even when two instances use
            // the same dataFileName.
            string dataFile = Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid():N}-{dataFileName}");
            File.WriteAllText(dataFile, data);
            // Both paths are quoted so spaces in them survive; arguments is appended unquoted, so
            // its words stay separate.
            _process = Process.Start(new ProcessStartInfo("python3",
                $"\"{Path.Combine(RepoRoot, "stubs", script)}\" --port {Port} --data \"{dataFile}\" {arguments}")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            _process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (_output) _output.Add(e.Data); };
            _process.BeginOutputReadLine();

            // Ready once it has printed its start line (it prints it after binding its port)
            for (int i = 0; i < 100 && Output.Length == 0; i++)
                Thread.Sleep(100);
            if (Output.Length == 0)
                throw new InvalidOperationException(script + " did not start");
        }

        public static StandIn Mikro(string data, string language = "us_english") =>
            new StandIn("mikro_sqlserver.py", "--database MIKRO_TEST --user sa --password gizli --language " + language, "mikro.sql", data);

        public static StandIn Syveza(string json) =>
            new StandIn("syveza_api.py", "--user syrorix --password gizli", "syveza.json", json);

        public Pos312Config SyvezaConfig(string password = "gizli") => new Pos312Config
        {
            BaseUrl = $"http://127.0.0.1:{Port}",
            Username = "syrorix",
            Password = password,
        };

        /// <summary>
        /// "host,port" is the SQL Server way of naming a non-default port.
        /// </summary>
        public MikroERPConfig MikroConfig(string password = "gizli") => new MikroERPConfig
        {
            Server = $"127.0.0.1,{Port}",
            Database = "MIKRO_TEST",
            Username = "sa",
            Password = password,
        };

        public void Dispose()
        {
            // Kill is skipped when the script has already exited; WaitForExit then lets the
            // process end before its handle is disposed.
            if (!_process.HasExited)
                _process.Kill();
            _process.WaitForExit();
            _process.Dispose();
        }
    }
}
