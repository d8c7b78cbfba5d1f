/*
 * Tests an updater that downloads a zip package over HTTP and replaces the files in a program's
 * folder, plus the main window's tray icon and closing behaviour. UpdateFrom serves a prepared zip
 * from a loopback HttpListener on a background task while the update runs on the test thread. Each
 * update test builds its own temporary folder holding an old exe and a zip, and deletes it at the
 * end. The window test sets the app configuration through ConfigManager before building the form.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using Syrorix.Helpers;
using Syrorix.Models.Configuration;
using Xunit;

namespace Syrorix.Tests
{
    public class UpdateTests
    {
        /// <summary>Serves the zip once on a free loopback port and updates <paramref name="exe"/>'s folder from it.</summary>
        private static void UpdateFrom(string zip, string exe)
        {
            // Binding to port 0 makes the OS choose a free port. The probe is stopped at once so
            // that HttpListener can take the port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            using (var server = new HttpListener())
            {
                server.Prefixes.Add($"http://127.0.0.1:{port}/");
                server.Start();
                // The server answers exactly one request, since GetContext blocks until the
                // updater connects, so the package is served once whatever path is requested.
                var serve = Task.Run(() =>
                {
                    var context = server.GetContext();
                    var bytes = File.ReadAllBytes(zip);
                    context.Response.ContentLength64 = bytes.Length;
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                });
                try
                {
                    UpdateHelper.DosyalariGuncelle($"http://127.0.0.1:{port}/paket.zip", exe);
                }
                finally
                {
                    // Waiting in finally keeps the listener open until the response has been
                    // written, even when the update throws.
                    serve.Wait();
                }
            }
        }

        [Fact]
        public void Update_DownloadsThePackage_AndReplacesTheProgramsFiles()
        {
            // A GUID folder name keeps parallel or repeated runs from sharing files.
            string root = Path.Combine(Path.GetTempPath(), "syrorix-update-" + Guid.NewGuid().ToString("N"));
            string program = Path.Combine(root, "program");
            Directory.CreateDirectory(program);
            string exe = Path.Combine(program, "Syrorix.exe");
            File.WriteAllText(exe, "eski");
            File.WriteAllText(Path.Combine(program, "config.json"), "{}");

            string zip = Path.Combine(root, "paket.zip");
            using (var archive = ZipFile.Open(zip, ZipArchiveMode.Create))
            {
                using (var w = new StreamWriter(archive.CreateEntry("Syrorix.exe").Open())) w.Write("yeni");
                using (var w = new StreamWriter(archive.CreateEntry("lib/Ek.dll").Open())) w.Write("ek");
            }

            UpdateFrom(zip, exe);

            Assert.Equal("yeni", File.ReadAllText(exe));
            // The replaced exe is expected to remain beside the new one with an .old suffix.
            // config.json is not in the package and must stay unchanged.
            Assert.Equal("eski", File.ReadAllText(exe + ".old"));
            Assert.Equal("ek", File.ReadAllText(Path.Combine(program, "lib", "Ek.dll")));
            Assert.Equal("{}", File.ReadAllText(Path.Combine(program, "config.json")));
            Directory.Delete(root, true);
        }

        [Fact]
        public void Update_ThatFailsToCopyAFile_LeavesTheProgramsExeInPlace()
        {
            string root = Path.Combine(Path.GetTempPath(), "syrorix-update-" + Guid.NewGuid().ToString("N"));
            string program = Path.Combine(root, "program");
            Directory.CreateDirectory(program);
            File.WriteAllText(Path.Combine(program, "lib"), ""); // a file where the package has a folder: the copy fails
            string exe = Path.Combine(program, "Syrorix.exe");
            File.WriteAllText(exe, "eski");
            string zip = Path.Combine(root, "paket.zip");
            using (var archive = ZipFile.Open(zip, ZipArchiveMode.Create))
                using (var w = new StreamWriter(archive.CreateEntry("lib/Ek.dll").Open())) w.Write("ek");

            // ThrowsAny accepts any IOException subtype, because the failure comes from the file
            // that blocks the lib folder. The next assert shows the original exe was not moved
            // aside.
            Assert.ThrowsAny<IOException>(() => UpdateFrom(zip, exe));

            Assert.Equal("eski", File.ReadAllText(exe));
            Directory.Delete(root, true);
        }

        [Fact]
        public void Update_WithNoAddress_SaysSo()
        {
            var error = Assert.Throws<InvalidOperationException>(() => UpdateHelper.GuncellemeBaslat());
            Assert.Contains("Güncelleme adresi tanımlı değil", error.Message);
        }

        [Fact]
        public void MainWindow_HasTheTrayIconWithItsMenu_AndClosesWithoutASecondQuestionAfterCikis()
        {
            // The config marks the app as configured so that FrmMain can be constructed in the
            // test.
            ConfigManager.Update(new AppConfig { IsConfigured = true, Syveza = new Pos312Config { BaseUrl = "http://127.0.0.1:9" } });
            var main = new FrmMain();
            // Reads a private instance field by name. If the field is renamed, GetField returns
            // null and the call throws.
            var field = (Func<string, object>)(name => typeof(FrmMain).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(main));
            var tray = (NotifyIcon)field("notifyIcon");
            Assert.Same(field("trayContextMenu"), tray.ContextMenuStrip);
            Assert.Equal(("Syrorix", true), (tray.Text, tray.Visible));

            main.Show();
            // Setting _allowClose reproduces the state after the exit question was confirmed.
            // Because the form was shown non-modally, Close also disposes it.
            typeof(FrmMain).GetField("_allowClose", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(main, true);
            main.Close(); // the exit question was asked by ExitApplication already: FormClosing lets it through
            Assert.True(main.IsDisposed);
        }
    }
}
