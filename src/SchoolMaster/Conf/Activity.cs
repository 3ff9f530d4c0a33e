/*
 * Maps configuration rows to typed objects. Each constructor takes one JSON row (Hashtable) and
 * reads every field from the column of the same name through DataParseTool. Classes with an
 * ItemObject or EffectObject base pass the same row to that base constructor before reading their
 * own columns. A missing column leaves numbers at 0 and strings empty, and text that isn't a
 * number in a numeric column throws.
 */
using System.Collections;

namespace SchoolMaster.Conf
{
    public class AssociaItem : ItemObject
    {
        public int have;
        public int active;
        public int build_cost;
        public int build_days;

        public AssociaItem(Hashtable table)
            : base(table)
        {
            // Integer columns truncate any fraction, e.g. 4.8 in build_days gives 4.
            DataParseTool.Parse(table, "have", out have);
            DataParseTool.Parse(table, "active", out active);
            DataParseTool.Parse(table, "build_cost", out build_cost);
            DataParseTool.Parse(table, "build_days", out build_days);
        }
    }

    public class AssociaLevel : EffectObject
    {
        public int id;
        public int level;
        public string name;
        public int score;
        public int keep_cost;
        public int next_level;
        public int next_cost;
        public int next_days;
        public int colg_lmt;
        public int library_key;
        public int library_add;
        public int stadium_key;
        public int stadium_add;
        public int contest_rate;

        public AssociaLevel(Hashtable table)
            : base(table)
        {
            // Thirteen integer columns and one string column, name, are read here; each absent
            // column gives 0 or an empty string.
            DataParseTool.Parse(table, "id", out id);
            DataParseTool.Parse(table, "level", out level);
            DataParseTool.Parse(table, "name", out name);
            DataParseTool.Parse(table, "score", out score);
            DataParseTool.Parse(table, "keep_cost", out keep_cost);
            DataParseTool.Parse(table, "next_level", out next_level);
            DataParseTool.Parse(table, "next_cost", out next_cost);
            DataParseTool.Parse(table, "next_days", out next_days);
            DataParseTool.Parse(table, "colg_lmt", out colg_lmt);
            DataParseTool.Parse(table, "library_key", out library_key);
            DataParseTool.Parse(table, "library_add", out library_add);
            DataParseTool.Parse(table, "stadium_key", out stadium_key);
            DataParseTool.Parse(table, "stadium_add", out stadium_add);
            DataParseTool.Parse(table, "contest_rate", out contest_rate);
        }
    }

    /// <summary>
    /// times_year 为0时每年举办
    /// </summary>
    public class ActivityItem : ItemObject
    {
        public int kind;
        public int start_year;
        public int times_year;
        public int add_year;
        public int hold_month;
        public int hold_day;
        public string hold_desc;
        public string nhold_desc;

        public ActivityItem(Hashtable table)
            : base(table)
        {
            DataParseTool.Parse(table, "kind", out kind);
            DataParseTool.Parse(table, "start_year", out start_year);
            // A row without times_year parses it as 0, so it falls into the every-year case
            // described above.
            DataParseTool.Parse(table, "times_year", out times_year);
            DataParseTool.Parse(table, "add_year", out add_year);
            DataParseTool.Parse(table, "hold_month", out hold_month);
            DataParseTool.Parse(table, "hold_day", out hold_day);
            // Both descriptions default to an empty string when their columns are absent.
            DataParseTool.Parse(table, "hold_desc", out hold_desc);
            DataParseTool.Parse(table, "nhold_desc", out nhold_desc);
        }
    }

    public class ActivityCost
    {
        public int level;
        public int id;
        public int cost;

        public ActivityCost(Hashtable table)
        {
            // With no base class, only these three integer columns are read from the row.
            DataParseTool.Parse(table, "level", out level);
            DataParseTool.Parse(table, "id", out id);
            DataParseTool.Parse(table, "cost", out cost);
        }
    }

    /// <summary>
    /// hold 为1时已举办, 为-1时资金不足
    /// </summary>
    public class ActivityEffc : EffectObject
    {
        public int id;
        public int hold;
        public string desc;

        public ActivityEffc(Hashtable table)
            : base(table)
        {
            DataParseTool.Parse(table, "id", out id);
            // An absent hold column gives 0, which matches neither 1 nor -1.
            DataParseTool.Parse(table, "hold", out hold);
            DataParseTool.Parse(table, "desc", out desc);
        }
    }

    public class ActivityCalc1
    {
        public float feel_dw;
        public float feel_up;
        public float qualt_ratio;

        public ActivityCalc1(Hashtable table)
        {
            // These columns stay fractional, e.g. 0.25 is kept as 0.25f instead of being truncated
            // as an integer column would be.
            DataParseTool.Parse(table, "feel_dw", out feel_dw);
            DataParseTool.Parse(table, "feel_up", out feel_up);
            DataParseTool.Parse(table, "qualt_ratio", out qualt_ratio);
        }
    }

    public class ActivityCalc2
    {
        public int qualt_dw;
        public int qualt_up;
        public float donate_ratio;

        public ActivityCalc2(Hashtable table)
        {
            // The two bounds are integers and truncate fractions, while donate_ratio keeps its
            // fraction.
            DataParseTool.Parse(table, "qualt_dw", out qualt_dw);
            DataParseTool.Parse(table, "qualt_up", out qualt_up);
            DataParseTool.Parse(table, "donate_ratio", out donate_ratio);
        }
    }
}
