/*
 * Drives the school's administration screens end to end and checks them against the game model.
 * Each test starts a game with NewGame or RichGame from the statically imported Play helpers and
 * acts through Host.Do command strings: "call" runs a component method found by scene path and
 * "set" writes a member; both use a ":Component.member" suffix. "wait" lets game time pass. The
 * test then reads the visible UI text and the SchoolData values. T, Rows and Names walk panel
 * children by transform path, and Toast, OneBody, TwoBody and Buttons read the shared toast, tips
 * and popup panels that many flows end in. Expected values are mostly rebuilt from ConfManager
 * tables and Txt lookups, so a config change moves both sides of an assertion.
 */
using System.Collections.Generic;
using System.Linq;
using SchoolMaster;
using SchoolMaster.Base;
using SchoolMaster.Conf;
using SchoolMaster.Data;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

/// <summary>The administration building, the school's money and its statistics, played through the host's scene "main".</summary>
public class AdminJobTests : ServerTests
{
    /// <summary>
    /// Prefix for Host.Do paths into the admin panel; the child paths appended to it must match the
    /// scene hierarchy exactly.
    /// </summary>
    private const string Admin = "Canvas/StagePanel/UIManage/adminPanel";
    private static ConfManager Conf { get { return ConfManager.Instance; } }
    private static UIManage UI { get { return UIManage.nInstace; } }

    /// <summary>
    /// A wrong path makes Find return null, and the chained GetComponent then throws, so a renamed
    /// child fails the test at once rather than reading an empty text.
    /// </summary>
    private static Text T(Component panel, string path)
    {
        return panel.transform.Find(path).GetComponent<Text>();
    }

    /// <summary>
    /// Keeps the container's children in sibling order but drops those whose own active flag is
    /// off. For example, five pooled slots with two active give two rows, so lists compare as a
    /// player sees them.
    /// </summary>
    private static Transform[] Rows(Component panel, string path)
    {
        Transform content = panel.transform.Find(path);
        return Enumerable.Range(0, content.childCount).Select(content.GetChild).Where(r => r.gameObject.activeSelf).ToArray();
    }

    /// <summary>
    /// The arrays are compared in order by most callers, so a change in row ordering fails them
    /// unless the caller sorts, as the partner test does.
    /// </summary>
    private static string[] Names(Component panel, string path)
    {
        return Rows(panel, path).Select(r => T(r, "nameT").text).ToArray();
    }

    /// <summary>Presses the yes button of the two-button confirmation and lets it close.</summary>
    private static void Confirm()
    {
        Host.Do("call Canvas/TipsPanel/twoPanel/YesBtn:itemBtn.btnClick");
        Host.Do("call SchoolMaster.TipsPanel.CloseTwoPanel");
        // Lets 0.6 seconds pass in the host so whatever the press triggered has run before the
        // caller reads OneBody, TwoBody or Toast.
        Host.Do("wait 0.6");
    }

    /// <summary>
    /// Labels of the active popup buttons in sibling order; the settlement test compares them with
    /// FormInfo fields to learn which choices are on offer.
    /// </summary>
    private static string[] Buttons()
    {
        Transform b = Popup.Buttons;
        return Enumerable.Range(0, b.childCount).Select(b.GetChild).Where(c => c.gameObject.activeSelf).Select(c => T(c, "Text").text).ToArray();
    }

    private static string Toast { get { return PanelAnima.nInstace.Text1.text; } }
    private static string OneBody { get { return TipsPanel.nInstace.onePanel.transform.Find("Scroll/Viewport/Body").GetComponent<Text>().text; } }
    private static string TwoBody { get { return TipsPanel.nInstace.twoPanel.transform.Find("Body").GetComponent<Text>().text; } }

    [Fact]
    public void TheTopBarShowsTheNextLevelsNeedsTheTipsOfTheLevelAndTheExpectedSpending()
    {
        SchoolData school = RichGame();
        school.CollegeMgr.DoBuild(2, 102);
        // With college 102 finished, the level-2 list shows need 1 uncoloured and need 2 inside
        // the red colour tag.
        school.CollegeMgr.GetData(102).Build.Complete();
        Host.Do("call LayoutControl.LevelBtnClick");
        Assert.Contains("\n1:" + Conf.SchoolConds[2][1].desc, OneBody);
        Assert.Contains("<color=#F12D2D>2:" + Conf.SchoolConds[2][2].desc, OneBody);
        // At level 3 the same button shows only maxLevelDesc, so this test treats 3 as the top
        // level.
        school.Attr.Level.Update(3);
        Host.Do("call LayoutControl.LevelBtnClick");
        Assert.Equal(Txt("maxLevelDesc"), OneBody);

        // 帮助: 只列出学校等级已达到的提示
        school.Attr.Level.Update(1);
        Host.Do("call LayoutControl.HelpBtn");
        Assert.Equal(new[] { "资金", "学院" }, Names(UI.nHelpPanel, "itemParent"));
        // The help panel is closed before it is reopened so that the level-2 list is built fresh.
        Host.Do("call HelpPanel.ClosePanel");
        school.Attr.Level.Update(2);
        Host.Do("call LayoutControl.HelpBtn");
        Assert.Equal(new[] { "资金", "学院", "合作" }, Names(UI.nHelpPanel, "itemParent"));
        Host.Do("call HelpPanel.ClosePanel");

        // 资金警告: 钱少于到新学年前的预计支出时出现, 点开说出这笔支出
        Reach(1, 10, 6);
        Settle();
        // Money.Update sets the value, as the later build test shows by expecting exactly 1000000
        // minus the build cost. Here it drops the money below the estimate so the warning button
        // appears.
        school.Attr.Money.Update(1000);
        Assert.True(UI.nWarningBtn.gameObject.activeSelf);
        Host.Do("call WarningBtn.ClickBtn");
        // The warning quotes ten times GetExpend; for example, an expend of 3000 gives
        // ValueAddUnit(30000).
        Assert.Equal(string.Format(Txt("MoneyWarnDesc"), (10 * school.GetExpend()).ValueAddUnit()), OneBody);
    }

    [Fact]
    public void APolicyToggleSetsItsKindAndTheContestButtonWaitsForAClub()
    {
        SchoolData school = NewGame().School;
        Host.Do("call UIManage.ShowAdminPanel true");
        AdminPanel admin = UI.adminPanel;
        Transform[] rows = Rows(admin, "zcPanel/Viewport/Content");
        // Rows are assumed to follow the dictionary order of PolicyKinds, which the next assertion
        // checks by name.
        int[] kinds = Conf.PolicyKinds.Keys.ToArray();
        Assert.Equal(kinds.Select(k => Conf.PolicyKinds[k].name), Names(admin, "zcPanel/Viewport/Content"));
        for (int k = 0; k < kinds.Length; k++)
        {
            // ElementAt(1) is the second policy of the kind and matches the toggle under "Btns/1".
            PolicyItem second = Conf.PolicyItems[kinds[k]].Values.ElementAt(1);
            string path = Admin + "/zcPanel/Viewport/Content/" + rows[k].name + "/Btns/1";
            // The toggle is switched on before btnClick is called, as a real click would leave it.
            Host.Do("set " + path + ":UnityEngine.UI.Toggle.isOn True");
            Host.Do("call " + path + ":ToggleBtn.btnClick");
            Assert.Equal(second.id, school.GovernMgr.Policy.Datas[kinds[k]]);
            Assert.Equal(second.desc, Toast);
        }

        Assert.False(admin.zcPanel.transform.Find("competitionBtn").gameObject.activeSelf);
        school.AssociaMgr.Append(1);
        Host.Do("call UIManage.ShowAdminPanel true");
        // The contest button shows only after a club exists and the panel has been shown again.
        Assert.True(admin.zcPanel.transform.Find("competitionBtn").gameObject.activeSelf);
    }

    [Fact]
    public void AnOfficeIsBuiltAndUpgradedOnConfirmUnlessMoneyIsShort()
    {
        SchoolData school = NewGame().School;
        school.Attr.Money.Update(100000);
        Host.Do("call UIManage.ShowAdminPanel true");
        Host.Do("call AdminPanel.HQClick");
        Host.Do("call AdminPanel.CreatHQ");
        AdminPanel admin = UI.adminPanel;
        const string build = Admin + "/hqPanel/CreatPanel/Scroll View/Viewport/Content/0";
        Assert.Equal(new[] { Conf.LogistcItems[2].name }, Names(admin, "hqPanel/CreatPanel/Scroll View/Viewport/Content"));
        Host.Do("call " + build + "/Button:itemBtn.btnClick");
        Assert.Equal(string.Format(Txt("Tipsdesc24"), Conf.LogistcLevels[2][1].keep_cost.ValueAddUnit()), TwoBody);
        Confirm();
        // 100000 is short of the build cost, so the error code text appears and office 2 is not
        // created.
        Assert.Equal(ConfigType.ErrorCode.货币不够.ToString(), OneBody);
        Assert.False(school.LogistcMgr.Datas.ContainsKey(2));

        school.Attr.Money.Update(1000000);
        Host.Do("call " + build + "/Button:itemBtn.btnClick");
        Confirm();
        Assert.Equal(BuildState.Build, school.LogistcMgr.Datas[2].State);
        Assert.Equal(1000000 - Conf.LogistcItems[2].build_cost, school.Attr.Money.Value);
        Assert.Equal(Txt("Result1Desc"), Toast);
        Assert.False(admin.hqCreatPanel.activeSelf);

        // 升级后勤处: 提示维护费的变化, 确认后付费进入升级
        const string rows = Admin + "/hqPanel/Scroll/Viewport/Content/";
        // Row "0" is office 1, which a new game already has. The new office 2 appears as row
        // "0(Clone)", hence the upgrade lands on Datas[1].
        Host.Do("call " + rows + "0/sjBtn:itemBtn.btnClick");
        // The three upkeep figures are literals and depend on the current LogistcLevels config.
        Assert.Equal(string.Format(Txt("Tipsdesc23"), "1万", "1万", "2万"), TwoBody);
        Confirm();
        Assert.Equal(BuildState.Upgrade, school.LogistcMgr.Datas[1].State);
        // Together with the earlier assertion, 800000 requires office 2's build_cost to be 200000,
        // for example 1000000 − 200000.
        Assert.Equal(800000 - Conf.LogistcLevels[1][1].next_cost, school.Attr.Money.Value);
        // 建造中的不计维护费, 升级中的计当前等级的
        Assert.Equal(Txt("mMaintainDesc") + "1万", T(admin, "UpkeepText").text);

        // 新办公室联系的高中还没有合作伙伴
        Host.Do("call " + rows + "0(Clone)/xqBtn:itemBtn.btnClick");
        Assert.Equal(Txt("TipsDesc6"), Toast);
        Assert.False(admin.hqXQPanel.activeSelf);

        Host.Do("call AdminPanel.Close");
        // The panel is closed first. Playing past next_days of the upgrade leaves office 1 at
        // level 2.
        PlayUntil("LogistcUpgrade", Conf.LogistcLevels[1][1].next_days + 2);
        Assert.Equal(2, school.LogistcMgr.Datas[1].Level);
    }

    [Fact]
    public void PartnersOpenAtLevel2ThenAreInvitedOnceEndedAndSetToAuto()
    {
        SchoolData school = NewGame().School;
        AdminPanel admin = UI.adminPanel;
        Host.Do("call UIManage.ShowAdminPanel true");
        Host.Do("call AdminPanel.HZClick");
        string locked;
        // CheckFunc yields the lock message, and the toast from HZClick must equal it while the
        // partner panel stays closed below level 2.
        Assert.False(school.CheckFunc("coopera", out locked));
        Assert.Equal(locked, Toast);
        Assert.False(admin.hzPanel.activeSelf);

        school.Attr.Level.Update(2);
        CooperaData high = school.CooperaMgr.GetData(1);
        // Partners 1 and 5 are entered with values 10 and 3, so the row counts 2 partners.
        high.Info.Update(1, 10);
        high.Info.Update(5, 3);
        Host.Do("call UIManage.ShowAdminPanel true");
        Host.Do("call AdminPanel.HZClick");
        Assert.Equal(Txt("NumberDesc") + 2, T(admin, "hzPanel/Viewport/Content/0/Text").text);
        Host.Do("call " + Admin + "/hzPanel/Viewport/Content/0/XQBtn:itemBtn.btnClick");
        const string partners = "hzXQPanel/Scroll View/Viewport/Content";
        // Both sides are sorted because the row order is not part of the rule. The third row is
        // the attract-progress entry with high.Progress as a percentage.
        Assert.Equal(new[] { "第一中学", "第二中学", Txt("attractDesc3") + high.Progress + "%" }.OrderBy(n => n), Names(admin, partners).OrderBy(n => n));
        // Rows are looked up again on each use because a click may rebuild the list.
        System.Func<string, Transform> row = name => Rows(admin, partners).First(r => T(r, "nameT").text == name);
        // itemBtn.btnClick is called directly rather than through Host.Do; the result is the same
        // invite for partner 1.
        row("第一中学").Find("yqBtn").GetComponent<itemBtn>().btnClick();
        Assert.True(high.Act.Exist(1));
        Assert.False(row("第一中学").Find("yqBtn").GetComponent<Button>().interactable);
        Assert.Equal(Txt("alreadyInvite"), T(row("第一中学"), "yqBtn/Text").text);

        Host.Do("set " + Admin + "/aiToggle:UnityEngine.UI.Toggle.isOn True");
        Host.Do("call " + Admin + "/aiToggle:ToggleBtn.btnClick");
        Assert.Equal(1, high.Auto.Value);

        // Ending 第二中学 removes partner 5, leaving only key 1 and a count of 1.
        row("第二中学").Find("zzBtn").GetComponent<itemBtn>().btnClick();
        Assert.Equal(new[] { 1 }, high.Info.Datas.Keys);
        Assert.Equal(Txt("NumberDesc") + 1, T(admin, "hzPanel/Viewport/Content/0/Text").text);
        PlayUntil("CooperaArrive", 11);
        // Partner 1 started at 10 and must have grown to between 11 and 13 by the time
        // CooperaArrive is reached.
        Assert.InRange(high.Info.Value(1), 11, 13);
    }

    [Fact]
    public void ActivitiesAndContestsArePickedInTheirPanelsAndKeptOnlyOnYes()
    {
        SchoolData school = RichGame();
        Host.Do("call UIManage.ShowAdminPanel true");
        Host.Do("call AdminPanel.PlanBtn");
        Assert.Equal(new[] { Conf.ActivityItems[1].name }, Names(UI.activityPanel, "itemParent"));
        Host.Do("call ActivityPanel.Close");
        Host.Do("call AdminPanel.Close");

        // 第 5 年校庆也能办; 选了又取消的不算
        Reach(5, 9, 2);
        Settle();
        const string rows = "Canvas/StagePanel/UIManage/activityPanel/itemParent/";
        Host.Do("call UIManage.ShowActivityPanel true");
        Transform[] shown = Rows(UI.activityPanel, "itemParent");
        // Costs come from ActivityCosts keyed first by school level, then by activity id.
        Assert.Equal(new[] { 1, 2 }.Select(id => Txt("SpendDesc") + Conf.ActivityCosts[school.Attr.Level.Value][id].cost.ValueAddUnit()), shown.Select(r => T(r, "coinT").text));
        // 运动会在定计划的这一年 10 月举办
        Assert.Equal(string.Format(Txt("TimeDesc"), 5, 10, 20), T(shown[0], "timeT").text);
        Host.Do("call " + rows + "0/Panel/openBtn:itemBtn.btnClick");
        Host.Do("call " + rows + "0(Clone)/Panel/openBtn:itemBtn.btnClick");
        // Row 0 is opened then closed, and only row "0(Clone)" stays picked, so the saved plan
        // holds activity 2 alone.
        Host.Do("call " + rows + "0/Panel/closeBtn:itemBtn.btnClick");
        Host.Do("call ActivityPanel.YesClick");
        Assert.Equal(new[] { 2 }, school.GovernMgr.Activity.Datas);

        // 比赛只列出有同名社团的, 还在建的不算; 篮球联赛也在这一年 11 月
        school.AssociaMgr.DoBuild(1);
        Host.Do("call UIManage.ShowCompetitionPanel true");
        // DoBuild starts the club, but it does not yet count for contests.
        Assert.Empty(Names(UI.nCompetitionPanel, "itemParent"));
        Host.Do("call CompetitionPanel.Close");
        school.AssociaMgr.GetData(1).Change(BuildState.Build, 1);
        // After Change and one second of game time, the club makes contest 1 available.
        Host.Do("wait 1");
        Host.Do("call UIManage.ShowCompetitionPanel true");
        Assert.Equal(new[] { Conf.ContestItems[1].name }, Names(UI.nCompetitionPanel, "itemParent"));
        Assert.Equal(string.Format(Txt("TimeDesc"), 5, 11, 20), T(Rows(UI.nCompetitionPanel, "itemParent")[0], "timeT").text);
        Host.Do("call Canvas/StagePanel/UIManage/nCompetitionPanel/itemParent/0/Panel/openBtn:itemBtn.btnClick");
        Host.Do("call CompetitionPanel.YesClick");
        Assert.Equal(new[] { 1 }, school.GovernMgr.Contest.Datas);
    }

    [Theory]
    [InlineData("loan")]
    [InlineData("sponsor")]
    [InlineData("bankrupt")]
    public void ShortOfMoneyTheSettlementOffersALoanASponsorOrBankruptcy(string choice)
    {
        SchoolData school = NewGame().School;
        // With this call at 0 and only 1000 money, the month's settlement cannot be paid, and the
        // popup says so.
        school.GovernMgr.MultiSubsidy(0);
        school.Attr.Money.Update(1000);
        Reach(1, 10, 1);
        Expect("MonthSettle");
        FormInfo form = Conf.FormInfos["MonthSettle"];
        // Profit is taken before any choice and is reused below; it is negative here.
        long profit = school.GetIncome() - school.GetExpend();
        Assert.Equal(new[] { form.fourth, form.fifth, form.second, form.third }, Buttons());
        Assert.Contains(Txt("UnableSettleDesc"), Popup.Content.text);
        SchoolLevel level = Conf.SchoolLevels[1];
        switch (choice)
        {
            case "loan":
                Host.Do("call PopupControl.OnButtonClick 1");
                LoanPanel loan = UI.nLoanPanel;
                Assert.Equal("消耗名声：" + level.loan_repute, T(loan, "renownT").text);
                Assert.Equal(school.GovernMgr.LoanCalc(1).ValueAddUnit(), T(loan, "backT/valueT").text);
                Host.Do("set Canvas/StagePanel/UIManage/nLoanPanel/yearT/Dropdown:UnityEngine.UI.Dropdown.value 2");
                // Option 2 is expected to spread 110% of loan_money over 60 payments, rounded up.
                // For example, a loan of 100000 gives 110000, and (109999)/60+1 = 1834 a month.
                int monthly = (level.loan_money * 110 / 100 - 1) / 60 + 1;
                Assert.Equal(monthly.ValueAddUnit(), T(loan, "backT/valueT").text);
                Host.Do("call LoanPanel.YesBtn");
                Assert.Equal(1000 + level.loan_money, school.Attr.Money.Value);
                // The loan is paid out at once, and its repute cost shows in Repute.Intv as a
                // negative change.
                Assert.Equal(-level.loan_repute, school.Attr.Repute.Intv);
                Assert.Equal(monthly, school.GovernMgr.GetRefund());
                Assert.Equal(new[] { form.first, form.second, form.third }, Buttons());
                Host.Do("call PopupControl.OnButtonClick 0");
                // Settling adds the earlier profit and takes the first repayment.
                Assert.Equal(1000 + level.loan_money + profit - monthly, school.Attr.Money.Value);

                // 还着贷款时再缺钱, 就不能再贷
                school.Attr.Money.Update(1000);
                Reach(1, 11, 1);
                Expect("MonthSettle");
                // While a loan is being repaid the loan button is gone and UnableLoanDesc explains
                // why.
                Assert.Equal(new[] { form.fourth, form.second, form.third }, Buttons());
                Assert.Contains(Txt("UnableLoanDesc"), Popup.Content.text);
                break;
            case "sponsor":
                Host.Do("call PopupControl.OnButtonClick 3");
                // Six seconds covers the five-second rewarded video of the ad stub, after which
                // the sponsorship is paid.
                Host.Do("wait 6");
                long sponsored = school.Attr.Money.Value - 1000;
                // The lower bound means the sponsorship at least covers the shortfall. For
                // example, a profit of −5000 and sponsor_money of [2000, 10000] give max(4000,
                // 2000) = 4000.
                Assert.InRange(sponsored, System.Math.Max(-(1000 + profit), level.sponsor_money[0]), level.sponsor_money[1]);
                Assert.Equal(new[] { form.first, form.second }, Buttons());
                // 结算前钱又花掉了: 提示本月的亏损
                school.Attr.Money.Update(-profit - 1);
                Host.Do("call PopupControl.OnButtonClick 0");
                Assert.Equal("资金不足，本月亏损" + -profit + "，无法结算", Toast);
                school.Attr.Money.Update(1000 + sponsored);
                Host.Do("call PopupControl.OnButtonClick 0");
                Assert.Equal(1000 + sponsored + profit, school.Attr.Money.Value);
                break;
            case "bankrupt":
                Host.Do("call PopupControl.OnButtonClick 0");
                // Bankruptcy requests scene "main" again. After 0.1 seconds the start panel is
                // shown and the stage is hidden.
                Assert.Equal("main", Engine.SceneRequests.Last());
                Host.Do("wait 0.1");
                Assert.True(GameControl.Instance.StartPanel.activeSelf);
                Assert.False(GameControl.Instance.StagePanel.activeSelf);
                break;
        }
    }

    [Fact]
    public void OverSeveralMonthsTheStatementAndStatisticsShowWhatTheModelComputed()
    {
        SchoolData school = RichGame();
        CollegeData college = school.CollegeMgr.GetData(101);
        Host.Do("call UIManage.ShowSchoolDataPanel true");
        // The elective page is empty until elective 1011 is entered at the current time.
        Assert.Empty(Names(UI.nSchoolDataPanel.electivePanel, "itemParent"));
        Host.Do("call SchoolDataPanel.Close");
        college.ElectivMgr.Info.Update(1011, school.TimeMgr.CurrentTime);
        Settle();

        // 10月多了百名教师, 又没有补贴, 钱不够, 贷款一年后结算
        PlayUntil("MonthSettle", 10);
        Settle();
        PlayUntil("MonthSettle", 29);
        school.GovernMgr.MultiSubsidy(0);
        college.TeacherMgr.Npcs.CreateNpcs(1, 100);
        school.Attr.Money.Update(0);
        PlayUntil("MonthSettle", 1);
        Host.Do("call PopupControl.OnButtonClick 1");
        Host.Do("call LoanPanel.YesBtn");
        // The monthly repayment is read right after the loan and reused in the April sheet and the
        // statistics page.
        int refund = school.GovernMgr.GetRefund();
        Assert.True(refund > 0);
        Host.Do("call PopupControl.OnButtonClick 0");
        // Money is raised so that no later settlement in this test runs short.
        school.Attr.Money.Update(100000000L);
        college.StudentMgr.NewGrade(1).SetInfos(new Dictionary<int, int> { { 1, 20 } }, 1000);

        // 3月15日补贴(国内政府看法不满, 减两成)看广告翻倍, 4月的账单列出它和还款
        PlayUntil("SubsidyPlan", 200);
        int subsidy = school.GovernMgr.GetSubsidy();
        // The unhappy domestic view cuts the subsidy to four fifths; for example, 50000 gives
        // 40000.
        Assert.Equal(school.SfeelCalc().subsidy * 4 / 5, subsidy);
        Host.Do("call PopupControl.OnButtonClick 1");
        Host.Do("wait 6");
        // Button 1 and six seconds for the rewarded video double the subsidy.
        Assert.Equal(2 * subsidy, school.GovernMgr.GetSubsidy());
        PlayUntil("MonthSettle", 20);
        Host.Do("call PopupControl.OnButtonClick 1");
        // ToDictionary throws on a repeated row name, so every sheet row name must be unique.
        Dictionary<string, string> sheet = Rows(UI.payPanel, "zpParent").ToDictionary(r => T(r, "nameT").text, r => T(r, "coinT").text);
        // Every sheet item but one, plus one upkeep row per college; for example, 17 items and 2
        // colleges give 18 rows.
        Assert.Equal(Conf.SheetItems.Count - 1 + school.CollegeMgr.Datas.Count, sheet.Count);
        Assert.Equal("+" + (2 * subsidy).ValueAddUnit(), sheet[Conf.SheetItems[14].name]);
        Assert.Equal("-" + refund.ValueAddUnit(), sheet[Conf.SheetItems[16].name]);
        // A college's upkeep row is named with its college name followed by the name of sheet item
        // 8.
        Assert.Equal("-" + college.KeepCost().ValueAddUnit(), sheet[Conf.CollegeItems[college.Attr.Ident].name + Conf.SheetItems[8].name]);
        Host.Do("call PayPanel.Close");
        // Read after the sheet is closed; settling must add exactly this profit.
        long money = school.Attr.Money.Value, profit = school.GetIncome() - school.GetExpend();
        Host.Do("call PopupControl.OnButtonClick 0");
        Assert.Equal(money + profit, school.Attr.Money.Value);
        Settle();

        // 学校数据的五页
        ProjectItem project = college.ProjectMgr.GetNStart().First();
        // The first teacher starts a project so that the research page has one entry.
        college.ProjectMgr.Start(project.id, college.TeacherMgr.Npcs.Datas.Values.First().Ident, 0);
        Host.Do("call UIManage.ShowSchoolDataPanel true");
        SchoolDataPanel data = UI.nSchoolDataPanel;
        Assert.Equal(Txt("LoanDesc5") + refund.ValueAddUnit(), data.statisticsPanel.loanT.text);
        Assert.Equal("收入：" + school.GetIncome().ValueAddUnit(), data.statisticsPanel.profitT.text);
        Assert.Equal("不满：补贴减少20%，申报经费减少20%", data.statisticsPanel.homeViewDesc.text);
        Host.Do("call SchoolDataPanel.LSClick");
        Assert.Equal(Conf.TeacherLevels.Values.Select(l => l.name), Names(data.allTeacherPanel, "itemParent"));
        Host.Do("call SchoolDataPanel.XSClick");
        Assert.Equal(Txt("TotalDesc") + school.CollegeMgr.GetStuCount(1).ValueAddUnit(), T(data.allStudentXQPanel, "allText").text);
        Host.Do("call SchoolDataPanel.KYClick");
        Assert.Equal(new[] { project.name }, Names(data.allResearchXQPanel, "jxParent"));
        Host.Do("call SchoolDataPanel.XXKClick");
        Assert.Equal(new[] { Conf.ElectivItem1s[1011].name }, Names(data.electivePanel, "itemParent"));
        // Switching to the elective page hides the statistics page.
        Assert.False(data.statisticsPanel.gameObject.activeSelf);

        // 捐出两件2级专利, 国内政府看法满意: 补贴加两成
        PatentData patent = college.PatentMgr.GetData(2);
        foreach (int id in new[] { 10102, 10202 })
        {
            patent.Append(id);
            patent.Donate(id);
        }
        // Two donated level-2 patents turn the view happy and raise the subsidy by a fifth; for
        // example, 50000 gives 60000.
        Assert.Equal(school.SfeelCalc().subsidy * 6 / 5, school.GovernMgr.CalcSubsidy(school.SfeelCalc()));
    }
}
