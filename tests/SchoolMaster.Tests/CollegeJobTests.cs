/*
 * Plays the college screens end to end. College() builds college 101 at a chosen level in a fresh
 * game, finishes its construction and opens its overview. The tests then drive CollegePanel and
 * its sub-panels, mostly by calling itemBtn.btnClick directly on scene objects found by path, and
 * partly through Host.Do commands. Row texts are read only from active children, in sibling order.
 * Yes returns the question it answered so a test can check the quote. Money is often set to an
 * exact amount, or one short, to prove both the charge and the refusal; days pass through
 * PlayUntil, Reach and "wait" commands.
 */
using System.Collections.Generic;
using System.Linq;
using SchoolMaster;
using SchoolMaster.Conf;
using SchoolMaster.Data;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

/// <summary>The college screens (J15-J33), played through the host's scene "main".</summary>
public class CollegeJobTests : ServerTests
{
    private static ConfManager Conf { get { return ConfManager.Instance; } }

    /// <summary>
    /// Looked up through UIManage on each access, so it is always the scene's current college
    /// panel.
    /// </summary>
    private static CollegePanel Panel { get { return UIManage.nInstace.collegePanel; } }

    /// <summary>A new game with a built college 101 of that level, its overview open.</summary>
    private static CollegeData College(int level = 1)
    {
        // A hundred million in money keeps cost from blocking later steps. Build.Complete skips
        // construction, and the level is written directly before Settle runs and the overview is
        // opened for college 101.
        SchoolData school = NewGame().School;
        school.Attr.Money.Update(100000000L);
        school.CollegeMgr.DoBuild(1, 101);
        CollegeData college = school.CollegeMgr.GetData(101);
        college.Build.Complete();
        college.Attr.Level.Update(level);
        Settle();
        Host.Do("call UIManage.ShowCollegePanel true 101");
        return college;
    }

    private static string Text(Transform t, string path)
    {
        // Find must succeed and the child must carry a Text component; otherwise the call throws
        // and the test fails.
        return t.Find(path).GetComponent<Text>().text;
    }

    /// <summary>The texts at path of the active rows under list.</summary>
    private static string[] Rows(Transform list, string path)
    {
        return Enumerable.Range(0, list.childCount).Select(list.GetChild).Where(r => r.gameObject.activeSelf).Select(r => Text(r, path)).ToArray();
    }

    private static void Press(Transform t, string path)
    {
        // Unlike the host-sent presses, this calls btnClick directly on the itemBtn component at
        // path.
        t.Find(path).GetComponent<itemBtn>().btnClick();
    }

    private static string Toast { get { return PanelAnima.nInstace.Text1.text; } }

    private static string One { get { return Text(TipsPanel.nInstace.onePanel.transform, "Scroll/Viewport/Body"); } }

    /// <summary>Answers the confirmation with yes.</summary>
    private static string Yes()
    {
        // The body is read before the press so the caller gets the question that was asked. The
        // panel is then hidden directly rather than through a close command.
        Transform two = TipsPanel.nInstace.twoPanel.transform;
        string body = Text(two, "Body");
        Press(two, "YesBtn");
        two.gameObject.SetActive(false);
        return body;
    }

    /// <summary>
    /// Read through StageManager on every access, so these helpers see whichever school the current
    /// game holds.
    /// </summary>
    private static SchoolAttr Attr { get { return StageManager.Instance.School.Attr; } }

    private static long Money { get { return Attr.Money.Value; } }

    [Fact]
    public void AMapSlotBuildsACollegeTheSchoolLevelAndMoneyAllowAndShowsItUnderConstruction()
    {
        SchoolData school = NewGame().School;
        long money = school.Attr.Money.Value;
        // Pressing the map's first college slot opens the list of four colleges.
        Host.Do("call Canvas/StagePanel/CollegeBtns/slot1:UnityEngine.UI.Button.Press");
        Transform list = UIManage.nInstace.collegeListPanel.itemParent;
        Assert.Equal(new[] { "文学院", "理学院", "工学院", "商学院" }, Rows(list, "nameT"));

        // Row 2 is college 103, which a level-1 school cannot open, so no data for 103 is created.
        Press(list.GetChild(2), "openBtn");
        Assert.Equal("等级不够", One);
        Assert.Null(school.CollegeMgr.GetData(103));
        // One short of build_cost gives the money error. Restoring the money then lets college 101
        // open, charged exactly build_cost.
        school.Attr.Money.Update(Conf.BuildItem1s[101].build_cost - 1);
        Press(list.GetChild(0), "openBtn");
        Assert.Equal("货币不够", One);
        school.Attr.Money.Update(money);
        Press(list.GetChild(0), "openBtn");
        Assert.Equal(Txt("Result1Desc"), Toast);
        Assert.Equal(money - Conf.BuildItem1s[101].build_cost, school.Attr.Money.Value);

        // While the college is under construction, its slot only toasts TipsDesc2 and the college
        // panel stays closed.
        Host.Do("call Canvas/StagePanel/CollegeBtns/slot1:UnityEngine.UI.Button.Press");
        Assert.Equal(Txt("TipsDesc2"), Toast);
        Assert.False(Panel.gameObject.activeSelf);
        Host.Do("call UIManage.ShowCollegeXQPanel true");
        Transform all = UIManage.nInstace.collegeXQPanel.itemParent;
        // The all-colleges list shows the new college with the arrangeDesc type.
        Assert.Equal(new[] { "文学院" }, Rows(all, "nameT"));
        Assert.Equal(Txt("arrangeDesc"), Text(all.GetChild(0), "typeT"));
        // 建设中的学院不进报告和期末预测: 列表的行都隐藏
        Host.Do("call UIManage.ShowReportPanel true");
        // Rows counts only active children, so an empty result means every report and estimate row
        // is hidden.
        Assert.Empty(Rows(UIManage.nInstace.reportPanel.itemParent, "nameT"));
        Host.Do("call EstimatePanel.InitUI");
        Assert.Empty(Rows(UIManage.nInstace.nEstimatePanel.itemParent, "nameT"));
    }

    [Fact]
    public void TheOverviewCountsTheCollegeAndItsNextLevelMarksTheUnmetConditions()
    {
        CollegeData college = College();
        Assert.Equal(Txt("TeacherDesc") + ":" + college.TeacherMgr.GetCount(), Text(Panel.xsItem, "jsT"));
        Host.Do("call CollegePanel.XQClick");
        Assert.True(Panel.gameObject.activeSelf);
        Assert.False(Panel.nTeachingTxt.transform.parent.gameObject.activeSelf);

        // 20 名教师的条件满足后不再标红, 选修课的仍标红
        college.RecruitMgr.RecruitStat(1, 20 - college.TeacherMgr.GetCount());
        Host.Do("call CollegePanel.LevelBtnClick");
        string[] conds = One.Split('\n');
        Assert.StartsWith("1:", conds[1]);
        Assert.StartsWith("<color=#F12D2D>2:", conds[2]);

        // 重点学院做完两个课题 (各一篇文章) 并建成一座设施, 月初升为一流学院
        college.Attr.Level.Update(2);
        // Builds the first configured facility for 101, and the first teacher becomes the leader
        // of every project below.
        college.CbuildMgr.DoBuild(Conf.CbuildItem2s[101].Keys.First());
        int lead = college.TeacherMgr.Npcs.Datas.Keys.First();
        foreach (int id in Conf.ProjectItem2s[101].Keys)
        {
            college.ProjectMgr.Start(id, lead, 0);
            // Each project is pushed day by day: Conti, one wait, then Settle. This stops once the
            // project reaches Over, or after 30 days.
            for (int day = 0; day < 30 && college.ProjectMgr.GetData(id).State != ProjectState.Over; day++)
            {
                college.ProjectMgr.GetData(id).Conti(lead);
                Host.Do("wait 1");
                Settle();
            }
        }
        // Once the conditions are met, CollegeUpg raises the college to level 3. At that level
        // LevelBtnClick shows only maxLevelDesc.
        PlayUntil("CollegeUpg", 60);
        Assert.Equal(3, college.Attr.Level.Value);
        Host.Do("call UIManage.ShowCollegePanel true 101");
        Host.Do("call CollegePanel.LevelBtnClick");
        Assert.Equal(Txt("maxLevelDesc"), One);
    }

    [Fact]
    public void BulkRecruitingChargesTheKindThenTakesTheChosenCountsAndRefusesNone()
    {
        CollegeData college = College();
        Host.Do("call CollegePanel.ZPClick");
        Transform kinds = Panel.zpPanel.transform.Find("Scroll_ZP/Viewport/Content");
        // Recruit kinds are listed in the configuration's order.
        Assert.Equal(Conf.RecruitKinds.Values.Select(k => k.name), Rows(kinds, "nameT"));
        long money = Money;
        int count = college.TeacherMgr.GetCount(1);
        // Pressing a kind charges its cost at once, before any count is chosen.
        Press(kinds.GetChild(0), "Btn");
        Assert.Equal(money - Conf.RecruitKinds[1].cost, Money);
        Transform tip = Panel.recruitTipPanel.transform;
        Transform item = tip.Find("ItemPanel/0");
        // Confirming with nothing chosen shows Error1Desc and leaves the tip open.
        Press(tip, "YesBtn");
        Assert.Equal(Txt("Error1Desc"), One);
        Assert.True(tip.gameObject.activeSelf);

        const string row = "Canvas/StagePanel/UIManage/collegePanel/zpPanel/TipPanel/ItemPanel/0";
        // The slider is set to its maximum before RecruitSlider runs. The row then shows recruitXZ
        // as n/n, and confirming adds exactly n teachers.
        Host.Do("set " + row + "/Slider:UnityEngine.UI.Slider.value 1");
        Host.Do("call " + row + ":RecruitItem.RecruitSlider");
        int n = item.GetComponent<RecruitItem>().recruitXZ;
        Assert.Equal(n + "/" + n, Text(item, "numberT"));
        Press(tip, "YesBtn");
        Assert.Equal(count + n, college.TeacherMgr.GetCount(1));
        Assert.Equal(Txt("Result3Desc"), Toast);
        Press(kinds.GetChild(0), "Btn");
        Host.Do("call CollegePanel.CloseRecruitTip");
        Assert.False(tip.gameObject.activeSelf);

        // With 0 money, pressing the second kind fails with the money error.
        Attr.Money.Update(0L);
        Press(kinds.GetChild(1), "Btn");
        Assert.Equal("货币不够", One);
    }

    [Fact]
    public void TheTalentMarketHiresForItsFeeAndRefreshesFreeOnceThenThroughAnAd()
    {
        CollegeData college = College();
        Host.Do("call CollegePanel.ZPClick");
        // The third kind row opens the talent market, which lists its configured npc count of
        // candidates.
        Press(Panel.zpPanel.transform.Find("Scroll_ZP/Viewport/Content").GetChild(2), "Btn");
        Transform market = Panel.recruitNPCPanel.transform.Find("Scroll View/Viewport/Content");
        Assert.Equal(Conf.RecruitKinds[3].npc, Rows(market, "nameT").Length);

        TeacherNpc npc = college.RecruitMgr.Npcs.Datas.Values.First();
        long money = Money;
        int npcs = college.TeacherMgr.Npcs.Datas.Count;
        // The hire's confirm quotes Error4Desc. Afterwards the college has one more named teacher
        // and the market one fewer row.
        Press(market.GetChild(0), "Button");
        Assert.Equal(Txt("Error4Desc"), Yes());
        Assert.Equal(money + npc.Wage * Conf.RecruitKinds[3].cost, Money);
        Assert.Equal(npcs + 1, college.TeacherMgr.Npcs.Datas.Count);
        Assert.Equal(Conf.RecruitKinds[3].npc - 1, Rows(market, "nameT").Length);

        // With 0 money, hiring the next candidate fails after its confirm.
        Attr.Money.Update(0L);
        Press(market.GetChild(0), "Button");
        Yes();
        Assert.Equal("货币不够", One);

        // The first refresh is free. Afterwards CanRefresh is false, the button reads updateDesc2,
        // and the market is full again.
        Host.Do("call CollegePanel.UpdateZP");
        Assert.False(college.RecruitMgr.CanRefresh());
        Assert.Equal(Txt("updateDesc2"), Text(Panel.recruitNPCPanel.transform, "sxBtn/Text"));
        Assert.Equal(Conf.RecruitKinds[3].npc, Rows(market, "nameT").Length);
        List<TeacherNpc> free = college.RecruitMgr.Npcs.Datas.Values.ToList();
        // The next refresh only toasts adsDesc1. One more call after a 1-second wait, followed by
        // 6 seconds, brings a wholly new set of candidates, each with Point at least level 3's
        // amin_point.
        Host.Do("call CollegePanel.UpdateZP");
        Assert.Equal(Txt("adsDesc1"), Toast);
        Host.Do("wait 1");
        Host.Do("call CollegePanel.UpdateZP");
        Host.Do("wait 6");
        Assert.Empty(college.RecruitMgr.Npcs.Datas.Values.Intersect(free));
        int lowest = college.RecruitMgr.Npcs.Datas.Values.Min(t => t.Point);
        Assert.True(lowest >= Conf.TeacherLevels[3].amin_point);
    }

    [Fact]
    public void FiringByRankPaysPerTeacherAndANamedTeacherIsConfirmedFirst()
    {
        CollegeData college = College();
        Host.Do("call CollegePanel.JSClick");
        SchoolMaster.TeacherXQPanel teachers = Panel.teacherXQPanel;
        Assert.Equal(Conf.TeacherLevels.Values.Select(l => l.name), Rows(teachers.itemParent, "nameT"));
        // Firing with nothing chosen on the slider shows Error1Desc.
        Press(teachers.itemParent.GetChild(0), "jgBtn");
        Press(teachers.tipPanel.transform, "YesBtn");
        Assert.Equal(Txt("Error1Desc"), One);

        TeacherLevel lv = Conf.TeacherLevels[1];
        int count = college.TeacherMgr.GetCount(1);
        // N rounds up: a count of 10 at 0.25 gives 2.5, so 3 are fired. The tip body reads
        // n/count.
        int n = Mathf.CeilToInt(count * 0.25f);
        long money = Money;
        teachers.nSlider.value = 0.25f;
        Host.Do("call SchoolMaster.TeacherXQPanel.ChangeSlider");
        Assert.Equal(n + "/" + count, Text(teachers.tipPanel.transform, "Body"));
        Press(teachers.tipPanel.transform, "YesBtn");
        Assert.Equal(count - n, college.TeacherMgr.GetCount(1));
        // Each fired teacher costs their level's wage × fire_cost, so money falls by that times n.
        Assert.Equal(money - lv.wage * lv.fire_cost * n, Money);
        Assert.Equal(Txt("TipsDesc3"), Toast);

        // 教授是具名教师: 列表, 确认, 辞退
        Press(teachers.itemParent.GetChild(2), "jgBtn");
        // Row 2 holds the named teachers and lists the college's one npc by name.
        Transform named = teachers.npcPanel.transform.Find("Scroll View/Viewport/Content");
        TeacherNpc npc = college.TeacherMgr.Npcs.Datas.Values.First();
        Assert.Equal(new[] { npc.Name }, Rows(named, "nameT"));
        int fee = npc.Wage * Conf.TeacherLevels[npc.Level].fire_cost;
        money = Money;
        // One short of the npc's wage × fire_cost, the fee is quoted in Error3Desc and the npc
        // stays.
        Attr.Money.Update(fee - 1);
        Press(named.GetChild(0), "Button");
        Assert.Equal(string.Format(Txt("Error3Desc"), DescribeTool.ValueAddUnit(fee)), One);
        Assert.Single(college.TeacherMgr.Npcs.Datas);
        // With the money restored, the confirm quotes the same fee in Error2Desc, and the npc
        // leaves both the data and the list.
        Attr.Money.Update(money);
        Press(named.GetChild(0), "Button");
        Assert.Equal(string.Format(Txt("Error2Desc"), DescribeTool.ValueAddUnit(npc.Wage * Conf.TeacherLevels[npc.Level].fire_cost)), Yes());
        Assert.Empty(college.TeacherMgr.Npcs.Datas);
        Assert.Empty(Rows(named, "nameT"));
    }

    [Fact]
    public void ResearchStartsOnlyWithALeaderAPauseReturnsTheSelfFundedRestAndFiringTheLeaderPausesIt()
    {
        CollegeData college = College(3);
        ProjectMgr projects = college.ProjectMgr;
        Host.Do("call CollegePanel.KYClick");
        ResearchPanel research = Panel.researchpanel;
        Assert.Equal(Conf.ProjectItem2s[101].Values.Select(p => p.name), Rows(research.wwcParent, "nameT"));
        ProjectItem first = Conf.ProjectItem2s[101].Values.First();

        // Starting without choosing a leader toasts Tip1Desc and creates no project.
        Press(research.wwcParent.GetChild(0), "jfBtn");
        Press(research.tipPanel, "YesBtn");
        Assert.Equal(Txt("Tip1Desc"), Toast);
        Assert.Null(projects.GetData(first.id));
        long money = Money;
        // Once the first candidate is chosen as leader, the start takes fund and the project
        // becomes Going.
        Press(research.tipPanel.Find("Scroll/Viewport/Content").GetChild(0), "Button");
        Press(research.tipPanel, "YesBtn");
        Assert.Equal(money - first.fund, Money);
        Assert.Equal(ProjectState.Going, projects.GetData(first.id).State);

        // 自筹的项目暂停时退回余款; 继续时换负责人并补足所需经费
        Host.Do("call ResearchPanel.YKSClick");
        // Pausing a self-funded project returns the rest, so money goes back to its value before
        // the start. NeedMoney then asks for the full fund again.
        Press(research.yksParent.GetChild(0), "zzBtn");
        Assert.Equal(money, Money);
        Assert.Equal(Txt("ContiDesc"), Text(research.yksParent.GetChild(0), "zzBtn/Text"));
        long need = projects.GetData(first.id).NeedMoney();
        Assert.Equal(first.fund, need);
        // One short of need, resuming fails. Pressing Yes again with exactly need, without
        // choosing a leader again, resumes the project and leaves 0.
        Attr.Money.Update(need - 1);
        Press(research.yksParent.GetChild(0), "zzBtn");
        Press(research.tipPanel.Find("Scroll/Viewport/Content").GetChild(0), "Button");
        Press(research.tipPanel, "YesBtn");
        Assert.Equal("货币不够", One);
        Attr.Money.Update(need);
        Press(research.tipPanel, "YesBtn");
        Assert.Equal(0, Money);
        Assert.Equal(ProjectState.Going, projects.GetData(first.id).State);

        // 申报经费按学院的等级 (一流学院 60%-90%), 不按学校的等级
        ProjectItem next = Conf.ProjectItem2s[101].Values.ElementAt(1);
        Attr.Money.Update(next.fund);
        // A hundred more teachers are created so the next project has a leader to choose from.
        college.TeacherMgr.Npcs.CreateNpcs(1, 100);
        Host.Do("call ResearchPanel.WKSClick");
        Press(research.wwcParent.GetChild(0), "sbBtn");
        Press(research.tipPanel.Find("Scroll/Viewport/Content").GetChild(0), "Button");
        Press(research.tipPanel, "YesBtn");
        // The ratio adds apply_ratio in ten-thousandths: apply_ratio 500 gives 1.05.
        float ratio = 1 + StageManager.Instance.School.CfeelCalc().apply_ratio / 10000f;
        // The money granted, as a percentage of fund × ratio, must fall in the 60–90% band,
        // widened slightly for rounding.
        Assert.InRange(Money * 100 / (next.fund * ratio), 59.5f, 91);

        // 负责人被辞退时暂停
        Host.Do("call CollegePanel.Close");
        Attr.Money.Update(100000000L);
        // Firing the first project's master raises ProjectPause and leaves that project paused.
        college.TeacherMgr.FireNpc(projects.GetData(first.id).Master);
        Expect("ProjectPause");
        Assert.Equal(ProjectState.Pause, projects.GetData(first.id).State);

        // 擅长该类课题的负责人 (能力48) 与建成的实验室各加 10%: 每天 57.6
        int lab = Conf.CbuildItem2s[101].Keys.First();
        // The two 10% bonuses add rather than compound: 48 × 1.2 = 57.6, whereas 48 × 1.1 × 1.1
        // would give 58.08.
        college.CbuildMgr.DoBuild(lab);
        college.CbuildMgr.Datas[lab].Change(BuildState.Build, 1);
        TeacherNpc master = college.TeacherMgr.Npcs.GetData(projects.GetData(next.id).Master);
        master.Skill = Conf.TeacherSkill1s.Values.First(s => s.college == 101).id;
        master.Point = 48;
        // Settle and one day run before the baseline is read, so the day measured already includes
        // the new skill, point and lab.
        Settle();
        Host.Do("wait 1");
        float point = projects.GetData(next.id).Point;
        Host.Do("wait 1");
        Assert.Equal(point + 57.6f, projects.GetData(next.id).Point, 3);
    }

    [Fact]
    public void FacilitiesMajorsAndElectivesListWhatTheCollegeHasAndOpenAtTheirCostAfterTheirDays()
    {
        CollegeData college = College();
        Host.Do("call CollegePanel.SSXQClick");
        FacilitiesPanel facilities = Panel.facilitiesPanel.GetComponent<FacilitiesPanel>();
        Host.Do("call FacilitiesPanel.CreatBtn");
        // The create list shows every configured facility of 101.
        Assert.Equal(Conf.CbuildItem2s[101].Values.Select(c => c.name), Rows(facilities.creatParent, "nameT"));
        foreach (int id in Conf.CbuildItem2s[101].Keys)
        {
            Host.Do("call FacilitiesPanel.CreatBtn");
            // The first row is pressed each time and every build succeeds, which means built
            // facilities leave the create list. Each confirm quotes that facility's level-1
            // keep_cost.
            Press(facilities.creatParent.GetChild(0), "Button");
            Assert.Equal(string.Format(Txt("Tipsdesc24"), DescribeTool.ValueAddUnit(Conf.CbuildLevels[id][1].keep_cost)), Yes());
        }
        Assert.Equal(Conf.CbuildItem2s[101].Count, college.CbuildMgr.Datas.Count);
        // Once everything is built, CreatBtn only toasts TipsDesc7 and the create panel stays
        // closed.
        Host.Do("call FacilitiesPanel.CreatBtn");
        Assert.Equal(Txt("TipsDesc7"), Toast);
        Assert.False(facilities.creatPanel.gameObject.activeSelf);
        // The facility with the fewest build_days is the one upgraded, since it finishes first.
        int first = Conf.CbuildItem2s[101].Values.OrderBy(c => c.build_days).First().id;
        Host.Do("call CollegePanel.Close");
        PlayUntil("CbuildBuild", Conf.CbuildItem2s[101][first].build_days + 2);
        Settle();
        Host.Do("call UIManage.ShowCollegePanel true 101");
        Host.Do("call CollegePanel.SSXQClick");
        long money = Money;
        // The upgrade row's index is the id's position in the order of CbuildMgr.Datas' keys.
        Press(facilities.itemParent.GetChild(college.CbuildMgr.Datas.Keys.ToList().IndexOf(first)), "SJBtn");
        Yes();
        Assert.Equal(money - Conf.CbuildLevels[first][1].next_cost, Money);
        Host.Do("call CollegePanel.Close");
        PlayUntil("CbuildUpgrade", Conf.CbuildLevels[first][1].next_days + 2);
        Assert.Equal(2, college.CbuildMgr.GetData(first).Level);

        // 专业: 未开的可开设, 钱不够时不开; 配置里更多的专业留一行待解锁
        Host.Do("call CollegePanel.Close");
        // Reach moves the game to year 1, month 9, day 1 before the majors are checked.
        Reach(1, 9, 1);
        Settle();
        Host.Do("call UIManage.ShowCollegePanel true 101");
        Host.Do("call CollegePanel.ShowMajor");
        Transform majors = Panel.majorPanel.transform.Find("Scroll View/Viewport/Content");
        // One openable major is shown, plus one attractDesc1 row standing in place of the others
        // in the configuration.
        Assert.Equal(new[] { Conf.SubjectItem1s[1011].name, Txt("attractDesc1") }, Rows(majors, "nameT"));
        Attr.Money.Update(0L);
        Press(majors.GetChild(0), "Button");
        Assert.Equal("货币不够", One);
        // Exactly the major's cost opens it. The major is then Opening, and its button counts the
        // configured days.
        Attr.Money.Update(Conf.SubjectItem1s[1011].cost);
        Press(majors.GetChild(0), "Button");
        Assert.Equal(SubjectState.Opening, college.SubjectMgr.Datas[1011].State);
        Assert.Equal(string.Format(Txt("TimeDesc3"), Conf.SubjectItem1s[1011].days), Text(majors.GetChild(0), "Button/Text"));

        Host.Do("call CollegePanel.ShowXXKPanel");
        Transform electives = Panel.xxkPanel.transform.Find("Scroll View/Viewport/Content");
        // Electives show only the progress row.
        Assert.Equal(new[] { Txt("attractDesc2") + college.ElectivMgr.Progress + "%" }, Rows(electives, "nameT"));
        Host.Do("call CollegePanel.Close");
        PlayUntil("SubjectOpen", Conf.SubjectItem1s[1011].days + 2);
        Assert.Equal(SubjectState.Opened, college.SubjectMgr.Datas[1011].State);

        // 开设不需天数的专业: 下一天开成
        Settle();
        college.Attr.Level.Update(2);
        Host.Do("wait 1");
        Settle();
        // With days set to 0 in the configuration, Open completes at the next SubjectOpen, within
        // the 2-day bound.
        Conf.SubjectItem1s[1012].days = 0;
        college.SubjectMgr.Datas[1012].Open();
        PlayUntil("SubjectOpen", 2);
        Assert.Equal(SubjectState.Opened, college.SubjectMgr.Datas[1012].State);
    }

    [Fact]
    public void StudentsShowPerGradeAndAGraduatedYearEntersTheHistory()
    {
        CollegeData college = College();
        StudentData cohort = college.StudentMgr.NewGrade(1);
        cohort.SetInfos(new Dictionary<int, int> { { 1, 20 } }, 1000);
        Host.Do("call CollegePanel.XSClick");
        StudentXQPanel students = Panel.studentXQPanel;
        Assert.Equal(Conf.StudentGrades[1].Values.Select(g => g.name), Rows(students.bkParent, "nameT"));
        Assert.Equal(Txt("TotalDesc") + 20, Text(students.bkParent.GetChild(0), "allT"));
        DepartCalc1 e = Conf.DepartCalc1s[1][1][1];
        // Weights are shown in percent divided by 100, so an nfree_weight of 1500 reads 15%.
        Assert.Equal("待业" + e.nfree_weight / 100f + "%，升学" + e.up_weight / 100f + "%", Text(students.bkParent.GetChild(0), "eT/desc"));
        Host.Do("call CollegePanel.HistoryPanel");
        // With no graduated year yet, History only toasts TipsDesc6.
        Assert.Equal(Txt("TipsDesc6"), Toast);

        Host.Do("call CollegePanel.Close");
        TriggFixed depart = Conf.TriggFixeds["DepartBdStu"];
        // Moves to year 5 at DepartBdStu's month and day, when the cohort of 20 appears in the
        // history.
        Reach(5, depart.month, depart.day);
        Settle();
        Host.Do("call UIManage.ShowCollegePanel true 101");
        Host.Do("call CollegePanel.XSClick");
        Assert.Equal(Txt("TotalDesc") + college.StudentMgr.GetCount(1), Text(students.transform, "allText"));
        Host.Do("call CollegePanel.HistoryPanel");
        HistoryPanel history = Panel.nHistoryPanel;
        Assert.Equal(new[] { Txt("graduationDesc4") + 20 }, Rows(history.itemParent, "allNumberT"));
        Press(history.itemParent.GetChild(0), "xqBtn");
        Assert.True(history.xqPanel.activeInHierarchy);
        // The detail rows list UpInfos in SchoolLevels order, only for levels present in it, and
        // their sum equals UpCount.
        Assert.Equal(Conf.SchoolLevels.Values.Where(l => cohort.UpInfos.ContainsKey(l.level)).Select(l => cohort.UpInfos[l.level].ToString()),
            Rows(history.xqItemParent, "coinT"));
        Assert.Equal(cohort.UpCount, cohort.UpInfos.Values.Sum());
        // The yjsBtn view has no rows yet, so it toasts TipsDesc6 and shows nothing.
        Host.Do("call HistoryPanel.yjsBtn");
        Assert.Equal(Txt("TipsDesc6"), Toast);
        Assert.Empty(Rows(history.itemParent, "allNumberT"));
    }

    [Fact]
    public void AchievementsOpenOnlyWhenThereAreSomeAndAPatentIsLicensedOrDonatedOnce()
    {
        CollegeData college = College();
        // With no patents or awards, both buttons only toast, and the achievement panel stays
        // closed.
        Host.Do("call CollegePanel.CJZLClick");
        Assert.Equal(Txt("TipsDesc11"), Toast);
        Host.Do("call CollegePanel.CJJXClick");
        Assert.Equal(Txt("TipsDesc12"), Toast);
        AchievementPanel achievements = UIManage.nInstace.achievementPanel;
        Assert.False(achievements.gameObject.activeSelf);

        int[] projects = Conf.ProjectItem2s[101].Keys.ToArray();
        // Every project of 101 is added as a level-1 patent, so the level row counts them all.
        foreach (int id in projects)
            college.PatentMgr.GetData(1).Append(id);
        Host.Do("call CollegePanel.CJZLClick");
        Transform levels = achievements.zlPanel.transform.Find("Viewport/Content");
        Assert.Equal(Txt("grantDesc2") + projects.Length, Text(levels.GetChild(0), "handleT"));
        Press(levels.GetChild(0), "Button");
        Transform patents = achievements.patentParent;
        Assert.Equal(projects.Select(id => Conf.ProjectItem1s[id].name), Rows(patents, "nameT"));

        // 先授权, 再捐赠同一项专利: 第二次不成
        PatentLevel lv = Conf.PatentLevels[1];
        // Licensing the first patent quotes empower_fee and adds it to money.
        long money = Money;
        Press(patents.GetChild(0), "grantBtn");
        Press(patents.GetChild(0), "patentBtn");
        Assert.Equal(string.Format(Txt("grantDesc4"), DescribeTool.ValueAddUnit(lv.empower_fee)), Yes());
        Assert.Equal(Txt("Result3Desc"), Toast);
        Assert.Equal(money + lv.empower_fee, Money);
        // CallShowTips brings up the donation quote for the same patent. After it the row's type
        // reads grantDesc8 and its patent button is hidden.
        TipsPanel.nInstace.CallShowTips();
        Assert.Equal(string.Format(Txt("grantDesc3"), lv.donate_repute, lv.donate_cfeel), Yes());
        Assert.Equal(Txt("Result4Desc"), Toast);
        Assert.Equal(Txt("TypeDesc") + Txt("grantDesc8"), Text(patents.GetChild(0), "typeT"));
        Assert.False(patents.GetChild(0).Find("patentBtn").gameObject.activeSelf);

        // Donating the second patent on its own raises Repute by donate_repute and sets its type
        // to grantDesc7.
        float repute = Attr.Repute.Value;
        Press(patents.GetChild(1), "patentBtn");
        Yes();
        Assert.Equal(repute + lv.donate_repute, Attr.Repute.Value);
        Assert.Equal(Txt("TypeDesc") + Txt("grantDesc7"), Text(patents.GetChild(1), "typeT"));

        // One award of 1011 makes the first award row count 1, while the next stays at 0.
        college.Awards.Append(1011, 1);
        Host.Do("call CollegePanel.CJJXClick");
        Transform awards = achievements.jxPanel.transform.Find("Viewport/Content");
        Assert.Equal(Conf.AwardsItem2s[101].Values.Select(a => a.name), Rows(awards, "NameT"));
        Assert.Equal(new[] { Txt("NumberDesc") + 1, Txt("NumberDesc") + 0 }, Rows(awards, "NumberT"));
    }

    [Fact]
    public void ScoreBreakdownsListTheirItemsAndTheRankingIsTheServersAnswer()
    {
        CollegeData college = College();
        Host.Do("call CollegePanel.ShowScorePanel");
        Transform items = Panel.nScorePanel.zpParent;
        Assert.Equal(Conf.ScoreItem2s.Values.Select(i => i.name), Rows(items, "nameT"));
        // The faculty row is found at index FACULTY - 1, so the ScoreType2 values match the row
        // order.
        Assert.Equal(DescribeTool.ValueAddUnit(college.TeacherMgr.Score), Text(items.GetChild((int)ScoreType2.FACULTY - 1), "coinT"));
        Host.Do("call CollegePanel.Close");
        Host.Do("call UIManage.ShowSchoolDataPanel true");
        Host.Do("call StatisticsPanel.ShowScorePanel");
        string[] school = Rows(UIManage.nInstace.nSchoolDataPanel.statisticsPanel.nScorePanel.zpParent, "coinT");
        // The school's score breakdown ends with this college's score.
        Assert.Equal(DescribeTool.ValueAddUnit(college.Score), school.Last());

        Host.Do("call UIManage.ShowCollegePanel true 101");
        Host.Do("call CollegePanel.ShowPHPanel");
        Text rank = Panel.phPanel.Find("PHText").GetComponent<Text>();
        // The rank arrives from the server later, so the panel is polled for up to 500 waits of
        // 0.02 until its text fills.
        for (int i = 0; i < 500 && rank.text == ""; i++)
            Host.Do("wait 0.02");
        Assert.Equal(Txt("rankDesc") + "1", rank.text);
        Assert.Equal(new[] { Txt("scoreDesc") + college.Score }, Rows(Panel.phParent, "scoreT"));
        Assert.Equal(Conf.CollegeLevels[1].name, Text(Panel.phParent.GetChild(0), "levelT"));

        // With the server stopped, the same polling waits for the TipsDesc16 toast, and the
        // ranking list stays empty.
        _server.Stop();
        Host.Do("call CollegePanel.ShowPHPanel");
        for (int i = 0; i < 500 && Toast != Txt("TipsDesc16"); i++)
            Host.Do("wait 0.02");
        Assert.Equal(Txt("TipsDesc16"), Toast);
        Assert.Empty(Rows(Panel.phParent, "scoreT"));
    }
}
