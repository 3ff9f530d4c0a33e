/*
 * Holds one student group's mood, study, quality, pressure and power values, plus study growth per
 * student level, and persists them as one table through StorageData. The setters and Add save
 * after each change. Pressure and power are held in 0..100 by their setters and by Add, while the
 * other values are unbounded. Add reads the owning StudentData's head count per level to
 * accumulate growth.
 */
using SchoolMaster.Conf;

using System.Collections.Generic;
using System.Collections;

namespace SchoolMaster.Data
{
    public class StudentAttr : StorageData
    {
        private StudentData grade;
        private float feel;
        private float study;
        private float qualt;
        private float press;
        private float power;
        private Dictionary<int, float> grows;

        public float Feel { get { return feel; } set { feel = value; Save(); } }
        public float Study { get { return study; } set { study = value; Save(); } }
        public float Qualt { get { return qualt; } set { qualt = value; Save(); } }
        public float Press
        {
            get { return press; }
            set
            {
                press = value;
                // Clamped after assignment, so Press += 30 from 90 stores 100.
                press = press < 0 ? 0 : press;
                press = press > 100 ? 100 : press;
                Save();
            }
        }
        public float Power
        {
            get { return power; }
            set
            {
                power = value;
                power = power < 0 ? 0 : power;
                power = power > 100 ? 100 : power;
                Save();
            }
        }

        public StudentAttr(SchoolData school, string root, StudentData grade) : base(school, root)
        {
            this.feel = 0;
            this.study = 0;
            this.qualt = 0;
            this.press = 0;
            this.power = 0;
            this.grade = grade;
            this.grows = new Dictionary<int, float>();
        }

        /**
         * 初始化属性
         * 
         * @param press 压力
         * @param power 能力
         * @param study 科研
         * @param qualt 素质
         */
        public void Init(float press, float power, float study, float qualt)
        {
            // Fields are set directly, so the 0..100 clamps of Press and Power do not apply here,
            // and feel keeps its current value.
            this.press = press;
            this.power = power;
            this.study = study;
            this.qualt = qualt;
            Save();
        }
        /**
         * 改变属性值
         *
         * @param feel_grow 心情增长值
         * @param press_grow 压力增长值
         * @param power_grow 能力增长值
         * @param study_grow 科研增长值
         * @param qualt_grow 素质增长值
         */
        public void Add(float feel_grow, float press_grow, float power_grow, float study_grow, float qualt_grow)
        {
            //心情计算
            this.feel += feel_grow;
            //压力计算
            this.press += press_grow;
            this.press = this.press < 0 ? 0 : this.press;
            this.press = this.press > 100 ? 100 : this.press;
            //能力计算
            this.power += power_grow;
            this.power = this.power < 0 ? 0 : this.power;
            this.power = this.power > 100 ? 100 : this.power;
            //科研计算
            this.study += study_grow;
            //素质计算
            this.qualt += qualt_grow;
            //课上时间
            var conf = ConfManager.Instance;
            // On the first call, the growth map is seeded with 0 for every configured level, so
            // GetGrow and ChgGrow later find each level.
            if (grows.Count == 0)
            {
                foreach (var itconf in conf.StudentLevels.Values)
                    grows[itconf.level] = 0;
            }
            foreach (var itconf in conf.StudentLevels.Values)
                grows[itconf.level] += (study_grow * itconf.study_rate - itconf.study_balance) * grade.GetCount(itconf.level);
            Save();
        }
        /**
         * 获取科研增长数(矿学时)
         *
         * @param level 学生等级
         * 
         * @return 矿学时
         */
        public float GetGrow(int level)
        {
            // The level must already be in grows, seeded by Add or loaded; otherwise the indexer
            // throws.
            return grows[level];
        }
        /**
         * 改变科研增长数(矿学时)
         *
         * @param level 学生等级
         * @param value 变化数值(可增可减)
         */
        public void ChgGrow(int level, float value)
        {
            grows[level] += value;
            Save();
        }

        public override void Reset()
        {
            feel = 0;
            study = 0;
            qualt = 0;
            press = 0;
            power = 0;
            // Memory only, with no save; grows stays empty until the next Add reseeds it.
            grows.Clear();
        }

        /// <summary>
        /// Reads back the keys Pack writes, with grows restored into the existing dictionary.
        /// </summary>
        protected override void Init(Hashtable table)
        {
            DataParseTool.Parse(table, "feel", ref feel);
            DataParseTool.Parse(table, "study", ref study);
            DataParseTool.Parse(table, "qualt", ref qualt);
            DataParseTool.Parse(table, "press", ref press);
            DataParseTool.Parse(table, "power", ref power);
            DataParseTool.Parse(table, "grows", grows);
        }
        protected override Hashtable Pack()
        {
            return new Hashtable
            {
                ["feel"] = feel,
                ["study"] = study,
                ["qualt"] = qualt,
                ["press"] = press,
                ["power"] = power,
                ["grows"] = DataCodeTool.Encode(grows)
            };
        }
    }
}
