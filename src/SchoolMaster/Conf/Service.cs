/*
 * Turns service and stadium rows, each given as a Hashtable, into typed objects: calculation rows,
 * item rows, per-level rows and a sheet item. Each constructor calls DataParseTool.Parse once per
 * field, with the key spelled as the field name. Classes built on ItemObject or EffectObject let
 * the base constructor read the same table first, then add their own fields. The service and
 * stadium types mirror each other, and each pair differs only in a few keys.
 */
using System.Collections;

namespace SchoolMaster.Conf
{
    public class ServiceCalc1
    {
        public int count_dw;
        public int count_up;
        public float ratio;

        /// <summary>
        /// count_dw and count_up are read as int while ratio is float; no relation between the two
        /// counts is checked.
        /// </summary>
        public ServiceCalc1(Hashtable table)
        {
            DataParseTool.Parse(table, "count_dw", out count_dw);
            DataParseTool.Parse(table, "count_up", out count_up);
            DataParseTool.Parse(table, "ratio", out ratio);
        }
    }
    public class ServiceItem : ItemObject
    {
        public int have;
        public int coopera;
        public int build_cost;
        public int build_days;
        public int init_level;

        /// <summary>
        /// Same reads as StadiumItem, plus coopera. have, build_cost, build_days and init_level are
        /// all int.
        /// </summary>
        public ServiceItem(Hashtable table)
            : base(table)
        {
            DataParseTool.Parse(table, "have", out have);
            DataParseTool.Parse(table, "coopera", out coopera);
            DataParseTool.Parse(table, "build_cost", out build_cost);
            DataParseTool.Parse(table, "build_days", out build_days);
            DataParseTool.Parse(table, "init_level", out init_level);
        }
    }

    public class ServiceLevel : EffectObject
    {
        public int id;
        public int level;
        public string name;
        public int score;
        public int keep_cost;
        public int next_level;
        public int next_cost;
        public int next_days;
        public int per_point;   //每提升值
        public float count_ratio;
        public int colg_lmt;

        /// <summary>
        /// EffectObject reads the table first, then these eleven keys. The first eight, and
        /// colg_lmt, are the same keys StadiumLevel reads. The per_point and count_ratio keys are
        /// only read here, as int and float respectively.
        /// </summary>
        public ServiceLevel(Hashtable table)
            : base(table)
        {
            DataParseTool.Parse(table, "id", out id);
            DataParseTool.Parse(table, "level", out level);
            DataParseTool.Parse(table, "name", out name);
            DataParseTool.Parse(table, "score", out score);
            DataParseTool.Parse(table, "keep_cost", out keep_cost);
            DataParseTool.Parse(table, "next_level", out next_level);
            DataParseTool.Parse(table, "next_cost", out next_cost);
            DataParseTool.Parse(table, "next_days", out next_days);
            DataParseTool.Parse(table, "per_point", out per_point);
            DataParseTool.Parse(table, "count_ratio", out count_ratio);
            DataParseTool.Parse(table, "colg_lmt", out colg_lmt);
        }
    }

    /// <summary>
    /// Has no fields of its own; ItemObject reads the row.
    /// </summary>
    public class SheetItem : ItemObject
    {
        public SheetItem(Hashtable table)
            : base(table) { }
    }

    public class StadiumCalc
    {
        public int popular_dw;
        public int popular_up;
        public float ratio;

        /// <summary>
        /// Same shape as ServiceCalc1, with popular_dw and popular_up in place of the counts; ratio
        /// is float in both.
        /// </summary>
        public StadiumCalc(Hashtable table)
        {
            DataParseTool.Parse(table, "popular_dw", out popular_dw);
            DataParseTool.Parse(table, "popular_up", out popular_up);
            DataParseTool.Parse(table, "ratio", out ratio);
        }
    }

    public class StadiumItem : ItemObject
    {
        public int have;
        public int build_cost;
        public int build_days;
        public int init_level;

        /// <summary>
        /// Reads the same four keys as ServiceItem, without coopera.
        /// </summary>
        public StadiumItem(Hashtable table)
            : base(table)
        {
            DataParseTool.Parse(table, "have", out have);
            DataParseTool.Parse(table, "build_cost", out build_cost);
            DataParseTool.Parse(table, "build_days", out build_days);
            DataParseTool.Parse(table, "init_level", out init_level);
        }
    }
    public class StadiumLevel : EffectObject
    {
        public int id;
        public int level;
        public string name;
        public int score;
        public int keep_cost;
        public int next_level;
        public int next_cost;
        public int next_days;
        public int associa_key;
        public int associa_add;
        public int income_dw;
        public int income_up;
        public float popular_point;
        public int colg_lmt;

        /// <summary>
        /// After EffectObject reads the table, these fourteen keys are read. All are int except
        /// name, which is a string, and popular_point, which is a float. Keys shared with
        /// ServiceLevel have the same types, so a change to one type should be made in both
        /// classes.
        /// </summary>
        public StadiumLevel(Hashtable table)
            : base(table)
        {
            DataParseTool.Parse(table, "id", out id);
            DataParseTool.Parse(table, "level", out level);
            DataParseTool.Parse(table, "name", out name);
            DataParseTool.Parse(table, "score", out score);
            DataParseTool.Parse(table, "keep_cost", out keep_cost);
            DataParseTool.Parse(table, "next_level", out next_level);
            DataParseTool.Parse(table, "next_cost", out next_cost);
            DataParseTool.Parse(table, "next_days", out next_days);
            DataParseTool.Parse(table, "associa_key", out associa_key);
            DataParseTool.Parse(table, "associa_add", out associa_add);
            DataParseTool.Parse(table, "income_dw", out income_dw);
            DataParseTool.Parse(table, "income_up", out income_up);
            DataParseTool.Parse(table, "popular_point", out popular_point);
            DataParseTool.Parse(table, "colg_lmt", out colg_lmt);
        }
    }
}
