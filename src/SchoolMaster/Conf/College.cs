/*
 * Maps college configuration rows to typed objects, reading each field from the same-named column
 * of one JSON row (Hashtable) through DataParseTool. Rows go first to the base constructor where a
 * base class exists. Absent columns give 0 or an empty string. flag is the only dictionary column
 * and is never null.
 */
using System.Collections;
using System.Collections.Generic;

namespace SchoolMaster.Conf
{
    /// <summary>
    /// 升级条件: lmt_type 为 CondType, 参数与达标值
    /// </summary>
    public class CondObject
    {
        public int id;
        public int level;
        public int lmt_type;
        public int lmt_args1;
        public int lmt_args2;
        public int lmt_value;
        public string desc;

        public CondObject(Hashtable table)
        {
            // Six integer columns and desc are read, and CollegeCond reuses this constructor
            // unchanged.
            DataParseTool.Parse(table, "id", out id);
            DataParseTool.Parse(table, "level", out level);
            DataParseTool.Parse(table, "lmt_type", out lmt_type);
            DataParseTool.Parse(table, "lmt_args1", out lmt_args1);
            DataParseTool.Parse(table, "lmt_args2", out lmt_args2);
            DataParseTool.Parse(table, "lmt_value", out lmt_value);
            DataParseTool.Parse(table, "desc", out desc);
        }
    }

    public class CollegeKind : KindObject
    {

        /// <summary>
        /// Reads nothing beyond what KindObject reads.
        /// </summary>
        public CollegeKind(Hashtable table)
            : base(table)
        {
        }
    }

    public class CollegeItem : ItemObject
    {
        public int kind;
        public int game;

        public CollegeItem(Hashtable table)
            : base(table)
        {
            DataParseTool.Parse(table, "kind", out kind);
            DataParseTool.Parse(table, "game", out game);
        }
    }

    /// <summary>
    /// flag 为学生种类到是否可招生的表
    /// </summary>
    public class CollegeLevel : LevelObject
    {
        public Dictionary<int, int> flag;

        public CollegeLevel(Hashtable table)
            : base(table)
        {
            // The JSON object's keys are parsed with int.Parse and its values rounded by
            // Convert.ToInt32, halves to even, so 1.5 gives 2 here though an integer column would
            // give 1. A missing or non-object column gives an empty dictionary.
            DataParseTool.Parse(table, "flag", out flag);
        }

        public int GetFlag(int kind)
        {
            // A kind absent from the table counts as 0, e.g. with flag {"1": 1}, GetFlag(1) is 1
            // and GetFlag(2) is 0.
            if (flag.ContainsKey(kind)) return flag[kind];
            return 0;
        }
    }

    public class CollegeCond : CondObject
    {

        public CollegeCond(Hashtable table)
            : base(table)
        {
        }
    }

    /// <summary>
    /// time 为 yyyymmdd, 到时才出现; limit 为学院等级
    /// </summary>
    public class SubjectItem : EffectObject
    {
        public int id;
        public int college;
        public string name;
        public int score;
        public int cost;
        public int days;
        public int time;
        public int limit;

        public SubjectItem(Hashtable table)
            : base(table)
        {
            // Seven integer columns and name are read.
            DataParseTool.Parse(table, "id", out id);
            DataParseTool.Parse(table, "college", out college);
            DataParseTool.Parse(table, "name", out name);
            DataParseTool.Parse(table, "score", out score);
            DataParseTool.Parse(table, "cost", out cost);
            DataParseTool.Parse(table, "days", out days);
            // A row without time parses it as 0, which is below every packed yyyymmdd value of a
            // positive year.
            DataParseTool.Parse(table, "time", out time);
            DataParseTool.Parse(table, "limit", out limit);
        }
    }

    public class ArticleLevel : LevelObject
    {
        public int score;

        public ArticleLevel(Hashtable table)
            : base(table)
        {
            // ArticleLevel and AwardsLevel read only score beyond the columns LevelObject reads.
            DataParseTool.Parse(table, "score", out score);
        }
    }

    public class AwardsLevel : LevelObject
    {
        public int score;

        public AwardsLevel(Hashtable table)
            : base(table)
        {
            DataParseTool.Parse(table, "score", out score);
        }
    }

    /// <summary>
    /// 每 times 年在 time(月日)颁发一次
    /// </summary>
    public class AwardsItem : ItemObject
    {
        public int college;
        public int level;
        public int times;
        public int time;

        public AwardsItem(Hashtable table)
            : base(table)
        {
            // All four columns are integers, each 0 when absent.
            DataParseTool.Parse(table, "college", out college);
            DataParseTool.Parse(table, "level", out level);
            DataParseTool.Parse(table, "times", out times);
            DataParseTool.Parse(table, "time", out time);
        }
    }

    public class StbonusLevel
    {
        public int clevel;
        public int level;
        public float power;

        public StbonusLevel(Hashtable table)
        {
            // clevel and level are integers, while power keeps fractions such as 1.25.
            DataParseTool.Parse(table, "clevel", out clevel);
            DataParseTool.Parse(table, "level", out level);
            DataParseTool.Parse(table, "power", out power);
        }
    }
}
