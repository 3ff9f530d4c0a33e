/*
 * Declares the game calendar: the current date as separate parts and as packed yyyymmdd, events
 * for day, month and year changes, and Init taking an int time.
 */
namespace SchoolMaster.Base
{
    /// <summary>
    /// 日期变化事件
    /// </summary>
    public delegate void TimeEvent();

    /// <summary>
    /// 游戏日历
    /// </summary>
    public interface ITimeManager
    {
        int CurrentYear { get; }
        int CurrentMonth { get; }
        int CurrentDay { get; }
        /// <summary>
        /// 打包的日期 yyyymmdd
        /// </summary>
        int CurrentTime { get; }

        event TimeEvent OnDayChange;
        event TimeEvent OnMonthChange;
        event TimeEvent OnYearChange;

        void Init(int time);
    }
}
