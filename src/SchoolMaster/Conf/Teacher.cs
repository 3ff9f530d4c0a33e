/*
 * Config rows for teachers: level settings, skills, names, wage ratios and growth ratios, each
 * filled from one Hashtable row by DataParseTool.Parse. TeacherLevel and TeacherSkill hand the row
 * to their base constructors first. Only TeacherLevel adds behaviour: a lookup in its per-kind
 * count table that falls back to 0.
 */
using System.Collections;
using System.Collections.Generic;

namespace SchoolMaster.Conf
{
    /// <summary>
    /// npc 大于0为有名字的教师; count 为学生种类到每名教师可带学生数的表
    /// </summary>
    public class TeacherLevel : LevelObject
    {
        public int score;
        public int npc;
        public int init_count;
        public int wage;
        public int fire_cost;
        public int fire_feel;
        public int up_point;
        public int up_weight;
        public int min_point;
        public int max_point;
        public int amin_point;
        public int amax_point;
        public int min_age;
        public int max_age;
        /// <summary>
        /// Keyed by student kind (the StudentType values 1 to 3). GetCount reads it with a key
        /// check rather than by direct indexing.
        /// </summary>
        public Dictionary<int, int> count;

        public TeacherLevel(Hashtable table)
            : base(table)
        {
            DataParseTool.Parse(table, "score", out score);
            DataParseTool.Parse(table, "npc", out npc);
            DataParseTool.Parse(table, "init_count", out init_count);
            DataParseTool.Parse(table, "wage", out wage);
            DataParseTool.Parse(table, "fire_cost", out fire_cost);
            DataParseTool.Parse(table, "fire_feel", out fire_feel);
            DataParseTool.Parse(table, "up_point", out up_point);
            DataParseTool.Parse(table, "up_weight", out up_weight);
            // The point and age bounds come as min/max pairs, and amin/amax form a second pair of
            // point bounds.
            DataParseTool.Parse(table, "min_point", out min_point);
            DataParseTool.Parse(table, "max_point", out max_point);
            DataParseTool.Parse(table, "amin_point", out amin_point);
            DataParseTool.Parse(table, "amax_point", out amax_point);
            DataParseTool.Parse(table, "min_age", out min_age);
            DataParseTool.Parse(table, "max_age", out max_age);
            // The count column is parsed straight into a dictionary; GetCount relies on count
            // being non-null after this.
            DataParseTool.Parse(table, "count", out count);
        }

        /// <summary>
        /// Returns the per-teacher student limit for a kind, or 0 when the kind has no entry. For
        /// example, with count {1: 5, 2: 3}, GetCount(2) gives 3 and GetCount(3) gives 0.
        /// </summary>
        public int GetCount(int kind)
        {
            if (count.ContainsKey(kind)) return count[kind];
            return 0;
        }
    }

    public class TeacherSkill : ItemObject
    {
        public int college;
        public int weight;
        public int aweight;
        public int project_kind;
        public int project_rate;

        public TeacherSkill(Hashtable table)
            : base(table)
        {
            DataParseTool.Parse(table, "college", out college);
            DataParseTool.Parse(table, "weight", out weight);
            DataParseTool.Parse(table, "aweight", out aweight);
            DataParseTool.Parse(table, "project_kind", out project_kind);
            DataParseTool.Parse(table, "project_rate", out project_rate);
        }
    }

    public class TeacherName
    {
        public string name;

        public TeacherName(Hashtable table)
        {
            DataParseTool.Parse(table, "name", out name);
        }
    }

    /// <summary>
    /// Each row is keyed by a teacher level and a college level together and gives a min and max
    /// ratio for that pair.
    /// </summary>
    public class TeacherWage
    {
        public int tch_lv;
        public int colg_lv;
        public float min_ratio;
        public float max_ratio;

        public TeacherWage(Hashtable table)
        {
            DataParseTool.Parse(table, "tch_lv", out tch_lv);
            DataParseTool.Parse(table, "colg_lv", out colg_lv);
            DataParseTool.Parse(table, "min_ratio", out min_ratio);
            DataParseTool.Parse(table, "max_ratio", out max_ratio);
        }
    }

    /// <summary>
    /// ratio_dw and ratio_up are floats as in StudentGrow, but the third column here is study_point
    /// rather than study_ratio.
    /// </summary>
    public class TeacherGrow
    {
        public float ratio_dw;
        public float ratio_up;
        public float study_point;

        public TeacherGrow(Hashtable table)
        {
            DataParseTool.Parse(table, "ratio_dw", out ratio_dw);
            DataParseTool.Parse(table, "ratio_up", out ratio_up);
            DataParseTool.Parse(table, "study_point", out study_point);
        }
    }
}
