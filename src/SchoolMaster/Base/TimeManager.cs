/*
 * Runs the game calendar one day at a time and notifies listeners when the day, month or year
 * changes. The date is held both as separate year, month and day fields and as a packed int from
 * CommonTool.TimeToInt. Every change updates both forms before any event fires. Months are sorted
 * into a 31-day set and a 30-day set, and anything else is treated as February using the Gregorian
 * leap-year rule. Work advances one day and logs and reports any exception instead of letting it
 * escape.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SchoolMaster.Base
{
    public class TimeManager : ITimeManager
    {
        //此时刻
        private int _current_year = 0;
        private int _current_month = 0;
        private int _current_day = 0;

        /// <summary>
        /// Packed form of the current date. It is kept in step with the three split fields by both
        /// Init overloads and by every branch of IncreaseDay.
        /// </summary>
        private int _current_time = 0;
        public int CurrentYear { get { return _current_year; } }
        public int CurrentMonth { get { return _current_month; } }
        public int CurrentDay { get { return _current_day; } }
        public int CurrentTime { get { return _current_time; } }


        public event TimeEvent OnDayChange;
        public event TimeEvent OnMonthChange;
        public event TimeEvent OnYearChange;

        /// <summary>
        /// Filled once in the constructor. GetDayByMonth and IncreaseDay both classify months by
        /// these sets.
        /// </summary>
        private HashSet<int> _big_months;
        private HashSet<int> _sma_months;

        public TimeManager()
        {
            this._big_months = new HashSet<int>();
            this._sma_months = new HashSet<int>();
            this._big_months.Add(1);
            this._big_months.Add(3);
            this._big_months.Add(5);
            this._big_months.Add(7);
            this._big_months.Add(8);
            this._big_months.Add(10);
            this._big_months.Add(12);
            this._sma_months.Add(4);
            this._sma_months.Add(6);
            this._sma_months.Add(9);
            this._sma_months.Add(11);
        }

        /// <summary>
        /// Unpacks a stored packed time into the split fields. Neither Init overload raises any
        /// event.
        /// </summary>
        public void Init(int time)
        {
            this._current_time = time;
            CommonTool.IntToTime(time, out this._current_year, out this._current_month, out this._current_day);
        }

        public void Init(int year, int month, int day)
        {
            this._current_year = year;
            this._current_month = month;
            this._current_day = day;
            this._current_time = CommonTool.TimeToInt(this._current_year, this._current_month, this._current_day);
        }

        /// <summary>
        /// Exceptions from IncreaseDay, or from any event handler it calls, are caught here,
        /// logged, and sent as an Error stat through CallUmeng, so a failing listener does not stop
        /// the caller. The date fields may already have advanced when a handler fails.
        /// </summary>
        public void Work()
        {
            try
            {
                this.IncreaseDay();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError(e.Message);
                UnityEngine.Debug.LogError(e.StackTrace);
                CallUmeng.Instance.AppendStat("Error", e.StackTrace);
            }
        }

        /// <summary>
        /// 获取今年的天数
        /// </summary>
        /// <returns></returns>
        public int GetDayByYear()
        {
            return GetDayByYear(this._current_year);
        }

        /// <summary>
        /// 获取某年的天数
        /// </summary>
        /// <param name="year"></param>
        /// <returns></returns>
        public int GetDayByYear(int year)
        {
            // Gregorian rule: for example, 2000 and 2024 are leap years and 1900 is not.
            if (year % 400 == 0 || year % 100 != 0 && year % 4 == 0)
                return 366;
            else
                return 365;
        }

        /// <summary>
        /// 获取这个月的天数
        /// </summary>
        /// <returns></returns>
        public int GetDayByMonth()
        {
            return this.GetDayByMonth(this._current_year, this._current_month);
        }

        /// <summary>
        /// 获取某月的天数
        /// </summary>
        /// <param name="month"></param>
        /// <returns></returns>
        public int GetDayByMonth(int month)
        {
            return this.GetDayByMonth(this._current_year, month);
        }

        /// <summary>
        /// 获取某年某月的天数
        /// </summary>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <returns></returns>
        public int GetDayByMonth(int year, int month)
        {
            // Months in neither set, including any value outside 1–12, get February's length: 29
            // in a leap year, otherwise 28.
            if (this._big_months.Contains(month))
                return 31;
            if (_sma_months.Contains(month))
                return 30;
            if (year % 400 == 0 || year % 100 != 0 && year % 4 == 0)
                return 29;
            return 28;
        }

        /// <summary>
        /// Returns the days left in the current year after today: the rest of this month plus every
        /// later month. On 20 November this is 30 − 20 = 10, plus 31 for December, giving 41. On 31
        /// December it is 0.
        /// </summary>
        public int GetSurplusDay()
        {
            var result = this.GetDayByMonth(_current_month) - _current_day;
            for (var i = this._current_month + 1; i <= 12; i++)
            {
                result += this.GetDayByMonth(i);
            }
            return result;
        }

        /// <summary>
        /// Each event is raised only when at least one handler is subscribed.
        /// </summary>
        private void DoDayChange()
        {
            if (this.OnDayChange != null)
                this.OnDayChange();
        }

        private void DoMonthChange()
        {
            if (this.OnMonthChange != null)
                this.OnMonthChange();
        }

        private void DoYearChange()
        {
            if (this.OnYearChange != null)
                this.OnYearChange();
        }

        /// <summary>
        /// Picks the month's length by branch, then either increments the day or rolls to day 1 of
        /// the next month. Only the 31-day branch can wrap the year, because December is in that
        /// set. The packed time is recomputed before events fire. On a rollover the events fire
        /// largest unit first, year then month then day, so a day listener already sees the new
        /// month and year.
        /// </summary>
        private void IncreaseDay()
        {
            if (this._big_months.Contains(this._current_month))
            {
                if (this._current_day + 1 > 31)
                {
                    if (this._current_month + 1 > 12)
                    {
                        // For example, 31 December 2023 becomes 1 January 2024, and all three
                        // events fire.
                        this._current_year++;
                        this._current_month = 1;
                        this._current_day = 1;
                        this._current_time = CommonTool.TimeToInt(this._current_year, this._current_month, this._current_day);
                        this.DoYearChange();
                        this.DoMonthChange();
                        this.DoDayChange();
                    }
                    else
                    {
                        this._current_month++;
                        this._current_day = 1;
                        this._current_time = CommonTool.TimeToInt(this._current_year, this._current_month, this._current_day);
                        this.DoMonthChange();
                        this.DoDayChange();
                    }
                }
                else
                {
                    this._current_day++;
                    this._current_time = CommonTool.TimeToInt(this._current_year, this._current_month, this._current_day);
                    this.DoDayChange();
                }
            }
            else if (this._sma_months.Contains(this._current_month))
            {
                if (this._current_day + 1 > 30)
                {
                    this._current_month++;
                    this._current_day = 1;
                    this._current_time = CommonTool.TimeToInt(this._current_year, this._current_month, this._current_day);
                    this.DoMonthChange();
                    this.DoDayChange();
                }
                else
                {
                    this._current_day++;
                    this._current_time = CommonTool.TimeToInt(this._current_year, this._current_month, this._current_day);
                    this.DoDayChange();
                }
            }
            else
            {
                // February branch, using the same leap test as GetDayByMonth. For example, 28
                // February 2024 moves to 29 February, while 28 February 2023 moves to 1 March.
                if (this._current_year % 400 == 0 || this._current_year % 100 != 0 && this._current_year % 4 == 0)
                {
                    if (this._current_day + 1 > 29)
                    {
                        this._current_month++;
                        this._current_day = 1;
                        this._current_time = CommonTool.TimeToInt(this._current_year, this._current_month, this._current_day);
                        this.DoMonthChange();
                        this.DoDayChange();
                    }
                    else
                    {
                        this._current_day++;
                        this._current_time = CommonTool.TimeToInt(this._current_year, this._current_month, this._current_day);
                        this.DoDayChange();
                    }
                }
                else
                {
                    if (this._current_day + 1 > 28)
                    {
                        this._current_month++;
                        this._current_day = 1;
                        this._current_time = CommonTool.TimeToInt(this._current_year, this._current_month, this._current_day);
                        this.DoMonthChange();
                        this.DoDayChange();
                    }
                    else
                    {
                        this._current_day++;
                        this._current_time = CommonTool.TimeToInt(this._current_year, this._current_month, this._current_day);
                        this.DoDayChange();
                    }
                }
            }
        }
    }
}
