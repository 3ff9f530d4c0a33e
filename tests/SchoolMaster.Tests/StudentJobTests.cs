/*
 * Plays the student cycle's screens: each test starts from RichGame, places plans or cohorts
 * straight into the model, moves the clock with Reach or PlayUntil until the event popup shows,
 * then opens the panel and reads its texts by child path. T reads a Text under a panel, Type fills
 * an input the way a player finishes typing, and Cohort adds a grade with given headcounts per
 * level. Model values read before and after the panels show both what the screens display and what
 * their buttons change.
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

/// <summary>The student cycle's screens (enrollment, graduation, promotions, scholarships), played through the host's scene "main".</summary>
public class StudentJobTests : ServerTests
{
    private const string UI = "Canvas/StagePanel/UIManage/";

    /// <summary>
    /// Finds the child at path under the panel and returns its Text component's text.
    /// </summary>
    private static string T(Component panel, string path)
    {
        return panel.transform.Find(path).GetComponent<Text>().text;
    }

    /// <summary>
    /// Setting the text alone does not make the panel react; the InputEnd call does, as when a
    /// player leaves the field.
    /// </summary>
    private static void Type(string path, string text)
    {
        Host.Do("set " + UI + path + ":UnityEngine.UI.InputField.text " + text);
        Host.Do("call " + UI + path + ":ItemInput.InputEnd");
    }

    /// <summary>A cohort of the kind in the college (default 101), entered this school year, with count students at each given level.</summary>
    private static StudentData Cohort(SchoolData school, int kind, params int[] levelCounts)
    {
        return Cohort(school.CollegeMgr.GetData(101), kind, levelCounts);
    }

    /// <summary>
    /// levelCounts alternate level and headcount and must have even length: (1, 30, 3, 10) gives 30
    /// students at level 1 and 10 at level 3; CalcCount then refreshes the college's totals.
    /// </summary>
    private static StudentData Cohort(CollegeData college, int kind, params int[] levelCounts)
    {
        var levels = new Dictionary<int, int>();
        for (int i = 0; i < levelCounts.Length; i += 2)
            levels[levelCounts[i]] = levelCounts[i + 1];
        StudentData data = college.StudentMgr.NewGrade(kind);
        data.SetInfos(levels, 5000);
        college.StudentMgr.CalcCount();
        return data;
    }

    [Fact]
    public void ThePlanTypedAndDraggedInTheEnrollmentPanelIsSaved()
    {
        SchoolData school = RichGame();
        EnrollData enroll = school.CollegeMgr.GetData(101).EnrollMgr.GetData(1);
        // The kind 1 teaching capacity is the top of the headcount slider.
        int max = school.CollegeMgr.GetData(101).TeacherMgr.MaxTeach(1);
        // Passing the first of month 5 of year 2 brings the EnrollBdPlan popup, whose button opens
        // the enrollment panel.
        Reach(2, 5, 1);
        Expect("EnrollBdPlan");
        Assert.StartsWith("2-3学年", Popup.Content.text);
        Host.Do("call PopupControl.OnButtonClick 0");
        EnrollmentPanel panel = UIManage.nInstace.enrollmentPanel;
        // Both sliders start at their maximum: headcount max of max, fee 8000 of 8000.
        Assert.Equal(max + "/" + max, T(panel, "itemParent/0/rsSlider/nVluae"));
        Assert.Equal("8000/8000", T(panel, "itemParent/0/xfSlider/nVluae"));

        // 人数超过上限按上限, 空的学费不算; 拖动学费
        Type("enrollmentPanel/itemParent/0/StudentInput", (max + 50).ToString());
        // Typing max + 50 is clamped back to max.
        Assert.Equal(max + "/" + max, T(panel, "itemParent/0/rsSlider/nVluae"));
        Type("enrollmentPanel/itemParent/0/TranslateInput", "");
        Host.Do("set " + UI + "enrollmentPanel/itemParent/0/xfSlider:UnityEngine.UI.Slider.value 6000");
        Type("enrollmentPanel/itemParent/0/StudentInput", "120");
        Assert.Equal("120/" + max, T(panel, "itemParent/0/rsSlider/nVluae"));
        Assert.Equal("6000/8000", T(panel, "itemParent/0/xfSlider/nVluae"));
        // The forecast for 120 students at 6000 is kept to compare with the panel after the plan
        // is saved.
        string preview = T(panel, "itemParent/0/descT");

        // Saving stores 120 and 6000 in the plan, closes the panel, shows the TipsDesc1 toast and
        // clears the popup.
        Host.Do("call EnrollmentPanel.QSClick");
        Host.Do("wait 1.5");
        Assert.Equal(new[] { 120, 6000 }, new[] { enroll.PlanCount, enroll.PlanFee });
        Assert.False(panel.gameObject.activeSelf);
        Assert.Equal(Txt("TipsDesc1"), PanelAnima.nInstace.Text1.text);
        Assert.False(Shows("EnrollBdPlan"));

        // 再打开时显示已定的计划和按它预计的报名人数, 与定计划前的预计相同
        Host.Do("call UIManage.ShowEnrollmentPanel true 本科");
        Assert.Equal("120/" + max, T(panel, "itemParent/0/rsSlider/nVluae"));
        Assert.Equal(string.Format(Txt("NumberDesc1"), enroll.Expect(6000)), T(panel, "itemParent/0/descT"));
        Assert.Equal(preview, T(panel, "itemParent/0/descT"));
        // A lower fee forecasts more applicants.
        Assert.True(enroll.Expect(6000) > enroll.Expect(8000));
    }

    [Fact]
    public void AdmissionDetailsAndTheReportShowWhatThePlanAdmitted()
    {
        SchoolData school = RichGame();
        EnrollData enroll = school.CollegeMgr.GetData(101).EnrollMgr.GetData(1);
        // A plan of 150 at fee 4000; StudentAdm admits the smaller of 150 and the forecast, spread
        // over levels that sum to Real, with MinScore between 0 and MaxScore.
        enroll.SetPlan(150, 4000);
        school.CollegeMgr.StudentAdm(1);
        Assert.Equal(System.Math.Min(150, enroll.Expect(4000)), enroll.Real);
        Assert.Equal(enroll.Real, enroll.Students.Values.Sum());
        Assert.InRange(enroll.MinScore, 0, enroll.MaxScore);

        Host.Do("call UIManage.ShowDetailsPanel true 本科");
        DetailsPanel details = UIManage.nInstace.detailsPanel;
        Assert.Equal(Txt("enrollDesc1"), T(details, "title"));
        Assert.Equal(Txt("enrollDesc") + enroll.Real, T(details, "itemParent/0/needT"));
        Assert.Equal(Txt("entriesDesc") + enroll.Sign, T(details, "itemParent/0/signUpT"));
        Assert.Equal(Txt("minFraction") + enroll.MinScore, T(details, "itemParent/0/minT"));
        Host.Do("call " + UI + "detailsPanel/itemParent/0/xqBtn:itemBtn.btnClick");
        // One row per StudentLevels entry in config order, with levels that admitted nobody shown
        // as 0.
        string[] levels = ConfManager.Instance.StudentLevels.Values.Select(l => l.name + ":" + (enroll.Students.ContainsKey(l.level) ? enroll.Students[l.level] : 0)).ToArray();
        Assert.Equal(levels, Enumerable.Range(0, levels.Length).Select(i => details.xqParent.GetChild(i).Find("valueT").GetComponent<Text>().text));
        Host.Do("call DetailsPanel.Close");

        int real = enroll.Real;
        // StudentReg moves the admitted students into the college's kind 1 count and resets Real
        // to 0 while the planned 150 stays.
        school.CollegeMgr.StudentReg();
        Assert.Equal(real, school.CollegeMgr.GetData(101).StudentMgr.GetCount(1));
        Assert.Equal(new[] { 0, 150 }, new[] { enroll.Real, enroll.PlanCount });
        Host.Do("call UIManage.ShowReportPanel true");
        ReportPanel report = UIManage.nInstace.reportPanel;
        // The report row shows the kind's name and the number registered.
        Assert.Equal(ConfManager.Instance.StudentKinds[1].name + ":" + real, T(report, "itemParent/0/bkT"));
    }

    [Fact]
    public void GraduationRowsShowTheCohortsResultsAndDoctorsHaveNoFurtherStudy()
    {
        SchoolData school = RichGame();
        // Both cohorts are entered in this school year: 200 bachelors at level 6 and 10 doctors at
        // level 1.
        int year = school.Syear;
        StudentData bachelors = Cohort(school, 1, 6, 200);
        StudentData doctors = Cohort(school, 3, 1, 10);
        // 科研加成补满待业的一段时, 预测和毕业都人人升学或就业
        DepartCalc1 dept = ConfManager.Instance.DepartCalc1s[3][1][6];
        // The four weights now sum to 10000: if the other three came to 7000, up_weight becomes
        // 3000, so the forecast places every one of the 200 in work or further study.
        bachelors.StudyConf(6).up_weight = 10000 - dept.up_weight - dept.work_weight - bachelors.QualtConf().work_weight;
        bachelors.Predict(out int work, out int up, out _, out _, out _, out _);
        Assert.Equal(200, work + up);
        // Four years on, in July, kind 1 graduates; all further study goes to school level 2.
        StageManager.Instance.TimeMgr.Init(CommonTool.TimeToInt(year + 4, 7, 6));
        school.CollegeMgr.Graduate(1);
        Assert.True(bachelors.UpCount > 0 && bachelors.WorkCount > 0);
        Assert.Equal(200, bachelors.UpCount + bachelors.WorkCount);
        Assert.Equal(new Dictionary<int, int> { { 2, bachelors.UpCount } }, bachelors.UpInfos);

        Host.Do("call UIManage.ShowGraduationPanel true 本科");
        GraduationPanel panel = UIManage.nInstace.graduationPanel;
        Assert.Equal(Txt("graduationDesc1"), T(panel, "title"));
        Assert.Equal(Txt("graduationDesc4") + 200, T(panel, "itemParent/0/allNumberT"));
        // The placement rate is shown with a literal prefix and NfreeRate to two decimals.
        Assert.Equal("去向落实率：" + bachelors.NfreeRate.ToString("0.00") + "%", T(panel, "itemParent/0/jyT"));
        Assert.Equal(Txt("graduationDesc5") + bachelors.UpCount, T(panel, "itemParent/0/yjsNumberT"));
        Host.Do("call " + UI + "graduationPanel/itemParent/0/xqBtn:itemBtn.btnClick");
        // The detail list has one row, school level 2 with the UpCount students.
        Assert.Equal(ConfManager.Instance.SchoolLevels[2].name, T(panel, "xqItemParent/0/nameT"));
        Assert.Equal(bachelors.UpCount.ToString(), T(panel, "xqItemParent/0/coinT"));
        Host.Do("call GraduationPanel.CloseXQPanel");
        Host.Do("call " + UI + "graduationPanel/itemParent/0/sjBtn:itemBtn.btnClick");
        Assert.True(UIManage.nInstace.nStudentDataPanel.gameObject.activeSelf);
        Host.Do("call StudentDataPanel.Close");

        // 博士读 3 年毕业, 没有升学一栏
        StageManager.Instance.TimeMgr.Init(CommonTool.TimeToInt(year + 3, 7, 7));
        // Three years on, kind 3 graduates.
        school.CollegeMgr.Graduate(3);
        Host.Do("call UIManage.ShowGraduationPanel true 博士");
        Assert.Equal(Txt("graduationDesc3"), T(panel, "title"));
        Assert.Equal(Txt("graduationDesc4") + doctors.AllCount, T(panel, "itemParent/0/allNumberT"));
        // The doctors' row leaves the further-study count empty and hides its detail button.
        Assert.Equal("", T(panel, "itemParent/0/yjsNumberT"));
        Assert.False(panel.itemParent.GetChild(0).Find("xqBtn").gameObject.activeSelf);
    }

    [Fact]
    public void TheTermEndForecastOpensEachGradeAndItsCohortStats()
    {
        SchoolData school = RichGame();
        StudentData cohort = Cohort(school, 1, 1, 30, 3, 10);
        // A study value of -20 with the teaching flag set; the 15th of month 1 of year 2 then
        // brings the Teach1End popup.
        cohort.Attr.Study = -20;
        school.Attr.Teach = 1;
        Reach(2, 1, 15);
        Expect("Teach1End");
        Host.Do("call PopupControl.OnButtonClick 0");
        EstimatePanel panel = UIManage.nInstace.nEstimatePanel;
        // The row counts all 40 students of the cohort.
        Assert.Equal(Txt("StudentDesc") + ":40", T(panel, "itemParent/0/numberT"));

        Host.Do("call " + UI + "nEstimatePanel/itemParent/0/xqBtn:itemBtn.btnClick");
        Assert.True(panel.xqListPanel.gameObject.activeSelf);
        Assert.Equal(Txt("graduationDesc13"), T(panel, "xqListPanel/title"));
        Assert.Equal(ConfManager.Instance.StudentGrades[1][1].name, T(panel, "xqListParent/0/nameT"));
        Assert.Equal(Txt("graduationDesc4") + 40, T(panel, "xqListParent/0/allNumberT"));

        // 学习为负时也有升学一行; 人数为 0 的等级不列出
        Host.Do("call " + UI + "nEstimatePanel/xqListParent/0/sjBtn:itemBtn.btnClick");
        StudentDataPanel data = UIManage.nInstace.nStudentDataPanel;
        // Rows 4 to 6 show the study value with the DepartCalc2s[2][0] text and its up_weight as a
        // percent, then the two filled levels with their counts.
        Assert.Equal(Txt("StudyDesc") + "-20", T(data, "itemParent/4/nameT"));
        Assert.Equal(string.Format(ConfManager.Instance.DepartCalc2s[2][0].desc, ConfManager.Instance.DepartCalc2s[2][0].up_weight / 100f), T(data, "itemParent/4/descT"));
        Assert.Equal("E: 30" + Txt("PeopleDesc"), T(data, "itemParent/5/nameT"));
        Assert.Equal("C: 10" + Txt("PeopleDesc"), T(data, "itemParent/6/nameT"));
        Host.Do("call StudentDataPanel.Close");

        // 没有研究生: 提示
        Host.Do("call EstimatePanel.yjsBtn");
        Assert.Equal(Txt("TipsDesc6"), PanelAnima.nInstace.Text1.text);
        Assert.False(panel.xqListParent.GetChild(0).gameObject.activeSelf);
        Host.Do("call EstimatePanel.CloseXQListPanel");
        Host.Do("call EstimatePanel.Close");
        // Closing the panel clears the teaching flag and the popup.
        Assert.Equal(0, school.Attr.Teach);
        Assert.False(Shows("Teach1End"));
    }

    [Theory]
    [InlineData("StudentGrow", 16, 12, "PromotionDesc1")]
    [InlineData("StudentDown", 17, -12, "PromotionDesc2")]
    public void StudentsMovedALevelAreCountedPerCollegeAndKind(string key, int day, float study, string title)
    {
        SchoolData school = RichGame();
        StudentData cohort = Cohort(school, 1, 2, 20);
        cohort.Attr.Add(0, 0, 0, study, 0);
        Reach(2, 1, day);
        Expect(key);
        Host.Do("call PopupControl.OnButtonClick 0");
        StudentPromotionPanel panel = UIManage.nInstace.studentPromotionPanel;
        Assert.Equal(Txt(title), T(panel, "title"));
        Assert.Equal(ConfManager.Instance.CollegeItems[101].name, T(panel, "itemParent/0/nameT"));
        Assert.Equal(Txt("graduationDesc10") + 2, T(panel, "itemParent/0/bkT"));
        Assert.Equal(18, cohort.Levels[2]);
        Assert.Equal(2, cohort.Levels[study > 0 ? 3 : 1]);
        Host.Do("call StudentPromotionPanel.Close");
        Assert.False(Shows(key));
    }

    [Fact]
    public void GrowAndDownMoveAtMostTheLevelsHeadcountAndKeepTheRestOfTheirPoints()
    {
        SchoolData school = RichGame();
        // Levels 1, 2 and 6 hold 4, 3 and 5 students; levels 3 and 5 start empty.
        StudentData cohort = Cohort(school, 1, 1, 4, 2, 3, 6, 5);
        int[] levels = { 1, 2, 3, 5, 6 };

        // 每 100 点升一人, 不超过该级人数, 余下的点留着; S 没有更高一级
        cohort.Attr.Add(0, 0, 0, 150, 0);
        // With 150 study points each level gains 150 per student: level 1 gets 600 and moves all 4
        // for 400, keeping 200; level 2 gets 450 and moves 3 for 300, keeping 150; level 6 keeps
        // its 750 with nowhere higher to go, so 7 move in college 101.
        Assert.Equal(new Dictionary<int, Dictionary<int, int>> { { 101, new Dictionary<int, int> { { 1, 4 + 3 } } } }, school.CollegeMgr.StudentGrow());
        Assert.Equal(new[] { 0, 4, 3, 0, 5 }, levels.Select(l => cohort.Levels.ContainsKey(l) ? cohort.Levels[l] : 0));
        Assert.Equal(new[] { 600 - 400, 450 - 300, 750 }, new[] { 1, 2, 6 }.Select(l => (int)cohort.Attr.GetGrow(l)));

        // -300 per student: the 4 at level 2 lose 1200 and move down for 400, leaving 150 - 1200 +
        // 400; levels 3 and 6 also move down, 12 students in all.
        cohort.Attr.Add(0, 0, 0, -300, 0);
        Assert.Equal(4 + 3 + 5, school.CollegeMgr.StudentDown()[101][1]);
        Assert.Equal(new[] { 4, 3, 0, 5, 0 }, levels.Select(l => cohort.Levels.ContainsKey(l) ? cohort.Levels[l] : 0));
        Assert.Equal(150 - 1200 + 400, (int)cohort.Attr.GetGrow(2));
    }

    [Fact]
    public void TeacherPromotionsShowHowManyOfEachTitleMovedUp()
    {
        SchoolData school = RichGame();
        TeacherMgr teachers = school.CollegeMgr.GetData(101).TeacherMgr;
        // Title 1 and 2 headcounts before promotion, compared afterwards.
        int[] before = { teachers.GetCount(1), teachers.GetCount(2) };
        // 一学期教学攒下的成长只够一部分教师晋升
        PlayUntil("TeacherGrow", 200);
        Expect("TeacherGrow");
        Host.Do("call PopupControl.OnButtonClick 0");
        // up1 is how many title 1 teachers moved up; title 2 also gained those up1, so its own
        // promotions are before + up1 - after: 10 and 5 before, 7 and 6 after give up1 = 3 and up2
        // = 2.
        int up1 = before[0] - teachers.GetCount(1);
        int up2 = before[1] + up1 - teachers.GetCount(2);
        Assert.True(up1 + up2 > 0);
        Assert.True(teachers.GetCount(1) > 0);
        var panel = UIManage.nInstace.teacjerPromotionPanel;
        Dictionary<int, TeacherLevel> levels = ConfManager.Instance.TeacherLevels;
        Assert.Equal(levels[1].name + ":" + up1, T(panel, "itemParent/0/bkT"));
        Assert.Equal(levels[2].name + ":" + up2, T(panel, "itemParent/0/yjsT"));
        Assert.Equal(levels[3].name + ":0", T(panel, "itemParent/0/bsT"));
        Host.Do("call SchoolMaster.TeacjerPromotionPanel.Close");
        Assert.False(Shows("TeacherGrow"));
        // 不带名单打开: 没有行
        Host.Do("call UIManage.ShowTeacherPromotionPanel true");
        Assert.False(panel.itemParent.GetChild(0).gameObject.activeSelf);
        Host.Do("call SchoolMaster.TeacjerPromotionPanel.Close");

        // 学生多于教学名额时, 每个教学日只长 1 点
        Cohort(school, 1, 1, new[] { 1, 2, 3 }.Sum(teachers.MaxTeach) + 1);
        school.Attr.Teach = 1;
        float study = teachers.Attr.Study;
        Host.Do("wait 1");
        Assert.Equal(study + 1, teachers.Attr.Study);
    }

    [Fact]
    public void ScholarshipsOverTheMoneyAreRefusedAndGrantedOnesRaiseThePower()
    {
        SchoolData school = RichGame();
        StudentData bachelors = Cohort(school, 1, 1, 100);
        StudentData masters = Cohort(school, 2, 1, 50);
        // A second college, 102, with its own cohort of 40; the 10th of month 11 of year 2 brings
        // the StbonusGive popup, with money set to 250000 before the panel opens.
        school.CollegeMgr.DoBuild(2, 102);
        CollegeData second = school.CollegeMgr.GetData(102);
        second.Build.Complete();
        StudentData other = Cohort(second, 1, 1, 40);
        Reach(2, 11, 10);
        Expect("StbonusGive");
        school.Attr.Money.Update(250000);
        Host.Do("call PopupControl.OnButtonClick 0");
        ScholarshipPanel panel = UIManage.nInstace.nScholarshipPanel;
        const string row = "nScholarshipPanel/itemParent/";
        // Row 0 is college 101 with 150 students across both of its cohorts, row 1 is college 102
        // with 40.
        Assert.Equal(new[] { "0/150", "0/40" }, new[] { 0, 1 }.Select(i => T(panel, "itemParent/" + i + "/pSlider/valueT")));

        // 人数超过学生数按学生数; 每人 3000 x 150 超出 25万 的资金
        Type(row + "0/InputField", "999");
        Host.Do("set " + UI + row + "0/Dropdown:UnityEngine.UI.Dropdown.value 2");
        Assert.Equal("150/150", T(panel, "itemParent/0/pSlider/valueT"));
        // 150 x 3000 is 450000, so the remaining budget shows as 250000 - 450000 = -200000 with
        // the priceDesc2 toast, and confirming changes neither the panel nor the money.
        Assert.Equal(Txt("priceDesc1") + (250000 - 450000).ValueAddUnit(), T(panel, "surplusT"));
        Assert.Equal(Txt("priceDesc2"), PanelAnima.nInstace.Text1.text);
        Host.Do("call ScholarshipPanel.YesBtn");
        Assert.True(panel.gameObject.activeSelf);
        Assert.Equal(250000, school.Attr.Money.Value);

        // 120 x 1000 + 30 x 1000 在预算内: 扣钱, 动力按 power*人数/学生数 加给该学院在校的各届
        Host.Do("set " + UI + row + "0/pSlider:UnityEngine.UI.Slider.value 120");
        Host.Do("set " + UI + row + "0/Dropdown:UnityEngine.UI.Dropdown.value 0");
        Type(row + "1/InputField", "30");
        Assert.Equal(Txt("priceDesc") + 150000.ValueAddUnit(), T(panel, "allPriceT"));
        // The granted power is the level's power scaled by the share receiving it: 120 of 150
        // gives 0.8 times, 30 of 40 gives 0.75 times.
        float power = ConfManager.Instance.StbonusLevels[3][1000].power * 120 / 150f;
        float power2 = ConfManager.Instance.StbonusLevels[1][1000].power * 30 / 40f;
        Assert.Equal(Txt("powerDesc1") + "+" + power.ToString("0.00"), T(panel, "itemParent/0/powerT"));
        float[] before = { bachelors.Attr.Power, masters.Attr.Power, other.Attr.Power };
        Host.Do("call ScholarshipPanel.YesBtn");
        Assert.False(panel.gameObject.activeSelf);
        Assert.Equal(250000 - 150000, school.Attr.Money.Value);
        // College 101's power goes to both of its cohorts, college 102's to its single cohort.
        Assert.Equal(new[] { before[0] + power, before[1] + power, before[2] + power2 }, new[] { bachelors.Attr.Power, masters.Attr.Power, other.Attr.Power });
        Assert.False(Shows("StbonusGive"));
    }
}
