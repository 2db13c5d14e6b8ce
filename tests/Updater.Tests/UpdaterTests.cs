using System.Net;
using System.Net.Sockets;
using Updater;
using Xunit;

public class UpdaterTests
{
#if DEBUG
    const string ManifestPath = "/Update/Debug/UpdateTest.xml";
#else
    const string ManifestPath = "/Update/Release/UpdateTest.xml";
#endif

    static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    // Serves the manifest once on a loopback port and returns the events of one CheckForUpdate.
    static List<BoolArgs> Check(string manifest, string currentVersion, bool notifyIfFalse)
    {
        var url = "http://127.0.0.1:" + FreePort();
        using var server = new HttpListener();
        server.Prefixes.Add(url + "/");
        server.Start();
        var serving = Task.Run(() =>
        {
            var context = server.GetContext();
            if (context.Request.Url!.AbsolutePath.EndsWith(ManifestPath))
                context.Response.OutputStream.Write(System.Text.Encoding.UTF8.GetBytes(manifest));
            else
                context.Response.StatusCode = 404;
            context.Response.Close();
        });
        var events = Events(new Updater.Updater(url, "UpdaterTests", UseHttps: true) { AcctualVersion = currentVersion }, notifyIfFalse);
        serving.Wait();
        return events;
    }

    static List<BoolArgs> Events(Updater.Updater updater, bool notifyIfFalse)
    {
        var events = new List<BoolArgs>();
        updater.UpdateAvailable += (sender, e) => events.Add(e);
        updater.CheckForUpdate(notifyIfFalse);
        return events;
    }

    [Fact]
    public void RefusesPlainHttpUrlAndCompletesAnAcceptedOne()
    {
        Assert.Throws<UnauthorizedAccessException>(() => new Updater.Updater("http://127.0.0.1/", "UpdaterTests"));
        var updater = new Updater.Updater("https://127.0.0.1", "UpdaterTests");
        Assert.Equal("https://127.0.0.1/", updater.UpdateUrl);
        Assert.Equal(typeof(BoolArgs).Assembly.GetName().Version!.ToString(), updater.AcctualVersion);
    }

    [Fact]
    public void HigherVersionRaisesUpdateAvailable()
    {
        var e = Assert.Single(Check("{\"Version\": \"1.2.0.0\", \"DeployDate\": \"2026-12-01\", \"Force\": false}", "1.0.0.0", false));
        Assert.True(e.UpdateAvailable);
        Assert.False(e.ForceUpdate);
        Assert.True(e.ShowNotification);
    }

    [Theory]
    [InlineData("1.0.0.0", "false", "1.0.0.0", false, false, false)]
    [InlineData("0.9.0.0", "true", "1.0.0.0", false, true, true)]
    [InlineData("1.0.0.0", "false", "1.0.0.0-beta", false, true, false)]
    [InlineData("1.10.0.0", "false", "2.0.0.0", false, false, false)]
    public void CheckRules(string version, string force, string currentVersion, bool notifyIfFalse, bool updateAvailable, bool forceUpdate)
    {
        var e = Assert.Single(Check("{\"Version\": \"" + version + "\", \"Force\": " + force + "}", currentVersion, notifyIfFalse));
        Assert.Equal(updateAvailable, e.UpdateAvailable);
        Assert.Equal(forceUpdate, e.ForceUpdate);
        Assert.Equal(updateAvailable || notifyIfFalse, e.ShowNotification);
    }

    [Fact]
    public void MissingApplicationNameRaisesError()
    {
        var e = Assert.Single(Events(new Updater.Updater("http://127.0.0.1:" + FreePort(), null!, UseHttps: true), false));
        Assert.False(e.UpdateAvailable);
        Assert.Equal("Fehler: Application name wurde nicht gesetzt", e.Text);
    }

    [Fact]
    public void UnreachableServerIsLogged()
    {
        var log = Path.Combine(Path.GetTempPath(), "UpdaterTestsUnreachable.log");
        File.Delete(log);
        var port = FreePort();
        Assert.Empty(Events(new Updater.Updater("http://127.0.0.1:" + port, "UpdaterTestsUnreachable", UseHttps: true), true));
        Assert.Contains("127.0.0.1:" + port, File.ReadAllText(log));
    }
}
