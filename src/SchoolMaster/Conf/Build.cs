/*
 * Maps building configuration rows to typed objects. Each constructor reads the same-named columns
 * of one JSON row (Hashtable) through DataParseTool, after passing the row to its base class when
 * it has one. Absent columns leave numbers at 0 and strings empty.
 */
using System.Collections;

namespace SchoolMaster.Conf
{
    public class BuildMap
    {
        public int map_id;

        public BuildMap(Hashtable table)
        {
            // Only map_id is read, and the rest of the row is ignored.
            DataParseTool.Parse(table, "map_id", out map_id);
        }
    }

    public class BuildKind : KindObject
    {

        /// <summary>
        /// Reads nothing beyond what KindObject reads from the row.
        /// </summary>
        public BuildKind(Hashtable table)
            : base(table)
        {
        }
    }

    /// <summary>
    /// 可建造项; kind 为1时是学院
    /// </summary>
    public class BuildItem : ItemObject
    {
        public int kind;
        public int build_cost;
        public int build_days;
        public int level_limit;
        public int year_limit;
        public int open;
        public string icon;

        public BuildItem(Hashtable table)
            : base(table)
        {
            // A row without kind parses it as 0, so it is not treated as a college.
            DataParseTool.Parse(table, "kind", out kind);
            DataParseTool.Parse(table, "build_cost", out build_cost);
            DataParseTool.Parse(table, "build_days", out build_days);
            DataParseTool.Parse(table, "level_limit", out level_limit);
            DataParseTool.Parse(table, "year_limit", out year_limit);
            DataParseTool.Parse(table, "open", out open);
            // icon defaults to an empty string when the column is absent.
            DataParseTool.Parse(table, "icon", out icon);
        }
    }

    /// <summary>
    /// 学院设施
    /// </summary>
    public class CbuildItem : ItemObject
    {
        public int college;
        public int build_cost;
        public int build_days;

        public CbuildItem(Hashtable table)
            : base(table)
        {
            // All three columns are integers, so a fraction such as 2.5 is cut to 2.
            DataParseTool.Parse(table, "college", out college);
            DataParseTool.Parse(table, "build_cost", out build_cost);
            DataParseTool.Parse(table, "build_days", out build_days);
        }
    }

    public class CbuildLevel : EffectObject
    {
        public int id;
        public int level;
        public string name;
        public int score;
        public int keep_cost;
        public int next_level;
        public int next_cost;
        public int next_days;
        public int project_kind;
        public int project_rate;

        public CbuildLevel(Hashtable table)
            : base(table)
        {
            // Nine integer columns and the string column name are read; each absent one gives 0 or
            // an empty string.
            DataParseTool.Parse(table, "id", out id);
            DataParseTool.Parse(table, "level", out level);
            DataParseTool.Parse(table, "name", out name);
            DataParseTool.Parse(table, "score", out score);
            DataParseTool.Parse(table, "keep_cost", out keep_cost);
            DataParseTool.Parse(table, "next_level", out next_level);
            DataParseTool.Parse(table, "next_cost", out next_cost);
            DataParseTool.Parse(table, "next_days", out next_days);
            DataParseTool.Parse(table, "project_kind", out project_kind);
            DataParseTool.Parse(table, "project_rate", out project_rate);
        }
    }
}
