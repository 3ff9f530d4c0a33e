/*
 * Config rows for student kinds, levels, grade names, feeling bands and growth ratios. Each is
 * built from one Hashtable row by reading named columns through DataParseTool.Parse into public
 * fields. StudentKind and StudentLevel pass the same table to their base constructors, which run
 * before the subclass reads its own columns. The classes only hold data; nothing here links rows
 * to one another or checks their values.
 */
using System.Collections;

namespace SchoolMaster.Conf
{
    /// <summary>
    /// kind: 1 本科, 2 研究生, 3 博士; grade 为学制年数
    /// </summary>
    public class StudentKind : KindObject
    {
        public int grade;

        public StudentKind(Hashtable table)
            : base(table)
        {
            DataParseTool.Parse(table, "grade", out grade);
        }
    }

    public class StudentLevel : LevelObject
    {
        public float study_rate;
        public float study_balance;
        public float up_limit;
        public int up_next;
        public float dw_limit;
        public int dw_next;

        public StudentLevel(Hashtable table)
            : base(table)
        {
            DataParseTool.Parse(table, "study_rate", out study_rate);
            DataParseTool.Parse(table, "study_balance", out study_balance);
            DataParseTool.Parse(table, "up_limit", out up_limit);
            DataParseTool.Parse(table, "up_next", out up_next);
            DataParseTool.Parse(table, "dw_limit", out dw_limit);
            DataParseTool.Parse(table, "dw_next", out dw_next);
        }

        /// <summary>
        /// Nested enum numbered 1 to 6 in declaration order, so ISL is 1 and SSL is 6.
        /// </summary>
        public enum Type
        {
            ISL = 1,
            CL,
            BL,
            AL,
            SL,
            SSL
        }
    }

    /// <summary>
    /// year 加上入学年份之差(不大于0)
    /// </summary>
    public class StudentGrade
    {
        public int kind;
        public int grade;
        public int year;
        public string name;

        /// <summary>
        /// Unlike StudentKind, this row has no base class, so kind, grade, year and name are its
        /// only fields.
        /// </summary>
        public StudentGrade(Hashtable table)
        {
            DataParseTool.Parse(table, "kind", out kind);
            DataParseTool.Parse(table, "grade", out grade);
            DataParseTool.Parse(table, "year", out year);
            DataParseTool.Parse(table, "name", out name);
        }
    }

    public class StudentFeel
    {
        public int feel_dw;
        public int feel_up;
        public int subsidy;
        public int sign_ratio;
        public string desc;
        public string subsidy_desc;

        public StudentFeel(Hashtable table)
        {
            DataParseTool.Parse(table, "feel_dw", out feel_dw);
            DataParseTool.Parse(table, "feel_up", out feel_up);
            DataParseTool.Parse(table, "subsidy", out subsidy);
            DataParseTool.Parse(table, "sign_ratio", out sign_ratio);
            DataParseTool.Parse(table, "desc", out desc);
            DataParseTool.Parse(table, "subsidy_desc", out subsidy_desc);
        }
    }

    public class StudentGrow
    {
        public float ratio_dw;
        public float ratio_up;
        public float study_ratio;

        public StudentGrow(Hashtable table)
        {
            DataParseTool.Parse(table, "ratio_dw", out ratio_dw);
            DataParseTool.Parse(table, "ratio_up", out ratio_up);
            DataParseTool.Parse(table, "study_ratio", out study_ratio);
        }
    }
}
