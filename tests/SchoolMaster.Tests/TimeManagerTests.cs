/*
 * Tests of the day-by-day calendar clock, which check the dates it reaches and the order in which
 * it raises its year, month and day events. Each test initialises the clock, records its events,
 * and calls Work to advance one day per call.
 */
using System.Collections.Generic;
using SchoolMaster.Base;
using Xunit;

public class TimeManagerTests
{
    private static List<string> Record(TimeManager time)
    {
        var log = new List<string>();
        // Each entry combines the event's letter with CurrentTime at the moment it fires, so the
        // log shows both the order of the events and the date each one saw.
        time.OnYearChange += () => log.Add("Y" + time.CurrentTime);
        time.OnMonthChange += () => log.Add("M" + time.CurrentTime);
        time.OnDayChange += () => log.Add("D" + time.CurrentTime);
        return log;
    }

    [Fact]
    public void DaysPassAcrossMonthAndYearEnds()
    {
        var time = new TimeManager();
        // A single integer gives the date in yyyymmdd form.
        time.Init(20231230);
        var log = Record(time);

        time.Work();
        time.Work();
        time.Work();

        // At a year boundary the year, month and day events all fire, in that order, and all of
        // them already see the new date.
        Assert.Equal(new[] { "D20231231", "Y20240101", "M20240101", "D20240101", "D20240102" }, log);
        Assert.Equal(2024, time.CurrentYear);
        Assert.Equal(1, time.CurrentMonth);
        Assert.Equal(2, time.CurrentDay);
    }

    [Theory]
    [InlineData(2024, 20240301, 29)]
    [InlineData(2023, 20230301, 28)]
    [InlineData(2000, 20000301, 29)]
    [InlineData(1900, 19000301, 28)]
    public void FebruaryFollowsTheLeapRule(int year, int march1, int days)
    {
        var time = new TimeManager();
        time.Init(year, 2, 1);
        var log = Record(time);

        // days - 1 steps from Feb 1 reach the last day of February without any month event.
        for (var i = 1; i < days; i++)
            time.Work();
        Assert.Equal(days, time.CurrentDay);
        Assert.DoesNotContain(log, e => e.StartsWith("M"));

        time.Work();
        Assert.Equal(march1, time.CurrentTime);
        Assert.Equal(new[] { "M" + march1, "D" + march1 }, log.GetRange(log.Count - 2, 2));
        // 1900 is not a leap year and 2000 is, so the year's length follows the century rule.
        Assert.Equal(days == 29 ? 366 : 365, time.GetDayByYear());
    }

    [Fact]
    public void ThirtyDayMonthEndsOnThe30th()
    {
        var time = new TimeManager();
        time.Init(20230430);
        time.Work();
        Assert.Equal(20230501, time.CurrentTime);
    }
}
