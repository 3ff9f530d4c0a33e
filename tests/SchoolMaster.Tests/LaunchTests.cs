/*
 * Runs the launch scene through the host and checks what happens before the main scene is
 * requested: configuration loading, server info, ad wrappers and the debug panel. Most tests start
 * the server on the base class port themselves, but the last leaves it stopped to show that
 * launching still reaches main.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using SchoolMaster.Conf;
using UnityEngine;
using Xunit;

/// <summary>Scene "load" run by the host against the server stand-in on a loopback port.</summary>
public class LaunchTests : ServerTests
{
    public LaunchTests() : base(false)
    {
    }

    [Fact]
    public void MainIsAskedForOnlyOnceConfigAndServerInfoHaveLoaded()
    {
        _server.Start(_port);
        Engine.RegisterScene("load", Host.BuildLoad);
        Engine.Reset();
        Engine.LoadScene("load");
        string saveUrl = "http://game.example/rank/save.php";
        int infoFrame = -1;
        int frame = 0;
        // Steps one frame at a time until a scene is requested or 1000 frames pass, recording the
        // first frame that sees the server's save URL.
        while (Engine.SceneRequests.Count == 0 && frame < 1000)
        {
            Engine.RunFrames(1);
            frame++;
            if (infoFrame < 0 && ServerSDK.CallServer.Instance.SaveUrl == saveUrl)
                infoFrame = frame;
        }
        Assert.Equal(new[] { "main" }, Engine.SceneRequests);
        Assert.NotEmpty(ConfManager.Instance.StbonusLevels);
        // The range 1 to frame - 1 requires the server info to arrive at least one frame before
        // main is asked for.
        Assert.InRange(infoFrame, 1, frame - 1);
    }

    [Fact]
    public void AdWrappersComeFromTheAdsConfigAndTheRewardAdLoads()
    {
        _server.Start(_port);
        Host.Start();
        GameObject kept = AdsControl.Instance.gameObject;
        var wrappers = kept.GetComponentsInChildren<CallAdvert>(true);
        Assert.Equal(new[] { "CallAdmob", "CallBdcsj", "CallSigmob" }, wrappers.Select(w => w.GetType().Name).OrderBy(n => n));
        // A banner asked for twice: the first view goes, so one banner loads; the csj banner loads for the next ask.
        CallAdvert admob = kept.GetComponent<CallAdmob>(), csj = kept.GetComponent<CallBdcsj>();
        admob.ShowBanner(320, 50, 0);
        admob.ShowBanner(320, 50, 0);
        Assert.False(csj.ShowBanner(320, 50, 0));
        TextWriter err = Console.Error;
        var log = new StringWriter();
        // Console.Error is swapped for a buffer over two waited days so the banner-loaded log
        // lines can be counted, then restored.
        Console.SetError(log);
        Host.Do("wait 2");
        Console.SetError(err);
        Assert.Single(Regex.Matches(log.ToString(), "OnBannerLoaded"));
        Assert.True(csj.ShowBanner(320, 50, 0));
        // Exactly one wrapper must report a reward ad ready.
        Assert.Single(wrappers, w => w.CanReward());
    }

    [Fact]
    public void DebugPanelTogglesAndItsMessageReachesTheServer()
    {
        _server.Start(_port);
        Host.Start();
        Host.Do("call DebugControl.Change");
        Host.Do("call DebugControl.Send 存档出错");
        Assert.True(DebugControl.Instance.PrintPanel.activeSelf);
        Host.Do("call DebugControl.Change");
        Host.Do("call DebugControl.Send 第二条");
        Assert.False(DebugControl.Instance.PrintPanel.activeSelf);
        // Only the first message, prefixed with the device identifier, reaches the server log,
        // because the second is sent after the panel has been toggled shut.
        Assert.Equal(new[] { SystemInfo.deviceUniqueIdentifier + ": 存档出错" }, _server.DebugLog);
    }

    [Fact]
    public void WithTheServerDownTheLaunchStillReachesMain()
    {
        Host.Start();
        Assert.Equal(new[] { "main" }, Engine.SceneRequests);
        Assert.Equal(Play.Txt("StartDesc"), StartManager.Instance.StartText.text);
    }
}
