// The leaderboard: the menu against the score service stand-in (stubs/HighscoreServer), which
// the tests build and start on a free port; the game reaches it through http_proxy.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Builds the score service stand-in once and runs it as a child process.</summary>
public sealed class ScoreServer : IDisposable
{
    private readonly string dll;
    /// <summary>
    /// Captured when the fixture is built, so Dispose can put the variable back after Restart has
    /// changed it.
    /// </summary>
    private readonly string oldProxy = Environment.GetEnvironmentVariable("http_proxy");
    private Process process;

    public int Port { get; private set; }

    public ScoreServer()
    {
        string root = AppContext.BaseDirectory;
        // Walks up from the test output directory, one parent at a time, until a folder holding
        // stubs/HighscoreServer is found.
        while (!Directory.Exists(Path.Combine(root, "stubs", "HighscoreServer")))
        {
            root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
        }
        string project = Path.Combine(root, "stubs", "HighscoreServer");
        // Built once per fixture; the build must succeed before any test runs.
        Process build = Process.Start(new ProcessStartInfo("dotnet", "build -c Debug --nologo -v q \"" + project + "\"") { UseShellExecute = false });
        build.WaitForExit();
        Assert.True(build.ExitCode == 0, "the score service stand-in does not build");
        dll = Path.Combine(project, "bin", "Debug", "net10.0", "HighscoreServer.dll");
    }

    /// <summary>Starts the server afresh (no names, no scores), so this machine is a new device.</summary>
    public void Restart()
    {
        Stop();
        TaskCompletionSource<int> listening = new TaskCompletionSource<int>();
        // The server is given 0 as its argument, and the port it actually listens on is read back
        // from its output.
        process = new Process { StartInfo = new ProcessStartInfo("dotnet", "\"" + dll + "\" 0") { UseShellExecute = false, RedirectStandardOutput = true } };
        // Only the first "listening on N" line sets the port, as TrySetResult ignores later ones;
        // "listening on 5123" gives 5123.
        process.OutputDataReceived += (sender, e) =>
        {
            if (e.Data != null && e.Data.StartsWith("listening on "))
            {
                listening.TrySetResult(int.Parse(e.Data.Substring("listening on ".Length)));
            }
        };
        process.Start();
        // Without asynchronous reading, OutputDataReceived would not fire and the wait below would
        // time out.
        process.BeginOutputReadLine();
        Assert.True(listening.Task.Wait(TimeSpan.FromSeconds(30)), "the score service stand-in did not start");
        Port = listening.Task.Result;
        // The game picks up http_proxy, so its requests reach this server on the port just read.
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + Port);
    }

    /// <summary>Asks the server directly, building the request as LeaderboardManager does.</summary>
    public string Ask(string query)
    {
        // PASSW is a constant, so its value is read from the field's metadata with
        // GetRawConstantValue.
        string password = (string)typeof(LeaderboardManager).GetField("PASSW", BindingFlags.NonPublic | BindingFlags.Static).GetRawConstantValue();
        CryptographyManager crypto = new CryptographyManager();
        // The query is encrypted with that key into the request parameter, as the game sends it;
        // the host name only matters to the proxy.
        string url = "http://highscores.example/highscore.php?request=" + crypto.EncryptString(query, password);
        using (HttpClient client = new HttpClient(new HttpClientHandler { Proxy = new WebProxy("http://127.0.0.1:" + Port), UseProxy = true }))
        {
            byte[] body = client.GetByteArrayAsync(url).Result;
            // The first three bytes of the reply are dropped before the rest is read as UTF-8 and
            // decrypted.
            return crypto.DecryptString(Encoding.UTF8.GetString(body, 3, body.Length - 3), password);
        }
    }

    private void Stop()
    {
        // Kills only a running server and waits for its exit, so Restart and Dispose can both call
        // this.
        if (process != null && !process.HasExited)
        {
            process.Kill();
            process.WaitForExit();
        }
        process = null;
    }

    public void Dispose()
    {
        Stop();
        Environment.SetEnvironmentVariable("http_proxy", oldProxy);
    }
}

public class LeaderboardTests : IClassFixture<ScoreServer>
{
    /// <summary>
    /// The product name in lower case with spaces as underscores, e.g. "My Game" becomes "my_game",
    /// used as the game parameter.
    /// </summary>
    private static readonly string Game = Application.productName.ToLower().Replace(' ', '_');
    private readonly ScoreServer server;

    /// <summary>
    /// One server is shared by the class's tests, but xUnit builds the class anew for each test, so
    /// each test starts against an empty server.
    /// </summary>
    public LeaderboardTests(ScoreServer server)
    {
        this.server = server;
        server.Restart();
    }

    [Fact]
    public void MenuShowsTopThreeTakesNameAndLevelScore()
    {
        // Four other devices register names and arena scores; only the three highest should appear
        // in the menu.
        string[] others = { "Ann", "Bob", "Cid", "Dan" };
        int[] scores = { 10, 40, 30, 20 };
        for (int i = 0; i < others.Length; i++)
        {
            server.Ask("action=setname&deviceId=other" + i + "&user=" + others[i]);
            server.Ask("action=set&game=" + Game + "&section=arena&deviceId=other" + i + "&score=" + scores[i]);
        }
        Session session = TestHost.Start("Menu");
        // After 0.02 seconds the reply has not been shown yet, so the text still reads Loading.
        session.Wait(0.02f);
        Assert.Equal("Loading...", TestHost.Find<Text>("LeaderboardText").text);
        session.Wait(0.1f);
        // Sorted from highest score down, with this device's own score of 0 on the last line.
        Assert.Equal("1) Bob - 40\n2) Cid - 30\n3) Dan - 20\nYour score: 0", TestHost.Find<Text>("LeaderboardText").text);

        // A new device is asked for its name.
        session.Type("InputName", "Rex");
        Assert.True(session.Click("NameOk"));
        session.Wait(0.1f);
        Assert.Null(GameObject.Find("PanelName"));
        Assert.Equal("Rex", TestHost.Find<Text>("NameChangeBtnText").text);
        // The server now stores the name under this device's identifier.
        Assert.Equal("Rex", server.Ask("action=getname&deviceId=" + SystemInfo.deviceUniqueIdentifier));

        // A level ends with 50 points, and the menu opens again.
        Assert.True(session.Click("Level1"));
        // A score of 50 puts this device at the top, pushing the lowest of the three off the list.
        FinishLevel(session, 50);
        Assert.Equal("Menu", session.Screen()["scene"]);
        Assert.Equal("1) Rex - 50\n2) Bob - 40\n3) Cid - 30\nYour score: 50", TestHost.Find<Text>("LeaderboardText").text);
        Assert.Contains("{\"user\":\"Rex\",\"score\":50}", server.Ask("action=get&game=" + Game + "&section=arena"));
        // Only the menu now open hears the manager's errors, not the one destroyed by the level.
        Delegate onError = (Delegate)typeof(LeaderboardManager).GetField("onError", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(LeaderboardManager.instance);
        Assert.Equal(new object[] { UnityEngine.Object.FindObjectOfType<MainMenu>() }, Array.ConvertAll(onError.GetInvocationList(), d => d.Target));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void NamePanelRefusesSwearEmptyAndTakenNames()
    {
        server.Ask("action=setname&deviceId=other&user=Ann");
        Session session = TestHost.Start("Menu");
        session.Wait(0.1f);
        // An empty name and two swear words are each refused: the panel stays open and the button
        // text stays empty.
        foreach (string name in new[] { "", "BigShit", "СУКА" })
        {
            session.Type("InputName", name);
            session.Click("NameOk");
            session.Wait(0.1f);
            Assert.NotNull(GameObject.Find("PanelName"));
            Assert.Equal(string.Empty, TestHost.Find<Text>("NameChangeBtnText").text);
        }

        // Another device holds "Ann": the name stays unconfirmed and the panel opens again.
        session.Type("InputName", "Ann");
        session.Click("NameOk");
        session.Wait(0.1f);
        Assert.NotNull(GameObject.Find("PanelName"));
        // A taken name is shown with the offline tag while the server keeps the default name for
        // this device.
        Assert.Equal("Ann [offline]", TestHost.Find<Text>("NameChangeBtnText").text);
        Assert.Equal("Noname", server.Ask("action=getname&deviceId=" + SystemInfo.deviceUniqueIdentifier));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void OfflineShowsTagAndUnsentScoreIsResentAtNextStart()
    {
        Session session = TestHost.Start("Menu");
        // Set after the menu starts but before it first runs, so the first request already sees no
        // network.
        Application.internetReachability = NetworkReachability.NotReachable;
        session.Wait(0.1f);
        Assert.Equal("[offline]\nLoading...", TestHost.Find<Text>("LeaderboardText").text);

        session.Click("Level1");
        FinishLevel(session, 70);
        // Six seconds pass while offline, so the score cannot reach the server.
        session.Wait(6f);
        // The menu shows a local list holding only this device's score, with the offline tag
        // first.
        Assert.Equal("[offline]\n1) Noname - 70\nYour score: 70", TestHost.Find<Text>("LeaderboardText").text);
        Assert.Equal("[]", server.Ask("action=get&game=" + Game + "&section=arena"));

        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        // With the network back, the restart sends the stored score, and the unsubmitted key is
        // removed afterwards.
        TestHost.Restart("Menu").Wait(0.1f);
        Assert.Equal("[{\"user\":\"Noname\",\"score\":70}]", server.Ask("action=get&game=" + Game + "&section=arena"));
        Assert.False(PlayerPrefs.HasKey("unsubmitted"));
        Assert.Empty(Engine.Errors);
    }

    /// <summary>Ends the open level with the given score, as its HUD does, and waits for the menu.</summary>
    private static void FinishLevel(Session session, int score)
    {
        // Scene "1" must be open, so the score is set inside the level.
        Assert.Equal("1", session.Screen()["scene"]);
        AllValues.CurrentScore = score;
        // An Interface added to the LevelEnd object ends the level through its FinishLvl, as the
        // level's HUD would.
        Build.Obj("LevelEnd").AddComponent<Interface>().FinishLvl();
        session.Wait(0.1f);
    }
}
