/*
 * Maps canteen configuration rows to typed objects, reading each field from the same-named column
 * of one JSON row (Hashtable) through DataParseTool. Rows go to the ItemObject or EffectObject
 * base constructor first where one exists. Absent columns leave numbers at 0 and strings empty,
 * and integer columns drop any fraction.
 */
using System.Collections;

namespace SchoolMaster.Conf
{
    /// <summary>
    /// id 为1时是自营食堂, 为2时是招商食堂
    /// </summary>
    public class CanteenItem : ItemObject
    {
        public int have;
        public int init_level;

        public CanteenItem(Hashtable table)
            : base(table)
        {
            // Absent have or init_level columns give 0.
            DataParseTool.Parse(table, "have", out have);
            DataParseTool.Parse(table, "init_level", out init_level);
        }
    }

    public class CanteenLevel : EffectObject
    {
        public int id;
        public int level;
        public string name;
        public int score;
        public int keep_cost;
        public int next_level;
        public int next_cost;
        public int next_days;
        public int popular_ratio;
        public int colg_lmt;

        public CanteenLevel(Hashtable table)
            : base(table)
        {
            // Nine integer columns and the string column name are read. Fractions in the integer
            // columns are truncated, e.g. 3.6 in next_days gives 3.
            DataParseTool.Parse(table, "id", out id);
            DataParseTool.Parse(table, "level", out level);
            DataParseTool.Parse(table, "name", out name);
            DataParseTool.Parse(table, "score", out score);
            DataParseTool.Parse(table, "keep_cost", out keep_cost);
            DataParseTool.Parse(table, "next_level", out next_level);
            DataParseTool.Parse(table, "next_cost", out next_cost);
            DataParseTool.Parse(table, "next_days", out next_days);
            DataParseTool.Parse(table, "popular_ratio", out popular_ratio);
            DataParseTool.Parse(table, "colg_lmt", out colg_lmt);
        }
    }

    public class CanteenShop : ItemObject
    {
        public int level_lmt;
        public int rent_dw;
        public int rent_up;

        public CanteenShop(Hashtable table)
            : base(table)
        {
            // level_lmt and the two rent bounds are integers, so a fraction such as 150.5 gives
            // 150.
            DataParseTool.Parse(table, "level_lmt", out level_lmt);
            DataParseTool.Parse(table, "rent_dw", out rent_dw);
            DataParseTool.Parse(table, "rent_up", out rent_up);
        }
    }

    /// <summary>
    /// id 即餐标
    /// </summary>
    public class CanteenRate
    {
        public int id;
        public float popular;
        public float popular_point;
        public int profit;
        public float effect_ratio;
        public int percent;

        public CanteenRate(Hashtable table)
        {
            // Three columns are floats and keep fractions. id, profit and percent are integers and
            // truncate them, e.g. 33.3 in percent gives 33.
            DataParseTool.Parse(table, "id", out id);
            DataParseTool.Parse(table, "popular", out popular);
            DataParseTool.Parse(table, "popular_point", out popular_point);
            DataParseTool.Parse(table, "profit", out profit);
            DataParseTool.Parse(table, "effect_ratio", out effect_ratio);
            DataParseTool.Parse(table, "percent", out percent);
        }
    }

    public class CanteenCalc
    {
        public int popular_dw;
        public int popular_up;
        public float ratio;

        public CanteenCalc(Hashtable table)
        {
            // The popular bounds are integers, while ratio keeps its fraction.
            DataParseTool.Parse(table, "popular_dw", out popular_dw);
            DataParseTool.Parse(table, "popular_up", out popular_up);
            DataParseTool.Parse(table, "ratio", out ratio);
        }
    }
}
