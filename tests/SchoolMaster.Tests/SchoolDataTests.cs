/*
 * Builds the school model without the scene: a TimeManager, a SchoolData on it, then Create on a
 * slot, with days passed by calling Work directly. Days watches CallUmeng records for an "Error"
 * stat, BuiltCollege funds and finishes a college, and State flattens a school into one string of
 * money, level, time and the fields of each facility and college. The test creates a school, plays
 * 40 days, saves, and loads the slot into a new SchoolData to compare the two strings.
 */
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

    /// <summary>
    /// xUnit builds a new instance per test, so the configuration is loaded before every test reads
    /// ConfManager.Instance.
    /// </summary>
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
        // Only records added during these days are checked; Skip(seen) leaves out those from
        // earlier steps.
        int seen = CallUmeng.Instance.Records.Count;
        for (int i = 0; i < count; i++)
            time.Work();
        Assert.DoesNotContain(CallUmeng.Instance.Records.Skip(seen), r => r.StartsWith("stat Error"));
    }

    private static CollegeData BuiltCollege(SchoolData school, TimeManager time)
    {
        // Picks the first college item in config order that needs school level 1 or less and whose
        // year limit the current year has reached, then updates the money to its build cost before
        // building it on slot 10.
        var item = Conf.BuildItem2s[(int)BuildType.College].Values.First(i => i.level_limit <= 1 && i.year_limit <= time.CurrentYear);
        school.Attr.Money.Update(item.build_cost);
        Assert.Equal(ErrorCode.正确, school.CollegeMgr.DoBuild(10, item.id));
        var college = school.CollegeMgr.GetData(item.id);
        // Complete finishes the build at once, so no build days are needed.
        college.Build.Complete();
        return college;
    }

    private static string State(SchoolData s)
    {
        var parts = new List<string> { s.Attr.Money.Value + "/" + s.Attr.Level.Value + "/" + s.TimeMgr.CurrentTime };
        // dynamic lets the seven facility managers be read through the members they share by name
        // (Datas, Ident, Level, State, Days).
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
        // The starting facilities are the config items with have above 0, in config order, since
        // Assert.Equal compares the sequences in order.
        Assert.Equal(Conf.CanteenItems.Values.Where(i => i.have > 0).Select(i => i.id), school.CanteenMgr.Datas.Keys);
        Assert.Equal(Conf.DormtryItems.Values.Where(i => i.have > 0).Select(i => i.id), school.DormtryMgr.Datas.Keys);
        Assert.Equal(Conf.LibraryItems.Values.Where(i => i.have > 0).Select(i => i.id), school.LibraryMgr.Datas.Keys);
        Assert.Equal(Conf.LogistcItems.Values.Where(i => i.have > 0).Select(i => i.id), school.LogistcMgr.Datas.Keys);

        BuiltCollege(school, time);
        school.Attr.Money.Update(1000000);
        // Builds the first stadium item not already owned, after the money is raised.
        school.StadiumMgr.DoBuild(Conf.StadiumItems.Keys.First(id => !school.StadiumMgr.Datas.ContainsKey(id)));
        Days(time, 40);
        school.StorageMgr.ForceSave();

        // A fresh TimeManager: Load must restore the date as well, because State includes
        // CurrentTime.
        var again = new SchoolData(new TimeManager());
        again.Load(1);
        Assert.Equal(State(school), State(again));
    }
}
