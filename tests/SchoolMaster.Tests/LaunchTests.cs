using System;
using System.IO;
using System.Linq;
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
        while (Engine.SceneRequests.Count == 0 && frame < 1000)
        {
            Engine.RunFrames(1);
            frame++;
            if (infoFrame < 0 && ServerSDK.CallServer.Instance.SaveUrl == saveUrl)
                infoFrame = frame;
        }
        Assert.Equal(new[] { "main" }, Engine.SceneRequests);
        Assert.NotEmpty(ConfManager.Instance.StbonusLevels);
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
        Assert.DoesNotContain(wrappers, w => w.CanReward());
        Host.Do("wait 2");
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
        Assert.Equal(new[] { SystemInfo.deviceUniqueIdentifier + ": 存档出错" }, _server.DebugLog);
    }

    [Fact]
    public void BannedWordCheckFindsAListedWord()
    {
        _server.Start(_port);
        Host.Start();
        string keyWord;
        Assert.True(WordManager.Instance.CheckWord("阳光傻瓜大学", out keyWord));
        Assert.Equal("傻瓜", keyWord);
        Assert.False(WordManager.Instance.CheckWord("阳光大学", out keyWord));
    }

    [Fact]
    public void WithTheServerDownTheLaunchStillReachesMain()
    {
        var log = new StringWriter();
        TextWriter stderr = Console.Error;
        Console.SetError(log);
        try
        {
            Host.Start();
        }
        finally
        {
            Console.SetError(stderr);
        }
        Assert.Equal(new[] { "main" }, Engine.SceneRequests);
        Assert.Contains("ServerSDK info", log.ToString());
        Assert.Contains("WordManager", log.ToString());
    }
}
