/*
 * Tests that drive the mini-games, the system panel, saving, ads, the code check and screen sizing
 * through the host's scenes, and check the visible text and the school's values. Each test starts
 * a game with RichGame, NewGame, Named or Host.Start, then issues host commands: "call" runs a
 * method or button, "set" writes a property and "wait" advances time. The private helpers read a
 * child's Text or find and press a tile by whether its data is true. Reward tests read a value,
 * finish a game, check the gain, then press the ad button and check that the gain doubled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SchoolMaster;
using SchoolMaster.Conf;
using SchoolMaster.Data;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

/// <summary>Mini-games, the system panel and the cross-cutting system jobs, played through the host's scenes.</summary>
public class SystemJobTests : ServerTests
{
    /// <summary>
    /// Every test reaches the mini-games through this one shared instance.
    /// </summary>
    private static GameListManager Games { get { return GameListManager.nInstace; } }

    /// <summary>
    /// The child is looked up by its path under the panel; a wrong path makes Find return null, so
    /// the call throws instead of returning an empty string.
    /// </summary>
    private static string Shown(Component panel, string child)
    {
        return panel.transform.Find(child).GetComponent<Text>().text;
    }

    /// <summary>
    /// The two-button tip holds its text directly under Body, while the one-button tip holds it
    /// inside a scroll view, so the path depends on which panel is showing.
    /// </summary>
    private static string TipBody(bool two)
    {
        return two ? Shown(TipsPanel.nInstace.twoPanel.transform, "Body") : Shown(TipsPanel.nInstace.onePanel.transform, "Scroll/Viewport/Body");
    }

    /// <summary>The first shown, pressable tile whose data is right (the odd colour, the black tile, the answer) or wrong.</summary>
    private static itemBtn Tile(Transform tiles, bool right)
    {
        // Hidden or disabled tiles are skipped before the bool in nData is compared, so a tile
        // that has already been ruled out is never picked again; First throws if no tile matches.
        return Enumerable.Range(0, tiles.childCount).Select(i => tiles.GetChild(i)).Where(t => t.gameObject.activeSelf && t.GetComponent<Button>().interactable)
            .Select(t => t.GetComponent<itemBtn>()).First(b => (bool)b.nData == right);
    }

    private static itemBtn Press(Transform tiles, bool right)
    {
        itemBtn btn = Tile(tiles, right);
        btn.btnClick();
        return btn;
    }

    [Fact]
    public void GameListStartsACollegesGameAndOddColourPaysTheLastClearedLevelThenDoublesItThroughTheAd()
    {
        SchoolData school = RichGame();
        // Building a second college makes the list show two rows, one per college, in the order
        // checked below.
        Assert.Equal(ConfigType.ErrorCode.正确, school.CollegeMgr.DoBuild(2, 102));
        Host.Do("call LayoutControl.GameListClick");
        Transform rows = UIManage.nInstace.nGameListPanel.itemParent;
        Assert.Equal(new[] { "文学院 找颜色 声望", "理学院 猜数字 教师看法" }, Enumerable.Range(0, rows.childCount)
            .Select(i => rows.GetChild(i)).Select(r => Shown(r, "nameT") + " " + Shown(r, "gNameT") + " " + Shown(r, "descT")));
        // The first row's detail button starts the odd-colour game and closes the list.
        Host.Do("call Canvas/StagePanel/UIManage/nGameListPanel/itemParent/0/XQBtn:itemBtn.btnClick");
        Game1 game = Games.nGame1;
        Assert.True(game.gameObject.activeSelf);
        Assert.False(UIManage.nInstace.nGameListPanel.gameObject.activeSelf);
        // The odd tile's colour is read only to check that each channel lies in the 0–1 range.
        Color odd = Tile(game.itemParent, true).GetComponent<Image>().color;
        Assert.All(new[] { odd.r, odd.g, odd.b }, c => Assert.InRange(c, 0f, 1f));

        // Level 1 cleared, a miss, level 2 cleared, then level 3 times out: level 2's reward.
        float impact = school.Attr.Impact.Value;
        // Counting the analytics records first lets Skip(sent) isolate the stats this test causes.
        int sent = CallUmeng.Instance.Records.Count;
        Press(game.itemParent, true);
        // After level 1 is cleared, the board shows 25 active tiles.
        Assert.Equal(25, Enumerable.Range(0, game.itemParent.childCount).Count(i => game.itemParent.GetChild(i).gameObject.activeSelf));
        Press(game.itemParent, false);
        // A miss drops the count shown after gameDesc2 to 2.
        Assert.Equal(Txt("gameDesc2") + 2, Shown(game, "clickT"));
        Press(game.itemParent, true);
        // Clearing level 2 moves the header to the third of three levels.
        Assert.Equal("找颜色  (3/3)", Shown(game, "descT"));
        // No press for 31 seconds lets level 3 time out, so the reward is level 2's: 声望+10, which
        // raises Impact by exactly 10.
        Host.Do("wait 31");
        Assert.False(game.gameObject.activeSelf);
        Assert.Equal(string.Format(Txt("gameDesc4"), "声望+10"), TipBody(true));
        Assert.Equal(impact + 10, school.Attr.Impact.Value);

        // Pressing Yes on the two-button tip plays the ad; after six seconds the same reward is
        // paid again (impact + 20), and the ad click and show are each recorded once, in that
        // order.
        Host.Do("call Canvas/TipsPanel/twoPanel/YesBtn:itemBtn.btnClick");
        Host.Do("wait 6");
        Assert.Equal(impact + 20, school.Attr.Impact.Value);
        Assert.Equal(new[] { "stat clickAD1 1", "stat showAD1 1" }, CallUmeng.Instance.Records.Skip(sent));
    }

    [Fact]
    public void GuessTheNumberShutsOffTheSideAMissRulesOutAndPaysTheRowOfTheGuessesTaken()
    {
        SchoolData school = RichGame();
        school.CollegeMgr.DoBuild(2, 102);
        Host.Do("call LayoutControl.GameListClick");
        // The second row starts the number game.
        UIManage.nInstace.nGameListPanel.itemParent.GetChild(1).Find("XQBtn").GetComponent<itemBtn>().btnClick();
        Game2 game = Games.nGame2;
        // Number n is child n - 1, so open(20) reads the last button.
        Func<int, bool> open = n => game.itemParent.GetChild(n - 1).GetComponent<Button>().interactable;
        // The reward lands on the feel of college 101's teachers, so that value is read before
        // play.
        TeacherAttr teachers = school.CollegeMgr.GetData(101).TeacherMgr.Attr;
        float feel = teachers.Feel;
        // 20 first: a miss shuts off 20 only; then upwards from 1, each miss shuts off itself and below.
        game.itemParent.GetChild(19).GetComponent<itemBtn>().btnClick();
        // guesses starts at 1 for the press of 20 and is raised after each pass, so when the loop
        // exits it equals the number of presses made.
        int guesses = 1;
        for (int n = 1; game.gameObject.activeSelf && n < 20; n++, guesses++)
        {
            game.itemParent.GetChild(n - 1).GetComponent<itemBtn>().btnClick();
            if (game.gameObject.activeSelf)
            {
                // At this point guesses + 1 presses have been made; for example, after pressing 20
                // and then 1, the text ends in 2.
                Assert.Equal(Txt("gameDesc5") + (guesses + 1), Shown(game, "clickT"));
                Assert.False(open(n));
                Assert.True(open(n + 1));
                Assert.False(open(20));
            }
        }
        Assert.False(game.gameObject.activeSelf);
        // The reward row is taken from GameNumbers by the number of guesses used, and the feel
        // gain is that row's entry under key 31.
        GameNumber row = ConfManager.Instance.GameNumbers[guesses];
        Assert.Equal(string.Format(Txt("gameDesc4"), row.effect_desc), TipBody(true));
        Assert.Equal(feel + row.effects[31], teachers.Feel);
        Host.Do("wait 1");
        Host.Do("call Canvas/TipsPanel/twoPanel/YesBtn:itemBtn.btnClick");
        Host.Do("wait 6");
        // The ad pays the same row's gain again, so the total is twice the entry.
        Assert.Equal(feel + 2 * row.effects[31], teachers.Feel);
    }

    [Fact]
    public void BlackTileAndMentalArithmeticCostALifeForAMissOrATimeoutAndPayTheirLastLevel()
    {
        SchoolData school = RichGame();
        // The black-tile game is started directly, without the game list.
        Host.Do("call GameListManager.StarGame3");
        Game3 black = Games.nGame3;
        // 1.3 seconds without a press counts as a timeout, and the life count drops to 2.
        Host.Do("wait 1.3");
        Assert.Equal(Txt("gameDesc2") + 2, Shown(black, "ScoreT"));
        Press(black.itemParent, true);
        // A right press and then a wrong one leave one life and move the level counter to 2.
        Press(black.itemParent, false);
        Assert.Equal(Txt("gameDesc2") + 1, Shown(black, "ScoreT"));
        Assert.Equal(Txt("gameDesc6") + 2, Shown(black, "clickT"));
        Press(black.itemParent, true);
        // Two more right presses end the game, and the tip names 学生看法+6 as the reward for the last
        // level.
        Press(black.itemParent, true);
        Assert.False(black.gameObject.activeSelf);
        Assert.Equal(string.Format(Txt("gameDesc4"), "学生看法+6"), TipBody(true));
        Host.Do("call SchoolMaster.TipsPanel.CloseTwoPanel");

        float repute = school.Attr.Repute.Value;
        Host.Do("call GameListManager.StarGame4");
        Game4 calc = Games.nGame4;
        // A wrong answer in the mental-arithmetic game disables the pressed button and costs one
        // life.
        itemBtn wrong = Press(calc.itemParent, false);
        Assert.False(wrong.GetComponent<Button>().interactable);
        Assert.Equal(Txt("gameDesc2") + 2, Shown(calc, "ScoreT"));
        for (int stage = 1; stage <= 3; stage++)
        {
            // The right button shows the formula's value.
            string formula = Shown(calc, "showT").Replace("=?", "").Replace("-", "+-");
            itemBtn right = Tile(calc.itemParent, true);
            Assert.Equal(formula.Split('+').Sum(int.Parse).ToString(), Shown(right, "Text"));
            right.btnClick();
        }
        Assert.False(calc.gameObject.activeSelf);
        // Three solved stages pay Repute + 15.
        Assert.Equal(repute + 15, school.Attr.Repute.Value);
    }

    [Fact]
    public void EachGameEndsWithoutRewardWhenItsLivesRunOutOnLevelOne()
    {
        SchoolData school = RichGame();
        // Impact and Repute are kept so the end of the test can show that none of the three games
        // paid anything.
        float[] before = { school.Attr.Impact.Value, school.Attr.Repute.Value };
        Host.Do("call GameListManager.StarGame1");
        // Three misses on level 1 use up every life, and the one-button tip shows gameDesc3
        // instead of a reward.
        for (int i = 0; i < 3; i++)
            Press(Games.nGame1.itemParent, false);
        Assert.False(Games.nGame1.gameObject.activeSelf);
        Assert.Equal(Txt("gameDesc3"), TipBody(false));
        Host.Do("call SchoolMaster.TipsPanel.CloseOnePanel");

        Host.Do("call GameListManager.StarGame3");
        // Five seconds without a press lets the black-tile game's timeouts use up its lives.
        Host.Do("wait 5");
        Assert.False(Games.nGame3.gameObject.activeSelf);
        Host.Do("call SchoolMaster.TipsPanel.CloseOnePanel");

        Host.Do("call GameListManager.StarGame4");
        // The arithmetic game is still running after 89 seconds but has ended two seconds later,
        // which puts its time limit between 89 and 91 seconds.
        Host.Do("wait 89");
        Assert.True(Games.nGame4.gameObject.activeSelf);
        Host.Do("wait 2");
        Assert.False(Games.nGame4.gameObject.activeSelf);
        Assert.Equal(Txt("gameDesc3"), TipBody(false));
        Assert.Equal(before, new[] { school.Attr.Impact.Value, school.Attr.Repute.Value });
    }

    /// <summary>A new school named in slot, from the start screen.</summary>
    private static SchoolData Named(int slot, string name)
    {
        // A new game is started from the start screen in the given slot, and the school's name is
        // typed into the input field before it is confirmed.
        Host.Start();
        Host.Do("call OnfileControl.NewClick " + slot);
        Host.Do("set Canvas/StagePanel/UIManage/schoolNamePanel/nInputField:UnityEngine.UI.InputField.text " + name);
        Host.Do("call SchoolNamePanel.YesBtn");
        return StageManager.Instance.School;
    }

    [Fact]
    public void SystemPanelShowsAndCopiesTheServersContactsAndOpensTheVersionGameListAndForum()
    {
        NewGame();
        Host.Do("call UIManage.ShowSystemPanel true");
        SystemPanel panel = UIManage.nInstace.systemPanel;
        // The three contact lines combine each label with the value the server supplied.
        Assert.Equal(new[] { Txt("contactDesc1") + "123456789", Txt("contactDesc2") + "game_studio", Txt("contactDesc3") + "987654321" },
            new[] { panel.qqT.text, panel.wxT.text, panel.dyT.text });
        foreach (var copy in new[] { ("CopyQQ", "123456789"), ("CopyWX", "game_studio"), ("CopyDY", "987654321") })
        {
            // Text1 is cleared before each copy so that the assert sees the message written by
            // this call and not one left over from before.
            PanelAnima.nInstace.Text1.text = "";
            Host.Do("call SystemPanel." + copy.Item1);
            Assert.Equal(copy.Item2, GUIUtility.systemCopyBuffer);
            Assert.Equal(Txt("CopyDesc"), PanelAnima.nInstace.Text1.text);
        }
        // The version and recommend buttons fill panels under the ServerSDK object with the
        // server's version and game list.
        Host.Do("call SystemPanel.UpdateClick");
        Host.Do("call SystemPanel.RecommendClick");
        Transform sdk = GameObject.Find("ServerSDK").transform;
        Assert.Equal("最新版本: 1.0.0", Shown(sdk, "VersionPanel/Text"));
        Assert.Equal("示例游戏 http://game.example/games/1", Shown(sdk, "GameListPanel/Text"));
        Host.Do("call SystemPanel.ForumClick");
        Assert.Equal("暂未开放!", PanelAnima.nInstace.Text1.text);
    }

    [Fact]
    public void AForcedUpdateInTheServerInfoShowsTheUpdatePrompt()
    {
        // The server info is placed in a temp file that Start reads; it is deleted right after,
        // because only the prompt that Start built is checked.
        _server.InfoFile = Path.GetTempFileName();
        File.WriteAllText(_server.InfoFile, "{\"version\": \"1.1.0\", \"force_upd\": true}");
        Host.Start();
        File.Delete(_server.InfoFile);
        Assert.Equal("发现新版本 1.1.0, 请更新后继续游戏", Shown(GameObject.Find("ServerSDK").transform, "ForceUpdPanel/Text"));
    }

    [Fact]
    public void RankUploadsTheScoreAndListsTheServersOrderOrTipsWhenTheServerIsDown()
    {
        int[] scores = new int[2];
        // Slot 1 uploads first and slot 0 second; only slot 0 builds and completes college 101,
        // which gives it the higher score.
        for (int slot = 1; slot >= 0; slot--)
        {
            SchoolData school = Named(slot, slot == 1 ? "北辰" : "明德");
            if (slot == 0)
            {
                school.CollegeMgr.DoBuild(1, 101);
                school.CollegeMgr.GetData(101).Build.Complete();
            }
            scores[slot] = school.Score;
            Host.Do("call UIManage.ShowSystemPanel true");
            Host.Do("call SystemPanel.RankClick");
            // The short wait lets the upload and the ranking reply arrive before the panel is
            // read.
            Host.Do("wait 0.1");
        }
        Assert.True(scores[0] > scores[1]);
        SystemPanel panel = UIManage.nInstace.systemPanel;
        // The panel heads the list with the rank of the school that uploaded last, here 1.
        Assert.Equal(Txt("rankDesc") + 1, Shown(panel.phPanel, "Text"));
        Func<int, string> row = i => string.Join(" ", new[] { "nameT", "rankT", "scoreT", "levelT" }.Select(c => Shown(panel.phParent.GetChild(i), c)));
        string level = ConfManager.Instance.SchoolLevels[1].name;
        Assert.Equal(new[] { "明德学校 1 " + Txt("scoreDesc") + scores[0] + " " + level, "北辰学校 2 " + Txt("scoreDesc") + scores[1] + " " + level },
            new[] { row(0), row(1) });
        // Only two schools have uploaded, so the third row stays hidden.
        Assert.False(panel.phParent.GetChild(2).gameObject.activeSelf);

        Host.Do("call SystemPanel.GDClick");
        Assert.False(panel.phPanel.gameObject.activeSelf);
        // With the server stopped, a ranking request shows TipsDesc16, and the list from the
        // earlier reply stays in place.
        _server.Stop();
        Host.Do("call SystemPanel.RankClick");
        Host.Do("wait 0.1");
        Assert.Equal(Txt("TipsDesc16"), PanelAnima.nInstace.Text1.text);
        Assert.Equal("明德学校", Shown(panel.phParent.GetChild(0), "nameT"));
    }

    [Fact]
    public void ReturningSavesAndTheSlotContinuesFromTheTitleInTheLanguageChosen()
    {
        SchoolData school = Named(0, "明德");
        // The money value is unusual so that it can be recognised after the save and reload.
        school.Attr.Money.Update(4242421);
        try
        {
            Host.Do("call LanguageTool.Set TChinese");
            // 状态栏再显示时按新的语言刷新
            Host.Do("call Canvas/StagePanel/LayoutControl:UnityEngine.GameObject.SetActive false");
            Host.Do("call Canvas/StagePanel/LayoutControl:UnityEngine.GameObject.SetActive true");
            // Hiding and showing the bar refreshes it, so the college button now reads in
            // Traditional Chinese.
            Assert.Equal("學院", Shown(StageManager.Instance.LayoutControl.CollegeBtn, "Text"));
            Assert.EndsWith(" (暫停)", StageManager.Instance.LayoutControl.TimeText.text);
            Host.Do("call UIManage.ShowSystemPanel true");
            // Returning to the title saves the slot; continuing it then restores the money and
            // keeps the chosen language on the bar.
            Host.Do("call SystemPanel.ReturnClick");
            Host.Do("wait 0.1");
            Assert.True(StartManager.Instance.OnfileControl.gameObject.activeInHierarchy);
            Assert.Equal("明德", Shown(StartManager.Instance.OnfileControl.itemParent.GetChild(0), "nameT"));
            Host.Do("call OnfileControl.ContinueClick 0");
            Assert.Equal(4242421, StageManager.Instance.School.Attr.Money.Value);
            LayoutControl bar = StageManager.Instance.LayoutControl;
            Assert.Equal("明德學校", bar.NameText.text);
            Assert.StartsWith("教師", bar.TeacherText.text);
        }
        finally
        {
            // The language is reset in finally so that later tests start in Simplified Chinese.
            LanguageTool.Set(LanguageKind.SChinese);
        }
    }

    [Fact]
    public void TheSlotIsWrittenOutEachDayAndOnQuitting()
    {
        SchoolData school = NewGame().School;
        // The save file is read as text, so the tests look for the unusual money value in it.
        string file = Path.Combine(Application.persistentDataPath, "playerprefs.json");
        school.Attr.Money.Update(4242421);
        // Changing money does not write the file by itself; the save comes only with the day that
        // passes during the one-second wait.
        Assert.DoesNotContain("4242421", File.ReadAllText(file));
        Host.Do("wait 1");
        Assert.Contains("4242421", File.ReadAllText(file));
        school.Attr.Money.Update(5353531);
        Assert.DoesNotContain("5353531", File.ReadAllText(file));
        // Quitting, as the host does at the end of its input.
        Engine.Reset();
        Assert.Contains("5353531", File.ReadAllText(file));
    }

    [Fact]
    public void AdsControlFallsBackWhenNothingIsReadyShowsTheLoadedNetworksAdAndLoadsTheNextOne()
    {
        Host.Start();
        AdsControl ads = AdsControl.Instance;
        var got = new List<string>();
        AdCallback call = (name, type) => got.Add(name + " " + type);
        // Exactly one advert wrapper must report a reward as ready, and Assert.Single returns that
        // wrapper.
        Func<CallAdvert> ready = () => Assert.Single(ads.gameObject.GetComponentsInChildren<CallAdvert>(true), w => w.CanReward());
        // Nothing has loaded yet, so the insert is refused.
        Assert.False(ads.ShowInsert(call));
        Host.Do("wait 2");
        Assert.True(ads.CanInsert());
        CallAdvert shown = ready();
        Assert.True(ads.ShowAdvert(call));
        Host.Do("wait 6");
        // The refused insert reported type None through the callback, and the shown advert then
        // reported exactly one Reward.
        Assert.Equal(" None", got[0]);
        Assert.EndsWith(" Reward", Assert.Single(got.Skip(1)));
        Host.Do("wait 2");
        // After the ad is shown, another wrapper becomes the ready one, which shows that the next
        // ad was loaded.
        Assert.NotSame(shown, ready());
        // A loaded admob reward ad that fails to show reports None.
        CallAdmob admob = ads.GetComponent<CallAdmob>();
        admob.LoadReward();
        Host.Do("wait 2");
        Assert.True(admob.ShowReward(call));
        // The failure event is raised by hand on an ad that was shown.
        admob.OnRewardFailedToShow(null, new GoogleMobileAds.Api.AdErrorEventArgs());
        Assert.Equal("admob None", got.Last());
    }

    [Fact]
    public void ActivationCodeCheckRefusesAWrongOrAnEmptyCode()
    {
        Host.Start();
        CodeControl pay = AdsControl.Instance.GetComponent<CodeControl>();
        var results = new List<PayResult>();
        pay.PayCallback = (id, result) => results.Add(result);
        // An item of the test's own, so the codes reach the comparison.
        pay.Init(8, "test-secret", "0123456789abcdef");
        pay.AddData(1, "test_code", "01");
        pay.Pay(1, "0123456789abcdef0123456789abcdef");
        pay.Pay(1, "");
        pay.Pay(1);
        // A wrong code, an empty code and no code each fail, and nothing is stored, neither in the
        // item's data nor under its PlayerPrefs key.
        Assert.Equal(new[] { PayResult.PayError, PayResult.PayError, PayResult.PayError }, results);
        Assert.Equal(0, pay.GetData(1).Count);
        Assert.False(PlayerPrefs.HasKey("test_code"));
    }

    [Theory]
    [InlineData(1080, 2340, 1080, 2340)]
    [InlineData(1440, 1920, 810, 1440)]
    public void TheSchoolScreenTakesTheCanvasSizeAndTheMapScalesToItsHeight(int width, int height, float panelWidth, float panelHeight)
    {
        // The resolution is set before the game starts so that the stage panel is laid out for it.
        Screen.SetResolution(width, height, false);
        try
        {
            NewGame();
            Assert.Equal(new Vector2(panelWidth, panelHeight), ((RectTransform)GameControl.Instance.StagePanel.transform).sizeDelta);
            // The map's scale is (panel height - 330) / 1440: at 1440 high this is 1110 / 1440 ≈
            // 0.771, and at 2340 high it is 2010 / 1440 ≈ 1.396.
            Assert.Equal((panelHeight - 330) / 1440, CollegeBtns.nInstace.transform.localScale.x, 4);
        }
        finally
        {
            // Restoring 1080x1920 keeps later tests on the default size.
            Screen.SetResolution(1080, 1920, false);
        }
    }
}
