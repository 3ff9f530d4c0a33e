/*
 * Drives the configuration load through simulated engine frames, then checks the loaded tables,
 * the text and constant lookups, and language switching. Load resets the engine and adds a bare
 * MonoBehaviour for the asynchronous load to run on. It then steps frames and fails on any engine
 * error before a test reads ConfManager.Instance.
 */
using System.Collections;
using System.Reflection;
using SchoolMaster.Conf;
using UnityEngine;
using Xunit;

public class ConfTests
{
    class Loader : MonoBehaviour { }

    /// <summary>Loads the configuration the way the game does, on a script in the frame loop; returns how often the end callback ran.</summary>
    internal static int Load()
    {
        Engine.Reset();
        int ends = 0;
        // The callback counts completions, and the first test expects exactly one.
        ConfManager.Instance.AsyncLoad(new GameObject("load").AddComponent<Loader>(), () => ends++);
        Engine.RunFrames(200);
        Assert.Empty(Engine.Errors);
        return ends;
    }

    [Fact]
    public void EveryTableLoadsOnceThroughTheFrameLoop()
    {
        Assert.Equal(1, Load());
        // Each public instance field of ConfManager is cast to ICollection, so a field that is not
        // a collection fails, and so does an empty one, reported by its name.
        foreach (FieldInfo table in typeof(ConfManager).GetFields(BindingFlags.Public | BindingFlags.Instance))
            Assert.True(((ICollection)table.GetValue(ConfManager.Instance)).Count > 0, table.Name);
        Assert.Equal("提示", ConfManager.Instance.GetShowDesc("TipsDesc"));
        Assert.Equal(5000000, ConfManager.Instance.GetConstInt("SchoolInitMoney"));
    }

    [Fact]
    public void UnknownKeysGiveEmptyTextAndZero()
    {
        Load();
        Assert.Equal("", ConfManager.Instance.GetShowDesc("NoSuchDesc"));
        Assert.Equal(0, ConfManager.Instance.GetConstInt("NoSuchConst"));
    }

    [Fact]
    public void LanguageSwitchChangesTextAndSurvivesInit()
    {
        Load();
        LanguageTool.Set(LanguageKind.SChinese);
        Assert.Equal("学生", LanguageTool.Get("学生"));

        LanguageTool.Set(LanguageKind.TChinese);
        Assert.Equal("學生", LanguageTool.Get("学生"));
        Assert.Equal("學生", DescribeTool.GetShowDesc("StudentDesc"));
        // Init runs after the switch, and the test expects the stored Language preference to keep
        // the traditional text.
        LanguageTool.Init();
        Assert.Equal((int)LanguageKind.TChinese, PlayerPrefs.GetInt("Language"));
        Assert.Equal("學生", LanguageTool.Get("学生"));

        // Restores simplified text, because the choice persists in static state and in
        // PlayerPrefs.
        LanguageTool.Set(LanguageKind.SChinese);
    }
}
