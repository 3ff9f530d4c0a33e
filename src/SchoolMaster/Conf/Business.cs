/*
 * Maps configuration rows to typed objects, reading each field from the same-named column of one
 * JSON row (Hashtable) through DataParseTool. KindObject subclasses pass the row to that base
 * first. Absent columns give 0 or an empty string.
 */
using System.Collections;

namespace SchoolMaster.Conf
{
    public class BusinessKind : KindObject
    {
        public int base_dw;
        public int base_up;
        public int level_dw;
        public int level_up;

        public BusinessKind(Hashtable table)
            : base(table)
        {
            DataParseTool.Parse(table, "base_dw", out base_dw);
            DataParseTool.Parse(table, "base_up", out base_up);
            DataParseTool.Parse(table, "level_dw", out level_dw);
            DataParseTool.Parse(table, "level_up", out level_up);
        }
    }

    public class BusinessName
    {
        public int id;
        public string name;

        /// <summary>
        /// With no base class, only id and name are read.
        /// </summary>
        public BusinessName(Hashtable table)
        {
            DataParseTool.Parse(table, "id", out id);
            DataParseTool.Parse(table, "name", out name);
        }
    }

    /// <summary>
    /// open_cost 为0时开局即开放; change_dw/change_up 为每日人气变化百分比
    /// </summary>
    public class BusinessField
    {
        public int field;
        public int open_cost;
        public int keep_cost;
        public int init_shop;
        public int init_popular;
        public float change_dw;
        public float change_up;

        public BusinessField(Hashtable table)
        {
            DataParseTool.Parse(table, "field", out field);
            // A row without open_cost parses it as 0, which the rule above treats as open from the
            // start.
            DataParseTool.Parse(table, "open_cost", out open_cost);
            DataParseTool.Parse(table, "keep_cost", out keep_cost);
            DataParseTool.Parse(table, "init_shop", out init_shop);
            DataParseTool.Parse(table, "init_popular", out init_popular);
            // The change bounds are floats and keep fractions such as 1.5, unlike the integer
            // columns here.
            DataParseTool.Parse(table, "change_dw", out change_dw);
            DataParseTool.Parse(table, "change_up", out change_up);
        }
    }

    public class WarningKind : KindObject
    {
        public string desc;

        public WarningKind(Hashtable table)
            : base(table)
        {
            // desc is empty when the column is absent.
            DataParseTool.Parse(table, "desc", out desc);
        }
    }

    public class WarningFine
    {
        public int kind;
        public int level;
        public long money;

        public WarningFine(Hashtable table)
        {
            DataParseTool.Parse(table, "kind", out kind);
            DataParseTool.Parse(table, "level", out level);
            // money is read through double and then cast to long, so a fraction is truncated, e.g.
            // 1200.9 gives 1200.
            DataParseTool.Parse(table, "money", out money);
        }
    }
}
