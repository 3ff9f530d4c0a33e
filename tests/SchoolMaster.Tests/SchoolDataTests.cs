using System.Collections.Generic;
using System.Linq;
using SchoolMaster.Base;
using SchoolMaster.Conf;
using SchoolMaster.Data;
using Xunit;
using static ConfigType;

/// <summary>
/// The school model as StageManager joins it: a TimeManager, then a SchoolData on it, then
/// Create or Load of a save slot; the days pass through TimeManager.Work.
/// </summary>
public class SchoolDataTests
{
    private static ConfManager Conf { get { return ConfManager.Instance; } }

    public SchoolDataTests()
    {
        ConfTests.Load();
    }

    private static SchoolData NewSchool(int slot, out TimeManager time)
    {
        time = new TimeManager();
        var school = new SchoolData(time);
        school.Create(slot);
        return school;
    }

    /// <summary>
    /// Lets days pass; a day handler that throws is caught by TimeManager and reported as an
    /// "Error" stat, which fails the test here.
    /// </summary>
    private static void Days(TimeManager time, int count)
    {
        int seen = CallUmeng.Instance.Records.Count;
        for (int i = 0; i < count; i++)
            time.Work();
        Assert.DoesNotContain(CallUmeng.Instance.Records.Skip(seen), r => r.StartsWith("stat Error"));
    }

    private static List<int> Record(SchoolData school, string name)
    {
        var got = new List<int>();
        typeof(SchoolData).GetEvent(name).AddEventHandler(school, (NotifyEvent<int>)got.Add);
        return got;
    }

    private static CollegeData BuiltCollege(SchoolData school, TimeManager time)
    {
        var item = Conf.BuildItem2s[(int)BuildType.College].Values.First(i => i.level_limit <= 1 && i.year_limit <= time.CurrentYear);
        school.Attr.Money.Update(item.build_cost);
        Assert.Equal(ErrorCode.正确, school.CollegeMgr.DoBuild(10, item.id));
        var college = school.CollegeMgr.GetData(item.id);
        college.Build.Complete();
        return college;
    }

    private static string State(SchoolData s)
    {
        var parts = new List<string> { s.Attr.Money.Value + "/" + s.Attr.Level.Value + "/" + s.TimeMgr.CurrentTime };
        foreach (dynamic mgr in new object[] { s.CanteenMgr, s.DormtryMgr, s.LibraryMgr, s.StadiumMgr, s.ServiceMgr, s.AssociaMgr, s.LogistcMgr })
            foreach (dynamic d in mgr.Datas.Values)
                parts.Add(d.Ident + ":" + d.Level + ":" + d.State + ":" + d.Days);
        foreach (var c in s.CollegeMgr.Datas.Values)
            parts.Add("colg" + c.Attr.Ident + ":" + c.Build.State + ":" + c.TeacherMgr.GetCount() + ":" + c.RecruitMgr.Npcs.TotalCount());
        return string.Join(";", parts);
    }

    [Fact]
    public void NewSchoolStartsFromConfigAndLoadsBackAfterDays()
    {
        var school = NewSchool(1, out var time);
        Assert.Equal(Conf.GetConstInt("SchoolInitMoney"), school.Attr.Money.Value);
        Assert.Equal(Conf.GetConstInt("GameStartTime"), time.CurrentTime);
        Assert.Equal(Conf.CanteenItems.Values.Where(i => i.have > 0).Select(i => i.id), school.CanteenMgr.Datas.Keys);
        Assert.Equal(Conf.DormtryItems.Values.Where(i => i.have > 0).Select(i => i.id), school.DormtryMgr.Datas.Keys);
        Assert.Equal(Conf.LibraryItems.Values.Where(i => i.have > 0).Select(i => i.id), school.LibraryMgr.Datas.Keys);
        Assert.Equal(Conf.LogistcItems.Values.Where(i => i.have > 0).Select(i => i.id), school.LogistcMgr.Datas.Keys);

        BuiltCollege(school, time);
        school.Attr.Money.Update(1000000);
        school.StadiumMgr.DoBuild(Conf.StadiumItems.Keys.First(id => !school.StadiumMgr.Datas.ContainsKey(id)));
        Days(time, 40);
        school.StorageMgr.ForceSave();

        var again = new SchoolData(new TimeManager());
        again.Load(1);
        Assert.Equal(State(school), State(again));
    }

    [Fact]
    public void DaysAndMonthsCountDownBookAndWarn()
    {
        var school = NewSchool(2, out var time);
        var done = Record(school, "OnStadiumBuild");
        var item = Conf.StadiumItems.Values.First(i => !school.StadiumMgr.Datas.ContainsKey(i.id));
        long expend = school.GetExpend();
        school.Attr.Money.Update(item.build_cost);
        school.StadiumMgr.DoBuild(item.id);
        Days(time, item.build_days - 1);
        Assert.Equal(expend, school.GetExpend());
        Assert.Equal(BuildState.Build, school.StadiumMgr.GetData(item.id).State);
        Days(time, 1);
        Assert.Equal(BuildState.Normal, school.StadiumMgr.GetData(item.id).State);
        Assert.Equal(new[] { item.id }, done);
        Assert.Equal(expend + Conf.StadiumLevels[item.id][1].keep_cost, school.GetExpend());

        // Teaching days earn canteen and stadium income; the month change books it as last month's.
        BuiltCollege(school, time);
        school.Attr.Teach = 1;
        school.StadiumMgr.Open.Value = 1;
        int canteen;
        do
        {
            canteen = school.CanteenMgr.GetProfit();
            Days(time, 1);
        } while (time.CurrentDay != 1);
        Assert.True(canteen > 0);
        Assert.Equal(canteen, school.CanteenMgr.GetLastfit());
        Assert.True(school.StadiumMgr.GetLastfit() > 0);

        var warn = new List<bool>();
        school.OnMoneyWarning += warn.Add;
        school.Attr.Money.Update(school.ExpectFee() + 1);
        school.Attr.Money.Update(0);
        Assert.Equal(new[] { false, true }, warn);
    }

    public static IEnumerable<object[]> Kinds()
    {
        foreach (var kind in new[] { "Library", "Stadium", "Service", "Associa", "Logistc", "Cbuild" })
            yield return new object[] { kind };
    }

    [Theory]
    [MemberData(nameof(Kinds))]
    public void FacilityBuildAndUpgradeRules(string kind)
    {
        var school = NewSchool(3, out var time);
        dynamic mgr, items, levels;
        switch (kind)
        {
            case "Library": mgr = school.LibraryMgr; items = Conf.LibraryItems; levels = Conf.LibraryLevels; break;
            case "Stadium": mgr = school.StadiumMgr; items = Conf.StadiumItems; levels = Conf.StadiumLevels; break;
            case "Service": mgr = school.ServiceMgr; items = Conf.ServiceItems; levels = Conf.ServiceLevels; break;
            case "Associa": mgr = school.AssociaMgr; items = Conf.AssociaItems; levels = Conf.AssociaLevels; break;
            case "Logistc": mgr = school.LogistcMgr; items = Conf.LogistcItems; levels = Conf.LogistcLevels; break;
            default:
                var college = BuiltCollege(school, time);
                mgr = college.CbuildMgr; items = Conf.CbuildItem2s[college.Attr.Ident]; levels = Conf.CbuildLevels; break;
        }
        // Logistics stand from the start: only their upgrade is tried.
        int id = 0;
        foreach (dynamic one in items.Values)
            if (!mgr.Datas.ContainsKey(one.id) && (kind != "Associa" || one.active > 0)) { id = one.id; break; }
        var built = Record(school, "On" + kind + "Build");
        var upgraded = Record(school, "On" + kind + "Upgrade");
        if (id > 0)
        {
            dynamic item = items[id];
            school.Attr.Money.Update(item.build_cost - 1);
            Assert.Equal(ErrorCode.货币不够, (ErrorCode)mgr.DoBuild(id));
            school.Attr.Money.Update(item.build_cost + 500);
            Assert.Equal(ErrorCode.正确, (ErrorCode)mgr.DoBuild(id));
            Assert.Equal(500, school.Attr.Money.Value);
            Assert.Equal(BuildState.Build, (BuildState)mgr.Datas[id].State);
            Days(time, item.build_days);
            Assert.Equal(new[] { id }, built);
        }
        else
            id = Enumerable.First(mgr.Datas.Keys);
        Assert.Equal(ErrorCode.已经创建了, (ErrorCode)mgr.DoBuild(id));
        dynamic data = mgr.Datas[id];
        Assert.Equal(1, (int)data.Level);

        dynamic level = levels[id][1];
        school.Attr.Money.Update(level.next_cost - 1);
        Assert.Equal(ErrorCode.货币不够, (ErrorCode)data.CanUpgrade());
        school.Attr.Money.Update(level.next_cost);
        Assert.Equal(ErrorCode.正确, (ErrorCode)data.CanUpgrade());
        data.Upgrade();
        Assert.Equal(0, school.Attr.Money.Value);
        Assert.Equal(ErrorCode.不能升级, (ErrorCode)data.CanUpgrade());
        Days(time, level.next_days);
        Assert.Equal(2, (int)data.Level);
        Assert.Equal(new[] { id }, upgraded);
    }

    [Fact]
    public void CanteenUpgradesAndDormitoryUpgradesAndExpandsPerBed()
    {
        var school = NewSchool(4, out var time);
        var canteen = school.CanteenMgr.Datas.Values.First();
        var clevel = Conf.CanteenLevels[canteen.Ident][canteen.Level];
        school.Attr.Money.Update(clevel.next_cost - 1);
        Assert.Equal(ErrorCode.货币不够, canteen.CanUpgrade());
        school.Attr.Money.Update(clevel.next_cost);
        canteen.Upgrade();
        Assert.Equal(0, school.Attr.Money.Value);
        Days(time, clevel.next_days);
        Assert.Equal(clevel.level + 1, canteen.Level);

        var expended = Record(school, "OnDormtryExpend");
        var dorm = school.DormtryMgr.Datas.Values.First();
        var ditem = Conf.DormtryItems[dorm.Ident];
        var dlevel = Conf.DormtryLevels[dorm.Ident][dorm.Level];
        Assert.Equal(ditem.init_capacity, dorm.Capacity);
        school.Attr.Money.Update(dlevel.expend_cost * 2);
        Assert.Equal(ErrorCode.扩建数量不对, dorm.CanExpend(ditem.expend_limit + 1));
        Assert.Equal(ErrorCode.货币不够, dorm.CanExpend(3));
        Assert.Equal(ErrorCode.正确, dorm.CanExpend(2));
        dorm.Expend(2);
        Assert.Equal(0, school.Attr.Money.Value);
        Assert.Equal(ErrorCode.不能扩容, dorm.CanExpend(1));
        Days(time, (int)System.Math.Ceiling(dlevel.expend_days * 2));
        Assert.Equal(ditem.init_capacity + 2, dorm.Capacity);
        Assert.Equal(new[] { dorm.Ident }, expended);
        Assert.Equal(dlevel.keep_cost * dorm.Capacity, school.DormtryMgr.KeepCost());

        school.Attr.Money.Update((long)dlevel.next_cost * dorm.Capacity - 1);
        Assert.Equal(ErrorCode.货币不够, dorm.CanUpgrade());
        school.Attr.Money.Update((long)dlevel.next_cost * dorm.Capacity);
        dorm.Upgrade();
        Assert.Equal(0, school.Attr.Money.Value);
        Days(time, dorm.Days);
        Assert.Equal(dlevel.level + 1, dorm.Level);
    }

    [Fact]
    public void CollegeOpensMajorRecruitsFiresAndRunsResearch()
    {
        var school = NewSchool(5, out var time);
        var items = Conf.BuildItem2s[(int)BuildType.College].Values;
        var high = items.FirstOrDefault(i => i.level_limit > 1);
        if (high != null)
            Assert.Equal(ErrorCode.等级不够, school.CollegeMgr.DoBuild(11, high.id));
        var item = items.First(i => i.level_limit <= 1 && i.year_limit <= time.CurrentYear);
        school.Attr.Money.Update(item.build_cost - 1);
        Assert.Equal(ErrorCode.货币不够, school.CollegeMgr.DoBuild(11, item.id));

        var built = Record(school, "OnCollegeBuild");
        school.Attr.Money.Update(item.build_cost);
        Assert.Equal(ErrorCode.正确, school.CollegeMgr.DoBuild(11, item.id));
        Assert.Equal(0, school.Attr.Money.Value);
        Assert.Equal(item.id, school.CollegeMgr.Map.Get(11));
        var college = school.CollegeMgr.GetData(item.id);
        Assert.Equal(BuildState.Build, college.Build.State);
        Days(time, item.build_days);
        Assert.Equal(BuildState.Normal, college.Build.State);
        Assert.Equal(new[] { item.id }, built);
        Assert.True(college.TeacherMgr.Npcs.TotalCount() > 0);

        // A major opens after its days.
        var opened = Record(school, "OnSubjectOpen");
        var major = college.SubjectMgr.Datas.Values.First();
        var sconf = Conf.SubjectItem1s[major.Ident];
        school.Attr.Money.Update(sconf.cost);
        Assert.Equal(ErrorCode.正确, major.CanOpen());
        major.Open();
        Assert.Equal(0, school.Attr.Money.Value);
        Days(time, sconf.days);
        Assert.Equal(SubjectState.Opened, major.State);
        Assert.Equal(new[] { major.Ident }, opened);

        // Recruiting moves a candidate into the staff under a new id; firing pays the fire cost.
        school.Attr.Money.Update(10000000);
        int staff = college.TeacherMgr.Npcs.TotalCount();
        int pool = college.RecruitMgr.Npcs.TotalCount();
        var candidate = college.RecruitMgr.Npcs.Datas.Values.First();
        long money = school.Attr.Money.Value;
        Assert.Equal(ErrorCode.正确, college.RecruitMgr.RecruitNpc(candidate.Ident));
        // The headhunting fee is the wage times the negated kind-3 cost, as the recruit list shows it.
        Assert.True(Conf.RecruitKinds[3].cost < 0);
        Assert.Equal(money - candidate.Wage * -Conf.RecruitKinds[3].cost, school.Attr.Money.Value);
        Assert.Equal(staff + 1, college.TeacherMgr.Npcs.TotalCount());
        Assert.Equal(pool - 1, college.RecruitMgr.Npcs.TotalCount());
        money = school.Attr.Money.Value;
        var npc = college.TeacherMgr.Npcs.Datas.Values.Last();
        Assert.Equal(ErrorCode.正确, college.TeacherMgr.FireNpc(npc.Ident));
        Assert.Equal(money - npc.Wage * Conf.TeacherLevels[npc.Level].fire_cost, school.Attr.Money.Value);
        Assert.Equal(staff, college.TeacherMgr.Npcs.TotalCount());

        // Research: a 基础研究 master of 能力48 with the lab built adds both rates, 48 × 1.2 points a day;
        // the fund covers its points, so it runs to its end, and a project pauses when its master leaves.
        int lab = Conf.CbuildItem2s[item.id].Keys.First();
        Assert.Equal(ErrorCode.正确, college.CbuildMgr.DoBuild(lab));
        Days(time, Conf.CbuildItem2s[item.id][lab].build_days);
        var paused = new List<ProjectPause>();
        school.OnProjectPause += (id, why) => paused.Add(why);
        var proj = college.ProjectMgr.GetNStart().First();
        var master = college.TeacherMgr.Npcs.Datas.Values.First();
        master.Skill = Conf.TeacherSkill1s.Values.First(s => s.college == item.id).id;
        master.Point = 48;
        Assert.Equal(ErrorCode.正确, college.ProjectMgr.Start(proj.id, master.Ident, 0));
        var data = college.ProjectMgr.GetData(proj.id);
        Days(time, 1);
        Assert.Equal(57.6, data.Point, 3);
        for (int i = 0; i < 1000 && data.State == ProjectState.Going; i++)
            Days(time, 1);
        Assert.Equal(ProjectState.Over, data.State);
        var next = college.ProjectMgr.GetNStart().First();
        Assert.Equal(ErrorCode.正确, college.ProjectMgr.Start(next.id, master.Ident, 0));
        Assert.Equal(ErrorCode.正确, college.TeacherMgr.FireNpc(master.Ident));
        Assert.Equal(ProjectState.Pause, college.ProjectMgr.GetData(next.id).State);
        Assert.Equal(new[] { ProjectPause.NoTeacher }, paused);
    }

    [Fact]
    public void EnrollmentAdmitsUpToThePlanAndRegistersAGrade()
    {
        var school = NewSchool(6, out var time);
        var college = BuiltCollege(school, time);
        var enroll = college.EnrollMgr.GetData((int)StudentType.本科);
        int max = college.EnrollMgr.MaxFee((int)StudentType.本科);
        enroll.SetPlan(100, max / 4);
        Assert.True(enroll.Expect(max / 4) > enroll.Expect(max));
        school.CollegeMgr.EnrollPub((int)StudentType.本科, 1, 0.5f);
        school.CollegeMgr.StudentAdm((int)StudentType.本科);
        Assert.Equal(System.Math.Min(enroll.Sign, 100), enroll.Real);
        Assert.True(enroll.Real > 0);
        Assert.Equal(enroll.Real, enroll.Students.Values.Sum());
        Assert.InRange(enroll.MinScore, 0, enroll.MaxScore);

        int real = enroll.Real;
        var students = Record(school, "OnStudentChange");
        school.CollegeMgr.StudentReg();
        Assert.Equal(real, college.StudentMgr.GetCount((int)StudentType.本科));
        Assert.Equal(new[] { real }, students);
        Assert.Equal(0, enroll.Real);
        Assert.Equal(100, enroll.PlanCount);
    }
}
