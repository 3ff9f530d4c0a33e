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
    private const string System = "Canvas/StagePanel/UIManage/systemPanel";

    private static GameListManager Games { get { return GameListManager.nInstace; } }

    private static string Shown(Component panel, string child)
    {
        return panel.transform.Find(child).GetComponent<Text>().text;
    }

    private static string TipBody(bool two)
    {
        return two ? Shown(TipsPanel.nInstace.twoPanel.transform, "Body") : Shown(TipsPanel.nInstace.onePanel.transform, "Scroll/Viewport/Body");
    }

    /// <summary>The first shown, pressable tile whose data is right (the odd colour, the black tile, the answer) or wrong.</summary>
    private static itemBtn Tile(Transform tiles, bool right)
    {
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
        Assert.Equal(ConfigType.ErrorCode.正确, school.CollegeMgr.DoBuild(2, 102));
        Host.Do("call LayoutControl.GameListClick");
        Transform rows = UIManage.nInstace.nGameListPanel.itemParent;
        Assert.Equal(new[] { "文学院 找颜色 声望", "理学院 猜数字 " }, Enumerable.Range(0, rows.childCount)
            .Select(i => rows.GetChild(i)).Select(r => Shown(r, "nameT") + " " + Shown(r, "gNameT") + " " + Shown(r, "descT")));
        Host.Do("call Canvas/StagePanel/UIManage/nGameListPanel/itemParent/0/XQBtn:itemBtn.btnClick");
        Game1 game = Games.nGame1;
        Assert.True(game.gameObject.activeSelf);
        Assert.False(UIManage.nInstace.nGameListPanel.gameObject.activeSelf);

        // Level 1 cleared, a miss, level 2 cleared, then level 3 times out: level 2's reward.
        float impact = school.Attr.Impact.Value;
        int sent = CallUmeng.Instance.Records.Count;
        Press(game.itemParent, true);
        Assert.Equal(25, Enumerable.Range(0, game.itemParent.childCount).Count(i => game.itemParent.GetChild(i).gameObject.activeSelf));
        Press(game.itemParent, false);
        Assert.Equal(Txt("gameDesc2") + 2, Shown(game, "clickT"));
        Press(game.itemParent, true);
        Assert.Equal("找颜色  (3/3)", Shown(game, "descT"));
        Host.Do("wait 31");
        Assert.False(game.gameObject.activeSelf);
        Assert.Equal(string.Format(Txt("gameDesc4"), "声望+10"), TipBody(true));
        Assert.Equal(impact + 10, school.Attr.Impact.Value);

        Host.Do("call Canvas/TipsPanel/twoPanel/YesBtn:itemBtn.btnClick");
        Assert.Equal(impact + 20, school.Attr.Impact.Value);
        Assert.Equal(new[] { "stat clickAD1 1", "stat showAD1 1" }, CallUmeng.Instance.Records.Skip(sent));
    }

    [Fact]
    public void GuessTheNumberShutsOffTheSideAMissRulesOutAndCountsEveryGuessButGivesNothing()
    {
        SchoolData school = RichGame();
        school.CollegeMgr.DoBuild(2, 102);
        Host.Do("call LayoutControl.GameListClick");
        UIManage.nInstace.nGameListPanel.itemParent.GetChild(1).Find("XQBtn").GetComponent<itemBtn>().btnClick();
        Game2 game = Games.nGame2;
        Func<int, bool> open = n => game.itemParent.GetChild(n - 1).GetComponent<Button>().interactable;
        int score = school.Score;
        // 20 first: a miss shuts off 20 only; then upwards from 1, each miss shuts off itself and below.
        game.itemParent.GetChild(19).GetComponent<itemBtn>().btnClick();
        int guesses = 1;
        for (int n = 1; game.gameObject.activeSelf && n < 20; n++, guesses++)
        {
            game.itemParent.GetChild(n - 1).GetComponent<itemBtn>().btnClick();
            if (game.gameObject.activeSelf)
            {
                Assert.Equal(Txt("gameDesc5") + (guesses + 1), Shown(game, "clickT"));
                Assert.False(open(n));
                Assert.True(open(n + 1));
                Assert.False(open(20));
            }
        }
        Assert.False(game.gameObject.activeSelf);
        Assert.Contains("这里还要读取配置", TipBody(true));
        Host.Do("call Canvas/TipsPanel/twoPanel/YesBtn:itemBtn.btnClick");
        Assert.Equal(score, school.Score);
    }

    [Fact]
    public void BlackTileAndMentalArithmeticCostALifeForAMissOrATimeoutAndPayTheirLastLevel()
    {
        SchoolData school = RichGame();
        Host.Do("call GameListManager.StarGame3");
        Game3 black = Games.nGame3;
        Host.Do("wait 1.3");
        Assert.Equal(Txt("gameDesc2") + 2, Shown(black, "ScoreT"));
        Press(black.itemParent, true);
        Press(black.itemParent, false);
        Assert.Equal(Txt("gameDesc2") + 1, Shown(black, "ScoreT"));
        Assert.Equal(Txt("gameDesc6") + 2, Shown(black, "clickT"));
        Press(black.itemParent, true);
        Press(black.itemParent, true);
        Assert.False(black.gameObject.activeSelf);
        Assert.Equal(string.Format(Txt("gameDesc4"), "学生看法+6"), TipBody(true));
        Host.Do("call SchoolMaster.TipsPanel.CloseTwoPanel");

        float repute = school.Attr.Repute.Value;
        Host.Do("call GameListManager.StarGame4");
        Game4 calc = Games.nGame4;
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
        Assert.Equal(repute + 15, school.Attr.Repute.Value);
    }

    [Fact]
    public void EachGameEndsWithoutRewardWhenItsLivesRunOutOnLevelOne()
    {
        SchoolData school = RichGame();
        float[] before = { school.Attr.Impact.Value, school.Attr.Repute.Value };
        Host.Do("call GameListManager.StarGame1");
        for (int i = 0; i < 3; i++)
            Press(Games.nGame1.itemParent, false);
        Assert.False(Games.nGame1.gameObject.activeSelf);
        Assert.Equal(Txt("gameDesc3"), TipBody(false));
        Host.Do("call SchoolMaster.TipsPanel.CloseOnePanel");

        Host.Do("call GameListManager.StarGame3");
        Host.Do("wait 5");
        Assert.False(Games.nGame3.gameObject.activeSelf);
        Host.Do("call SchoolMaster.TipsPanel.CloseOnePanel");

        Host.Do("call GameListManager.StarGame4");
        Host.Do("wait 89");
        Assert.True(Games.nGame4.gameObject.activeSelf);
        Host.Do("wait 2");
        Assert.False(Games.nGame4.gameObject.activeSelf);
        Assert.Equal(Txt("gameDesc3"), TipBody(false));
        Assert.Equal(before, new[] { school.Attr.Impact.Value, school.Attr.Repute.Value });
    }
}
