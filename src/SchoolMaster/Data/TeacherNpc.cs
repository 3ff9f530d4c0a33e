/*
 * Holds one named teacher's data: ident, name, level, teaching point, birth year, wage and skill.
 * Init and Pack convert it to and from a Hashtable under matching keys. Age is derived from the
 * school's current year, and Ability scales the teaching point by the skill's bonus when that
 * skill targets the project's kind. The properties only assign their fields.
 */
using System.Collections;

using SchoolMaster.Base;
using SchoolMaster.Conf;
using static ConfigType;

namespace SchoolMaster.Data
{
    public class TeacherNpc : NotifyData
    {
        /// <summary>
        /// Read only to get the current year for Age.
        /// </summary>
        private SchoolData root;

        // 教师id，唯一性
        private int ident;

        // 名字
        private string name;

        // 教师等级
        private int level;

        // 教学点
        private int point;
        
        // 出生年份
        private int birth;

        // 工资
        private int wage;

        // 技能，提升相应类型项目的能力
        private int skill;

        public int Ident
        {
            get { return this.ident; }
            set { this.ident = value; }
        }

        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        public int Level
        {
            get { return this.level; }
            set { this.level = value; }
        }

        public int Point
        {
            get { return this.point; }
            set { this.point = value; }
        }

        public int Birth
        {
            get { return this.birth; }
            set { this.birth = value; }
        }

        public int Wage
        {
            get { return this.wage; }
            set { this.wage = value; }
        }

        public int Skill
        {
            get { return this.skill; }
            set { this.skill = value; }
        }

        public int Age
        {
            // Current year 30 with birth 5 gives 25; a birth of 0 left by the constructor gives
            // the current year itself.
            get { return this.root.TimeMgr.CurrentYear - this.birth; }
        }

        public TeacherNpc(SchoolData root)
        {
            this.root = root;

            this.ident = 0;
            this.birth = 0;
            this.point = 0;
            this.level = 0;
            this.wage = 0;
            this.skill = 0;
            this.name = string.Empty;
        }

        public float Ability(int project_id)
        {
            int add = 0;
            ConfManager conf = ConfManager.Instance;
            // project_id must exist in ProjectItem1s, which is indexed without a check.
            ProjectItem proj = conf.ProjectItem1s[project_id];
            // An unknown skill, or a skill aimed at another project kind, adds no bonus.
            if (conf.TeacherSkill1s.ContainsKey(this.skill))
            {
                TeacherSkill skill = conf.TeacherSkill1s[this.skill];
                if (skill.project_kind == proj.kind)
                {
                    add += skill.project_rate;
                }
            }

            // project_rate is a percentage: point 50 with a rate of 20 gives 50 × 1.2 = 60.
            return this.point * (1 + add/100f);
        }

        public void Init(Hashtable table)
        {
            // These keys mirror Pack exactly, so renaming one means renaming both.
            DataParseTool.Parse(table, "ident", ref this.ident);
            DataParseTool.Parse(table, "name", ref this.name);
            DataParseTool.Parse(table, "point", ref this.point);
            DataParseTool.Parse(table, "level", ref this.level);
            DataParseTool.Parse(table, "birth", ref this.birth);
            DataParseTool.Parse(table, "wage", ref this.wage);
            DataParseTool.Parse(table, "skill", ref this.skill);
        }

        public Hashtable Pack()
        {
            Hashtable table = new Hashtable();
            table["ident"] = this.ident;
            table["name"] = this.name;
            table["point"] = this.point;
            table["level"] = this.level;
            table["birth"] = this.birth;
            table["wage"] = this.wage;
            table["skill"] = this.skill;

            return table;
        }
    }
}
