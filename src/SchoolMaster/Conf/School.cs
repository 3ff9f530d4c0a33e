/*
 * Turns rows of school settings, each given as a Hashtable, into typed objects: two calculation
 * rows, a condition row, a per-level row and a loan row. Each constructor copies values out of the
 * table through DataParseTool.Parse, using fixed string keys that are spelled the same as the
 * fields they fill. Classes with a base class let the base constructor read the same table before
 * their own reads run. No object keeps the table after construction.
 */
using System.Collections;
using System.Collections.Generic;

namespace SchoolMaster.Conf
{
    /// <summary>
    /// Row of four values, read by keys that match the field names letter for letter. Renaming a
    /// field does not rename its key string, so the two must be changed together.
    /// </summary>
    public class SchoolCalc2
    {
        public int repute_dw;
        public int repute_up;
        public int sign_ratio;
        public string desc;

        /// <summary>
        /// The declared type of each out target decides which Parse overload runs: repute_dw,
        /// repute_up and sign_ratio are read as int, desc as string. No check here ties repute_dw
        /// to repute_up.
        /// </summary>
        public SchoolCalc2(Hashtable table)
        {
            DataParseTool.Parse(table, "repute_dw", out repute_dw);
            DataParseTool.Parse(table, "repute_up", out repute_up);
            DataParseTool.Parse(table, "sign_ratio", out sign_ratio);
            DataParseTool.Parse(table, "desc", out desc);
        }
    }

    public class SchoolCalc3
    {
        public int cfeel_dw;
        public int cfeel_up;
        public int subsidy_ratio;
        public int apply_ratio;
        public string desc;

        /// <summary>
        /// Reads five keys; the two ratios are int here, unlike the float ratios used by the
        /// service and stadium rows.
        /// </summary>
        public SchoolCalc3(Hashtable table)
        {
            DataParseTool.Parse(table, "cfeel_dw", out cfeel_dw);
            DataParseTool.Parse(table, "cfeel_up", out cfeel_up);
            DataParseTool.Parse(table, "subsidy_ratio", out subsidy_ratio);
            DataParseTool.Parse(table, "apply_ratio", out apply_ratio);
            DataParseTool.Parse(table, "desc", out desc);
        }
    }
    /// <summary>
    /// Adds nothing to CondObject; the base constructor does all the reading of the row.
    /// </summary>
    public class SchoolCond : CondObject
    {
        public SchoolCond(Hashtable table)
            : base(table) { }
    }

    public class SchoolLevel : LevelObject
    {
        //院系信息
        public string organ;
        public int organ_point;   //提升建设点数
        public float associa_point;   //有协会提升声望/级
        public float associa_popular;  //有协会提升人气/级 
        //学科与课程
        public List<int> practice_count;
        //贷款信息
        public int loan_money;
        public int loan_repute;
        //后勤服务
        public float sfeel_point;
        public float tfeel_point;
        public float sfeel_balance;
        public float tfeel_balance;
        //外来赞助
        public List<int> sponsor_money;  //基础赞助金额
        public int sponsor_weight;
        public int sponsor_relat;
        //体育设施
        public float canteen_add;        //周围100%体验
        public float stadium_add;        //周围每满一级，人气/级
        //商业街
        public int business_find;       //X学期随机提升
        public float business_add;      //提升比例%

        /// <summary>
        /// The LevelObject constructor runs on the same table before these eighteen reads.
        /// practice_count and sponsor_money are List&lt;int&gt;, so the list overload of Parse
        /// fills them. The other fields split between int and float, and string for organ.
        /// </summary>
        public SchoolLevel(Hashtable table)
            : base(table)
        {
            DataParseTool.Parse(table, "organ", out organ);
            DataParseTool.Parse(table, "organ_point", out organ_point);
            DataParseTool.Parse(table, "associa_point", out associa_point);
            DataParseTool.Parse(table, "associa_popular", out associa_popular);
            DataParseTool.Parse(table, "practice_count", out practice_count);
            DataParseTool.Parse(table, "loan_money", out loan_money);
            DataParseTool.Parse(table, "loan_repute", out loan_repute);
            DataParseTool.Parse(table, "sfeel_point", out sfeel_point);
            DataParseTool.Parse(table, "tfeel_point", out tfeel_point);
            DataParseTool.Parse(table, "sfeel_balance", out sfeel_balance);
            DataParseTool.Parse(table, "tfeel_balance", out tfeel_balance);
            DataParseTool.Parse(table, "sponsor_money", out sponsor_money);
            DataParseTool.Parse(table, "sponsor_weight", out sponsor_weight);
            DataParseTool.Parse(table, "sponsor_relat", out sponsor_relat);
            DataParseTool.Parse(table, "canteen_add", out canteen_add);
            DataParseTool.Parse(table, "stadium_add", out stadium_add);
            DataParseTool.Parse(table, "business_find", out business_find);
            DataParseTool.Parse(table, "business_add", out business_add);
        }
    }

    /// <summary>
    /// Reads year as int and rate as float from keys of the same names.
    /// </summary>
    public class SchoolLoan
    {
        public int year;
        public float rate;
        public SchoolLoan(Hashtable table)
        {
            DataParseTool.Parse(table, "year", out year);
            DataParseTool.Parse(table, "rate", out rate);
        }
    }
}
