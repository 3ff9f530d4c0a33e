using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using SchoolMaster.Base;
using SchoolMaster.Conf;
using SchoolMaster.Data;
using UnityEngine;
using Xunit;

/// <summary>Playing the host's scene "main" from the tests, as a player would.</summary>
public static class Play
{
    /// <summary>A new game on slot 0 from the start screen, naming skipped, the clock running.</summary>
    internal static StageManager NewGame()
    {
        Host.Start();
        Host.Do("call StartManager.OnStartClick");
        Host.Do("call OnfileControl.NewClick 0");
        Host.Do("call SchoolNamePanel.Close");
        Host.Do("call StageManager.StartWork");
        return StageManager.Instance;
    }

    /// <summary>Quits and continues slot 0 from the start screen, the clock running; loaded runs once the config is loaded.</summary>
    internal static StageManager Continue(Action loaded = null)
    {
        Host.Start();
        loaded?.Invoke();
        Host.Do("call StartManager.OnStartClick");
        Host.Do("call OnfileControl.ContinueClick 0");
        Host.Do("call SchoolNamePanel.Close");
        Host.Do("call StageManager.StartWork");
        return StageManager.Instance;
    }

    /// <summary>A new game with money and a built level-3 college, so every kind of student can enrol.</summary>
    internal static SchoolData RichGame()
    {
        SchoolData school = NewGame().School;
        school.Attr.Money.Update(100000000L);
        school.CollegeMgr.DoBuild(1, 101);
        CollegeData college = school.CollegeMgr.GetData(101);
        college.Build.Complete();
        college.Attr.Level.Update(3);
        Settle();
        return school;
    }

    /// <summary>Shows what is queued, closes panels and answers popups with their first button until nothing is open or the popup of key shows.</summary>
    internal static void Settle(string key = null)
    {
        StageManager.Instance.EventMgr.Start();
        while (FormManager.Instance.CheckOpen() && (key == null || !Shows(key)))
        {
            FormControl panel = OpenPanels().FirstOrDefault();
            if (panel != null)
                panel.Close();
            else
                Host.Do("call PopupControl.OnButtonClick 0");
        }
    }

    /// <summary>Puts the clock on the day before and lets one day pass.</summary>
    internal static void Reach(int year, int month, int day)
    {
        DateTime before = new DateTime(year, month, day).AddDays(-1);
        StageManager.Instance.TimeMgr.Init(CommonTool.TimeToInt(before.Year, before.Month, before.Day));
        Host.Do("wait 1");
    }

    internal static PopupControl Popup { get { return StageManager.Instance.PopupControl; } }

    /// <summary>Whether the popup is up with the event of key.</summary>
    internal static bool Shows(string key)
    {
        return Popup.gameObject.activeSelf && Popup.Title.text == ConfManager.Instance.FormInfos[key].title;
    }

    internal static FormControl[] OpenPanels()
    {
        return Engine.Roots.SelectMany(r => r.GetComponentsInChildren<FormControl>(false)).ToArray();
    }

    /// <summary>Answers other popups (such as a partner found that day) until the popup of key shows.</summary>
    internal static void Expect(string key)
    {
        Settle(key);
        Assert.Equal(ConfManager.Instance.FormInfos[key].title, Popup.Title.text);
    }

    /// <summary>Plays on day by day, answering other popups, until the popup of key shows.</summary>
    internal static void PlayUntil(string key, int days)
    {
        for (int i = 0; i < days && !Shows(key); i++)
        {
            Host.Do("wait 1");
            Settle(key);
        }
    }

    /// <summary>A show_info text as the game shows it.</summary>
    internal static string Txt(string key)
    {
        return LanguageTool.Get(ConfManager.Instance.GetShowDesc(key));
    }
}

/// <summary>Tests that talk to the server stand-in, started on a free loopback port.</summary>
public abstract class ServerTests : IDisposable
{
    protected readonly GameServer.Server _server = new GameServer.Server();
    protected readonly int _port = FreePort();

    protected ServerTests(bool start = true)
    {
        Environment.SetEnvironmentVariable("UNITY_WEB_HOST", "http://127.0.0.1:" + _port);
        if (start)
            _server.Start(_port);
    }

    public void Dispose()
    {
        _server.Stop();
        Environment.SetEnvironmentVariable("UNITY_WEB_HOST", null);
    }

    private static int FreePort()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }
}
