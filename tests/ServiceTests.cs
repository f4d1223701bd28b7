/*
 * Runs a local ad-settings server and points the game's web host at it through WWW_HOST_MAP. It
 * then checks three launches: a status-0 reply fills AdInfo, a non-zero status leaves it null and
 * is logged, and a stopped server logs an error while the start page still opens.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

public class ServiceTests
{
    [Fact]
    public void AdSettingsLoadFromTheServerAndABadStatusOrNoServerIsLogged()
    {
        // Binding to port 0 lets the system pick a free port. The probe is stopped so that the
        // server can bind that port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var settings = Path.GetTempFileName();
        File.WriteAllText(settings, "{\"status\":0,\"data\":[{\"showInter\":true,\"interRatio\":0.25}],\"msg\":\"ok\"}");
        var server = AdServer.Program.Start(port, settings);
        Environment.SetEnvironmentVariable("WWW_HOST_MAP", "https://gameapi.example=http://127.0.0.1:" + port);
        try
        {
            Play.Launch(5);
            Play.Do("wait 1");
            Assert.True(ApplicationModel.AdInfo.showInter);
            Assert.Equal(0.25f, ApplicationModel.AdInfo.interRatio);

            // The next launch must see this new status, so the server reads the file on each
            // request.
            File.WriteAllText(settings, "{\"status\":2,\"data\":[],\"msg\":\"closed\"}");
            Play.Launch(5);
            Play.Do("wait 1");
            Assert.Null(ApplicationModel.AdInfo);
            Assert.Contains("resp.status is not 0", Play.Logged.ToString());

            server.Stop();
            Play.Launch(5);
            Play.Do("wait 1");
            Assert.Null(ApplicationModel.AdInfo);
            Assert.Contains("error: ", Play.Logged.ToString());
            Assert.NotNull(Play.Find("StartPage"));
        }
        finally
        {
            Environment.SetEnvironmentVariable("WWW_HOST_MAP", null);
            server.Close();
            File.Delete(settings);
        }
    }
}
