/*
 * Plays scripted games through the host scene and checks that each event raises its popup on the
 * right day and that its buttons lead to the expected panel or effect. A test starts a game with
 * NewGame or RichGame and edits school data directly. It then moves the calendar with Reach or
 * host wait commands and drives the UI by text commands such as a PopupControl button click. Open
 * popups and panels stop the clock, so each raised popup is answered before time moves on.
 */
using System;
using System.Linq;
using SchoolMaster.Base;
using SchoolMaster.Conf;
using SchoolMaster.Data;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>The dated events of a running game, played through the host's scene "main".</summary>
public class EventTests : ServerTests
{
    [Fact]
    public void DaysPassOnlyWhileNoPanelOrPopupIsOpen()
    {
        StageManager stage = NewGame();
        int start = stage.TimeMgr.CurrentTime;
        Host.Do("wait 3");
        Assert.Equal(start + 3, stage.TimeMgr.CurrentTime);

        int closed = 0;
        // The pay panel's callback counts closes, and two Close calls must give one callback, so
        // closing an already closed panel must not fire it again.
        UIManage.nInstace.ShowPayPanel(true, () => closed++);
        Host.Do("wait 3");
        // Three more days were asked for, but the date stays at start + 3 while the pay panel is
        // open.
        Assert.Equal(start + 3, stage.TimeMgr.CurrentTime);
        Host.Do("call PayPanel.Close");
        Host.Do("call PayPanel.Close");
        Assert.Equal(1, closed);
        Host.Do("wait 3");
        Assert.Equal(start + 6, stage.TimeMgr.CurrentTime);

        // 9月1日: 开学和月度结算的弹窗挡住时间, 都回答后时间继续
        Host.Do("wait 2");
        Assert.Equal(CommonTool.TimeToInt(1, 9, 1), stage.TimeMgr.CurrentTime);
        Assert.True(Popup.gameObject.activeSelf);
        // Three waited days with the popup still up must leave the date at 9/1 of year 1.
        Host.Do("wait 3");
        Assert.Equal(CommonTool.TimeToInt(1, 9, 1), stage.TimeMgr.CurrentTime);
        Settle();
        Host.Do("wait 1");
        Assert.Equal(CommonTool.TimeToInt(1, 9, 2), stage.TimeMgr.CurrentTime);
    }

    /// <summary>
    /// Each row gives an event key, the month and day it fires in year 2, the popup button to
    /// press, and the panel that button must open, or null when the popup should only close.
    /// </summary>
    [Theory]
    [InlineData("MonthSettle", 12, 1, 0, null)]
    [InlineData("PolicyMake", 9, 5, 1, "AdminPanel")]
    [InlineData("SubsidyPlan", 3, 15, 0, null)]
    [InlineData("ActivityPlan", 9, 10, 0, "ActivityPanel")]
    [InlineData("ContestPlan", 9, 12, 0, "CompetitionPanel")]
    [InlineData("LittleGame", 12, 15, 0, "GameListPanel")]
    [InlineData("EnrollBdPlan", 5, 1, 0, "EnrollmentPanel")]
    [InlineData("EnrollBdPub", 6, 25, 1, null)]
    [InlineData("EnrollMdTest", 12, 25, 0, null)]
    [InlineData("EnrollBdAdm", 7, 20, 0, "DetailsPanel")]
    [InlineData("EnrollReport", 8, 30, 0, "ReportPanel")]
    public void OnItsDateAnEventShowsItsPopupAndItsButtonLeadsOn(string key, int month, int day, int button, string panel)
    {
        SchoolData school = RichGame();
        school.AssociaMgr.Append(1);
        Reach(2, month, day);
        Expect(key);
        // Money is read after the popup shows and before the click, so for EnrollBdPub the drop is
        // only what button 1 charges, the configured cost at EnrollBdPubs[1][1].
        long money = school.Attr.Money.Value;

        Host.Do("call PopupControl.OnButtonClick " + button);
        if (panel == null)
            Assert.False(Shows(key));
        else
            Assert.Contains(panel, OpenPanels().Select(f => f.GetType().Name));
        if (key == "EnrollBdPub")
            Assert.Equal(money - ConfManager.Instance.EnrollBdPubs[1][1].cost, school.Attr.Money.Value);
    }

    /// <summary>
    /// Only kind 1 is exercised: four years of study, with DepartBdStu as its departure popup key.
    /// </summary>
    [Theory]
    [InlineData(1, 4, "DepartBdStu")]
    public void EachKindGraduatesAfterItsYearsOfStudyAndItsReportFollows(int kind, int years, string key)
    {
        SchoolData school = RichGame();
        StudentData cohort = school.CollegeMgr.GetData(101).StudentMgr.NewGrade(kind);
        // Gives the new cohort 20 students under info key 2, which the departure popup must later
        // report as 20 people.
        cohort.SetInfos(new System.Collections.Generic.Dictionary<int, int> { { 2, 20 } }, 1000);
        // Graduation falls in the start year plus the years of study, for example Syear + 4 for
        // kind 1, and on the same date a year earlier nobody may depart.
        int year = school.Syear + years;
        TriggFixed depart = ConfManager.Instance.TriggFixeds[key];

        // 入学后第 years - 1 年的毕业日: 还没读完, 不毕业
        Reach(year - 1, depart.month, depart.day);
        Settle();
        Assert.Equal(0, cohort.Depart);

        // 最后一年: 学期末先晋级, 再毕业
        cohort.Attr.Add(0, 0, 0, 12, 0);
        TriggFixed grow = ConfManager.Instance.TriggFixeds["StudentGrow2"];
        Reach(year, grow.month, grow.day);
        Expect("StudentGrow");
        Settle();
        Assert.Equal(2, cohort.Levels[3]);
        Reach(year, depart.month, depart.day);
        Expect(key);
        Assert.Contains("共20人", Popup.Content.text);
        Host.Do("call PopupControl.OnButtonClick 0");
        Assert.Contains(OpenPanels(), f => f is GraduationPanel);
        Host.Do("call GraduationPanel.Close");
        Assert.False(Shows(key));

        // The report key is built from the kind, here DepartReport1, and has its own configured
        // date in the graduation year.
        TriggFixed report = ConfManager.Instance.TriggFixeds["DepartReport" + kind];
        Reach(year, report.month, report.day);
        Expect("DepartReport" + kind);
        Host.Do("call PopupControl.OnButtonClick 0");
        Assert.False(Shows("DepartReport" + kind));
    }

    /// <summary>
    /// The exam popup must report exactly the count that Expect predicted, and the March admission
    /// must admit the smaller of the sign-ups and the 20 planned places.
    /// </summary>
    [Fact]
    public void TheExamShowsTheSignUpsThatTheAdmissionThenAdmitsFrom()
    {
        SchoolData school = RichGame();
        EnrollData enroll = school.CollegeMgr.GetData(101).EnrollMgr.GetData(2);
        // Plans 20 places, and the same 8000 is passed to Expect, which returns the predicted
        // sign-up count.
        enroll.SetPlan(20, 8000);
        int sign = enroll.Expect(8000);
        Assert.True(sign > 0);
        Reach(1, 12, 25);
        Expect("EnrollMdTest");
        Assert.Contains("共" + sign + "人", Popup.Content.text);
        Settle();
        Reach(2, 3, 20);
        Expect("EnrollMdAdm");
        // For example, 35 sign-ups give Real 20, while 12 sign-ups give Real 12.
        Assert.Equal(new[] { sign, Math.Min(sign, 20) }, new[] { enroll.Sign, enroll.Real });
    }

    /// <summary>
    /// Unlike the fixed-date rows above, these keys fire once a condition that the switch sets up
    /// holds on a reached date.
    /// </summary>
    [Theory]
    [InlineData("ActivityHold")]
    [InlineData("ContestHold")]
    [InlineData("PatentSell")]
    [InlineData("ThingCalc")]
    [InlineData("TeacherRet")]
    [InlineData("CollegeUpg")]
    [InlineData("SchoolUpg")]
    public void AnEventShowsOnTheDayItsConditionHolds(string key)
    {
        SchoolData school = RichGame();
        switch (key)
        {
            case "ActivityHold":
                school.GovernMgr.Activity.Append(1);
                Reach(2, 10, 20);
                break;
            case "ContestHold":
                school.AssociaMgr.Append(1);
                school.GovernMgr.Contest.Append(1);
                Reach(2, 11, 20);
                break;
            case "PatentSell":
                school.CollegeMgr.GetData(101).PatentMgr.GetData(1).Append(10101);
                school.Patent.Value = 0;
                Reach(2, 10, 3);
                break;
            case "ThingCalc":
                school.Thing.Value = 0;
                Reach(2, 10, 3);
                break;
            case "TeacherRet":
                Reach(60, 7, 10);
                break;
            case "CollegeUpg":
                // College 102 is built, completed, staffed with 20 NPCs and given an elective
                // update before the reach to 12/2.
                school.CollegeMgr.DoBuild(2, 102);
                CollegeData college = school.CollegeMgr.GetData(102);
                college.Build.Complete();
                college.TeacherMgr.Npcs.CreateNpcs(1, 20);
                college.ElectivMgr.Info.Update(1, school.TimeMgr.CurrentTime);
                Settle();
                Reach(2, 12, 2);
                break;
            case "SchoolUpg":
                school.CollegeMgr.DoBuild(2, 102);
                school.CollegeMgr.GetData(102).Build.Complete();
                school.CanteenMgr.GetData(1).Upgrade();
                // SchoolUpg gets no fixed date: PlayUntil plays on until that key shows, with 30
                // passed as its bound.
                PlayUntil(key, 30);
                break;
        }
        Expect(key);
        Host.Do("call PopupControl.OnButtonClick 0");
        // ThingCalc's first button leads to a second popup containing the ThingBack1s[1]
        // description, which needs its own click before the event is gone.
        if (key == "ThingCalc")
        {
            Assert.Contains(ConfManager.Instance.ThingBack1s[1].desc, Popup.Content.text);
            Host.Do("call PopupControl.OnButtonClick 0");
        }
        Assert.False(Shows(key));
        if (key == "SchoolUpg")
            Assert.Equal(2, school.Attr.Level.Value);
    }

    [Fact]
    public void AWarningIsGivenAndThenFinedWhileItsProblemLasts()
    {
        SchoolData school = NewGame().School;
        // Starts from NewGame rather than RichGame and sets money to 50000, which must be low
        // enough for the funds warning on 12/5.
        school.Attr.Money.Update(50000);
        Reach(2, 12, 5);
        Expect("WarnAppear");
        Assert.Contains("资金不足", Popup.Content.text);
        Host.Do("call PopupControl.OnButtonClick 0");

        Reach(2, 12, 25);
        Expect("WarnPunish");
        // The fine is read as a difference: the balance must fall from 50000 to 40000 by 12/25.
        Assert.Equal(40000, school.Attr.Money.Value);
        Host.Do("call PopupControl.OnButtonClick 0");
        Assert.False(Shows("WarnPunish"));
    }

    [Fact]
    public void ReloadingOnTheDayOfAMustTriggerFiresItAgainOnlyIfItsPopupWasStillOpen()
    {
        SchoolData school = RichGame();
        EnrollData enroll = school.CollegeMgr.GetData(101).EnrollMgr.GetData(1);
        // Plans 100 places at a quarter of kind 1's highest fee, then publishes and admits, so the
        // 8/30 report has students to register.
        enroll.SetPlan(100, school.CollegeMgr.GetData(101).EnrollMgr.MaxFee(1) / 4);
        school.CollegeMgr.EnrollPub(1, 1, 0.5f);
        school.CollegeMgr.StudentAdm(1);
        Reach(2, 8, 30);
        Expect("EnrollReport");
        int count = school.CollegeMgr.GetStuCount();
        Assert.True(count > 0);

        // 报到时已登记并保存的学生, 再次触发时不再登记
        Continue();
        Expect("EnrollReport");
        Assert.Equal(count, StageManager.Instance.School.CollegeMgr.GetStuCount());
        Host.Do("call PopupControl.OnButtonClick 0");
        Host.Do("call ReportPanel.Close");

        // This reload follows answering the popup and closing the report, so the date is still
        // 8/30, but EnrollReport must not reappear and the student count must not grow.
        Continue();
        Assert.Equal(CommonTool.TimeToInt(2, 8, 30), StageManager.Instance.TimeMgr.CurrentTime);
        Assert.False(Shows("EnrollReport"));
        Assert.Equal(count, StageManager.Instance.School.CollegeMgr.GetStuCount());

        // 月份 0 (每月) 的必发事件也只触发一次
        Action monthly = () => ConfManager.Instance.TriggFixeds["MonthSettle"].month = 0;
        monthly();
        Reach(2, 12, 1);
        Expect("MonthSettle");
        Host.Do("call PopupControl.OnButtonClick 0");
        Continue(monthly);
        Assert.False(Shows("MonthSettle"));
    }

    /// <summary>
    /// Queues three hand-built events: a name the queue does not know, a PatentSell for college 101
    /// level 1 with nothing to show, and a FuncUnlock for the first FuncDescs key.
    /// </summary>
    [Fact]
    public void TheQueueSkipsUnknownNamesAndEventsWithNothingToShow()
    {
        RichGame();
        EventManager events = StageManager.Instance.EventMgr;
        EventInfo unknown = events.AllocEvent();
        unknown.name = "Contest";
        events.AppendEvent(unknown);
        EventInfo patent = events.AllocEvent();
        patent.name = "PatentSell";
        patent.args["colg_id"] = 101;
        patent.args["patent_lv"] = 1;
        events.AppendEvent(patent);
        EventInfo unlock = events.AllocEvent();
        unlock.name = "FuncUnlock";
        unlock.args["key"] = ConfManager.Instance.FuncDescs.Keys.First();
        events.AppendEvent(unlock);

        // Start must skip the first two and show FuncUnlock with its FormInfos title, and one
        // click must leave no popup.
        events.Start();
        Assert.Equal(ConfManager.Instance.FormInfos["FuncUnlock"].title, Popup.Title.text);
        Host.Do("call PopupControl.OnButtonClick 0");
        Assert.False(Popup.gameObject.activeSelf);
    }
}
