/*
 * Config rows for triggers, both read from a Hashtable row. The fixed-date trigger holds a key,
 * date fields and a must flag; the random trigger carries only a key.
 */
using System.Collections;

namespace SchoolMaster.Conf
{
    /// <summary>
    /// 固定日期触发: year/day 为0时不限, month 大于0按年触发, 小于0按月触发; must 非0时读档后也触发
    /// </summary>
    public class TriggFixed
    {
        public string key;
        public int year;
        public int month;
        public int day;
        public int must;

        public TriggFixed(Hashtable table)
        {
            DataParseTool.Parse(table, "key", out key);
            DataParseTool.Parse(table, "year", out year);
            DataParseTool.Parse(table, "month", out month);
            DataParseTool.Parse(table, "day", out day);
            DataParseTool.Parse(table, "must", out must);
        }
    }

    /// <summary>
    /// Only the key column is read; no date or flag applies to this kind.
    /// </summary>
    public class TriggRand1
    {
        public string key;

        public TriggRand1(Hashtable table)
        {
            DataParseTool.Parse(table, "key", out key);
        }
    }
}
