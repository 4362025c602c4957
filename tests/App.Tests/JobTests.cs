/*
 * Drives the app end to end through child dotnet processes: most tests start GalleryServer on a
 * loopback port from FreeOrigin, wait until it answers, then start Player processes whose
 * UNITY_WEB_ORIGIN points their requests at it. A Player takes one-line commands on standard input
 * and answers with a screen dump that ReadScreen collects up to an empty line. All processes of a
 * test share one temporary prefs file, so a later Player sees what an earlier one stored; Dispose
 * kills leftover processes and deletes that file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// The jobs of the app, each run as the user runs it: the player started as a process of its
    /// own, fed commands, against the gallery server on a loopback port.
    /// </summary>
    public class JobTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own empty file, passed
        /// to its processes as UNITY_PREFS.
        /// </summary>
        readonly string prefs = Path.GetTempFileName();
        readonly List<Process> processes = new List<Process>();

        public void Dispose()
        {
            foreach (Process process in processes.Where(p => !p.HasExited))
            {
                process.Kill();
            }
            File.Delete(prefs);
        }

        Process Start(string dll, string[] args, string origin)
        {
            var info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, dll));
            args.ToList().ForEach(info.ArgumentList.Add);
            info.Environment["UNITY_WEB_ORIGIN"] = origin;
            info.Environment["UNITY_PREFS"] = prefs;
            Process process = Process.Start(info);
            // Redirected standard error must still be read; the empty handler drains it, since a
            // full unread pipe can block the child.
            process.ErrorDataReceived += delegate { };
            process.BeginErrorReadLine();
            processes.Add(process);
            return process;
        }

        /// <summary>
        /// Starts the gallery server with these settings and gives its origin once it answers.
        /// </summary>
        string Server(params string[] settings)
        {
            // The port was only free when FreeOrigin checked it; --urls, added after the caller's
            // settings, tells the server to bind it.
            string origin = FreeOrigin();
            Process server = Start("GalleryServer.dll", settings.Concat(new[] { "--urls", origin }).ToArray(), origin);
            server.OutputDataReceived += delegate { };
            server.BeginOutputReadLine();
            // Tries 0 to 99 are caught and followed by a 200 ms sleep; at tries 100 the filter no
            // longer matches, so the 101st failure escapes and fails the test after about 20
            // seconds.
            for (int tries = 0; ; tries++)
            {
                try
                {
                    // Wait wraps a refused connection or an error status in the AggregateException
                    // caught below.
                    new HttpClient().GetStringAsync(origin + "/version.xml").Wait();
                    return origin;
                }
                catch (AggregateException) when (tries < 100)
                {
                    Thread.Sleep(200);
                }
            }
        }

        static string FreeOrigin()
        {
            // Port 0 lets the system pick a free port; stopping the listener releases it, leaving
            // nothing there to answer.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string origin = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return origin;
        }

        static string[] Titles(string screen)
        {
            // Takes the text after "Title: " (7 characters) on each line, in screen order; "
            // Title: Winter Gala" gives "Winter Gala".
            return screen.Split('\n').Select(l => l.TrimStart()).Where(l => l.StartsWith("Title: ")).Select(l => l.Substring(7)).ToArray();
        }

        sealed class Player
        {
            readonly Process process;
            public readonly string Screen;

            public Player(JobTests test, string origin)
            {
                process = test.Start("Player.dll", new string[0], origin);
                // Read once here so that each later Send starts at the next screen rather than at
                // this start screen.
                Screen = ReadScreen();
            }

            /// <summary>
            /// Closes the window, confirms the question, and tells whether the player ended.
            /// </summary>
            public bool Quit()
            {
                Send("quit");
                Send("click OK");
                // After OK the player may end; ReadScreen then returns at end of stream, and
                // WaitForExit gives false if the process runs past 10 seconds.
                return process.WaitForExit(10000);
            }

            /// <summary>
            /// Sends a command and gives what the player prints up to the end of the screen after it.
            /// </summary>
            public string Send(string command)
            {
                // A command with an embedded '\n', as in the Browse step of the upload test,
                // writes two input lines but reads back only one screen.
                process.StandardInput.WriteLine(command);
                return ReadScreen();
            }

            /// <summary>
            /// Each line must come within 30 seconds or the assertion fails showing what was read;
            /// lines are rejoined with '\n', and an empty line or end of stream ends the screen.
            /// </summary>
            string ReadScreen()
            {
                var screen = new StringBuilder();
                for (string line; ;)
                {
                    var reading = process.StandardOutput.ReadLineAsync();
                    Assert.True(reading.Wait(30000), "no screen in time: " + screen);
                    if ((line = reading.Result) == null || line == "")
                    {
                        return screen.ToString();
                    }
                    screen.Append(line).Append('\n');
                }
            }

            public string LogIn()
            {
                Send("type Username demo");
                Send("type Password demo-pass");
                return Send("click Login");
            }
        }

        /// <summary>
        /// The exact indentation is part of the check: Username is empty and focused, and
        /// RememberMe starts on.
        /// </summary>
        [Fact]
        public void StartShowsTheLoginScreen()
        {
            string screen = new Player(this, Server()).Screen;
            Assert.StartsWith("Start\n", screen);
            Assert.Contains("ScreenManager\n  Login\n    Username [] (focused)\n    Password []\n    RememberMe (on)\n", screen);
        }

        /// <summary>
        /// Order matters: Login with nothing typed asks for the username, enter in Username then
        /// asks for the password, and enter in Password logs in; each message is closed with OK.
        /// </summary>
        [Fact]
        public void LogInAsksForTheFieldsThenOpensTheEvents()
        {
            var player = new Player(this, Server());
            Assert.Contains("Message: Username is required.", player.Send("click Login"));
            player.Send("click OK");
            player.Send("type Username demo");
            Assert.Contains("Message: Password is required.", player.Send("enter Username"));
            player.Send("click OK");
            player.Send("type Password demo-pass");

            string screen = player.Send("enter Password");
            Assert.Contains("  Events\n", screen);
            Assert.Equal(new[] { "Autumn Marathon", "Spring Wedding", "Winter Gala" }, Titles(screen));
        }

        /// <summary>
        /// Same server and shared prefs; as RememberMe starts on, the second player opens on Events
        /// without anything typed.
        /// </summary>
        [Fact]
        public void RememberMeLogsInAtTheNextStart()
        {
            string origin = Server();
            var player = new Player(this, origin);
            player.LogIn();
            Assert.True(player.Quit());

            string screen = new Player(this, origin).Screen;
            Assert.Contains("  Events\n", screen);
            Assert.Equal(3, Titles(screen).Length);
        }

        /// <summary>
        /// Date order gives Winter, Spring, Autumn, name order Autumn, Spring, Winter, OrderBy
        /// reverses that, and Refresh brings back Autumn, Spring, Winter.
        /// </summary>
        [Fact]
        public void EventsAreSortedReversedAndReloaded()
        {
            var player = new Player(this, Server());
            player.LogIn();
            Assert.Equal(new[] { "Winter Gala", "Spring Wedding", "Autumn Marathon" }, Titles(player.Send("toggle SortByDate")));
            Assert.Equal(new[] { "Autumn Marathon", "Spring Wedding", "Winter Gala" }, Titles(player.Send("toggle SortByName")));
            Assert.Equal(new[] { "Winter Gala", "Spring Wedding", "Autumn Marathon" }, Titles(player.Send("toggle OrderBy")));
            Assert.Equal(new[] { "Autumn Marathon", "Spring Wedding", "Winter Gala" }, Titles(player.Send("click Refresh")));
        }

        /// <summary>
        /// Index 0 is Autumn Marathon; the ImageCount lines, split on ": ", give 0, 0 and 3 for the
        /// sets in name order, so Start Line holds three images.
        /// </summary>
        [Fact]
        public void PickingAnEventShowsItsSets()
        {
            var player = new Player(this, Server());
            player.LogIn();
            string screen = player.Send("select EventList 0");
            Assert.Contains("EventTitle: Autumn Marathon\n", screen);
            Assert.Equal(new[] { "Awards", "Finish Line", "Start Line" }, Titles(screen));
            Assert.Equal(new[] { "0", "0", "3" }, screen.Split('\n').Where(l => l.Contains("ImageCount: ")).Select(l => l.Split(": ")[1]));
            Assert.Equal(new[] { "Start Line", "Finish Line", "Awards" }, Titles(player.Send("toggle SortByDate")));
        }

        /// <summary>
        /// SetList 2 is Start Line, third by name, and Go stays disabled until Browse picks a
        /// folder. The upload counts two files (Progress 2/2), the set's photos rise from three to
        /// four, and ph-1 reports 10 bytes, the length of the start-01.jpg text written here.
        /// </summary>
        [Fact]
        public void UploadSendsNewAndChangedImagesThenWatchesTheFolder()
        {
            string origin = Server();
            string folder = Directory.CreateTempSubdirectory().FullName;
            File.WriteAllText(Path.Combine(folder, "fresh.jpg"), "new photo");
            File.WriteAllText(Path.Combine(folder, "start-01.jpg"), "0123456789");
            File.WriteAllText(Path.Combine(folder, "start-02.jpg"), "1234567");
            File.WriteAllText(Path.Combine(folder, "notes.txt"), "not an image");

            var player = new Player(this, origin);
            player.LogIn();
            player.Send("select EventList 0");
            Assert.Contains("Go (not interactable)", player.Send("select SetList 2"));
            Assert.Contains("Folder: " + folder, player.Send("click Browse\n" + folder));

            string screen = player.Send("click Go");
            Assert.Contains("Progress 2/2\n      ProgressText: Waiting for new images...", screen);
            JArray photos = Photos(origin);
            Assert.Equal(4, photos.Count);
            Assert.Contains(photos, p => (string)p["filename_original"] == "fresh.jpg" && (long)p["filesize"] == 9);
            Assert.Contains(photos, p => (string)p["uuid"] == "ph-1" && (long)p["filesize"] == 10);

            // Copies under new names, .gif then .png, are taken up while the player waits, giving
            // 3/3 and then 4/4.
            File.Copy(Path.Combine(folder, "fresh.jpg"), Path.Combine(folder, "later.gif"));
            Assert.Contains("Progress 3/3", player.Send("wait 4"));
            Assert.Contains(Photos(origin), p => (string)p["filename_original"] == "later.gif");
            File.Copy(Path.Combine(folder, "fresh.jpg"), Path.Combine(folder, "last.png"));
            Assert.Contains("Progress 4/4", player.Send("wait 4"));

            // Cancelling asks first; after OK the progress is gone and Browse and Go show again.
            Assert.Contains("Are you sure you want to cancel uploading?", player.Send("click CancelUpload"));
            screen = player.Send("click OK");
            Assert.DoesNotContain("Progress", screen);
            Assert.Contains("    Browse\n    Go\n", screen);
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Logs in to the server's API directly with a password-grant form for the demo account and
        /// reads the data array of set-start in ev-autumn with the bearer token.
        /// </summary>
        static JArray Photos(string origin)
        {
            var client = new HttpClient();
            var form = new FormUrlEncodedContent(new Dictionary<string, string> { ["grant_type"] = "password", ["username"] = "demo", ["password"] = "demo-pass" });
            string token = (string)JObject.Parse(client.PostAsync(origin + "/api/auth/login", form).Result.Content.ReadAsStringAsync().Result)["access_token"];
            client.DefaultRequestHeaders.Add("Authorization", "Bearer " + token);
            return (JArray)JObject.Parse(client.GetStringAsync(origin + "/api/events/ev-autumn/sets/set-start/photos").Result)["data"];
        }

        /// <summary>
        /// Tokens from this server last one second by its setting; after each wait, Refresh must
        /// still list all three events with no BusyIndicator, and opening Autumn Marathon must
        /// still list its sets.
        /// </summary>
        [Fact]
        public void AnExpiredTokenIsRefreshed()
        {
            var player = new Player(this, Server("--TokenLifetimeSeconds", "1"));
            player.LogIn();
            player.Send("wait 1.5");
            string screen = player.Send("click Refresh");
            Assert.DoesNotContain("BusyIndicator", screen);
            Assert.Equal(new[] { "Autumn Marathon", "Spring Wedding", "Winter Gala" }, Titles(screen));
            player.Send("wait 1.5");
            Assert.Equal(new[] { "Awards", "Finish Line", "Start Line" }, Titles(player.Send("select EventList 0")));
        }

        /// <summary>
        /// Nothing listens on this fresh port, so login fails to connect and the player shows the
        /// network error alert.
        /// </summary>
        [Fact]
        public void NoServerIsANetworkError()
        {
            var player = new Player(this, FreeOrigin());
            Assert.Contains("AlertOK\n        Message: Network Error. Try Again!", player.LogIn());
        }

        /// <summary>
        /// With 2.0.0 reported as latest, login shows the update message and BuildIcon, ToastOK
        /// prints an OpenURL line, and BuildIcon repeats the message; a restart keeps BuildIcon
        /// without the message, and a server reporting 1.0.0 shows neither.
        /// </summary>
        [Fact]
        public void ANewerVersionIsNoticed()
        {
            string origin = Server("--LatestVersion", "2.0.0");
            var player = new Player(this, origin);
            string screen = player.LogIn();
            Assert.Contains("Message: New Update is available.", screen);
            Assert.Contains("      BuildIcon\n", screen);
            Assert.Contains("OpenURL https://downloads.gallery.example/uploader/1.1.0\n", player.Send("click ToastOK"));
            Assert.Contains("Message: New Update is available.", player.Send("click BuildIcon"));
            player.Quit();

            screen = new Player(this, origin).Screen;
            Assert.Contains("      BuildIcon\n", screen);
            Assert.DoesNotContain("New Update", screen);

            screen = new Player(this, Server("--LatestVersion", "1.0.0")).LogIn();
            Assert.DoesNotContain("BuildIcon", screen);
            Assert.DoesNotContain("New Update", screen);
        }

        /// <summary>
        /// Logout asks first, then shows Login; a player started afterwards with the same prefs
        /// also opens on Login, so the remembered login is gone.
        /// </summary>
        [Fact]
        public void BackReturnsAndLogoutForgetsTheLogin()
        {
            string origin = Server();
            var player = new Player(this, origin);
            player.LogIn();
            player.Send("select EventList 0");
            Assert.Contains("  Events\n", player.Send("click Back"));
            Assert.Contains("Are you sure you want to Logout?", player.Send("click Logout"));
            Assert.Contains("  Login\n", player.Send("click OK"));
            Assert.True(player.Quit());

            Assert.Contains("  Login\n", new Player(this, origin).Screen);
        }

        /// <summary>
        /// Cancel keeps the player running, so the Quit that follows must still end it.
        /// </summary>
        [Fact]
        public void QuitAsksFirst()
        {
            var player = new Player(this, Server());
            Assert.Contains("Are you sure you want to exit?", player.Send("quit"));
            Assert.DoesNotContain("exit", player.Send("click Cancel"));
            Assert.True(player.Quit());
        }

        /// <summary>
        /// Tab moves focus to Password and, from there, back round to Username.
        /// </summary>
        [Fact]
        public void TabMovesTheFocusRound()
        {
            var player = new Player(this, Server());
            Assert.Contains("Password [] (focused)", player.Send("key Tab"));
            Assert.Contains("Username [] (focused)", player.Send("key Tab"));
        }
    }
}
