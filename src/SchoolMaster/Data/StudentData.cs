/*
 * Models one grade of one student kind in a college: head counts by level, tuition, and, once
 * graduated, how many went on to study or to work and at what wages. SetInfos, Upgrade, Dwgrade
 * and ReduceCount change the counts. Graduate rolls each student's outcome from tables chosen by
 * college level, kind and student level, adjusted by the study and quality bands of the attached
 * StudentAttr. It also marks the group departed, so both GetCount overloads return 0 afterwards.
 * Predict runs the same rolls without storing results, and every change saves the record, with the
 * attributes kept under the key plus "_attr".
 */
using SchoolMaster.Base;
using SchoolMaster.Conf;

using System.Collections.Generic;
using System.Collections;

namespace SchoolMaster.Data
{
    public class StudentData : StorageData
    {
        private CollegeData colg; //所属学院
        private StudentAttr attr; //学生属性
        private int kind; //学生种类标识
        private int grade; //学生年级标识
        private int count; //学生总数量
        /// <summary>
        /// Non-zero once Graduate has run; the GetCount overloads then report 0, and Predict
        /// returns the stored results.
        /// </summary>
        private int depart; //是否已经离校标志
        private int study_fee; //学费
        private int up_count; //升学数量
        private int out_count; //离校数量
        private int work_count; //就业数量
        private int min_wage; //最低工资
        private int max_wage; //最高工资
        private int avg_wage; //平均工资
        private Dictionary<int, int> levels; //等级对应数量字典
        private Dictionary<int, int> up_infos; //学校对应数量字典

        public CollegeData Colg { get { return colg; } }
        public StudentAttr Attr { get { return attr; } }
        public int Kind { get { return kind; } }
        public int Grade { get { return grade; } }
        public int Depart { get { return depart; } }
        public int StudyFee { get { return study_fee; } }
        public int AllCount { get { return count; } }
        public int UpCount { get { return up_count; } }
        public int OutCount { get { return out_count; } }
        public int WorkCount { get { return work_count; } }
        public int MinWage { get { return min_wage; } }
        public int MaxWage { get { return max_wage; } }
        public int AvgWage { get { return avg_wage; } }
        public Dictionary<int, int> Levels { get { return levels; } }
        public Dictionary<int, int> UpInfos { get { return up_infos; } }
        public float NfreeRate
        {
            get
            {
                var nums = work_count + up_count + out_count;
                // Share of the group with any outcome, in percent. For example, 30 working, 10
                // studying and 5 left out of 50 gives 90; an empty group gives 0.
                return count == 0 ? 0.0f : nums * 100.0f / count;//已就业率
            }
        }
        /// <summary>
        /// The count is multiplied by 100 as an int before the float division, so 7 of 20 gives
        /// 35.0.
        /// </summary>
        public float WorkRate { get { return count == 0 ? 0.0f : work_count * 100 / (float)count; } }//就业率
        public float UpRate { get { return count == 0 ? 0.0f : up_count * 100 / (float)count; } }//升学率

        public StudentData(SchoolData school, string root, CollegeData colg, int kind, int grade)
            : base(school, root)
        {
            this.kind = kind;
            this.colg = colg;
            this.grade = grade;
            this.count = 0;
            this.depart = 0;
            this.study_fee = 0;
            this.up_count = 0;
            this.out_count = 0;
            this.work_count = 0;
            this.min_wage = 0;
            this.max_wage = 0;
            this.avg_wage = 0;
            this.levels = new Dictionary<int, int>();
            this.up_infos = new Dictionary<int, int>();
            this.attr = new StudentAttr(school, key + "_attr", this);
        }

        /**
         * 改变属性
         * 
         * @param type 属性类型
         * @param value 属性值
         */
        public void AddValue(int type, float value)
        {
            // Type values other than the five student effects are ignored. Each property setter
            // saves, and Press and Power clamp to 0..100.
            switch ((EffectType)type)
            {
                case EffectType.StudentFeel:
                    attr.Feel += value;
                    break;
                case EffectType.StudentStudy:
                    attr.Study += value;
                    break;
                case EffectType.StudentQualt:
                    attr.Qualt += value;
                    break;
                case EffectType.StudentPress:
                    attr.Press += value;
                    break;
                case EffectType.StudentPower:
                    attr.Power += value;
                    break;
            }
        }
        /**
         * 是否存在该年级的学生
         *
         * @return true存在
         */
        public bool ExistStu()
        {
            // Tests entries, not head count: a level reduced to zero by Upgrade, Dwgrade or
            // ReduceCount stays in the dictionary and still counts.
            return levels.Count > 0;
        }
        /**
         * 添加一些学生
         *
         * @param levels 等级和数量的字典
         * @param fee 学费
         */
        public void SetInfos(Dictionary<int, int> levels, int fee)
        {
            // Merges into the existing levels, overwriting a level present in both and skipping
            // zero or negative counts. The total is then recomputed from all levels.
            foreach (var itinfo in levels)
            {
                if (itinfo.Value > 0)
                    this.levels[itinfo.Key] = itinfo.Value;
            }
            study_fee = fee;
            CalcCount();
            Save();
        }
        /**
         * 一些学生等级升级
         *
         * @param levels 等级和值的字典
         */
        public void Upgrade(Dictionary<int, int> levels)
        {
            var level = 0;
            // Each listed level must already exist here, since its count is decremented through
            // the indexer. The moved students land on the next level up, which is created if
            // absent. The total is unchanged, so CalcCount is not called.
            foreach (var itinfo in levels)
            {
                level = itinfo.Key + 1;//升级则等级+1
                //等级转换
                this.levels[itinfo.Key] -= itinfo.Value;
                if (this.levels.ContainsKey(level))
                    this.levels[level] += itinfo.Value;
                else
                    this.levels[level] = itinfo.Value;
            }
            Save();
        }
        /**
         * 一些学生等级降级
         *
         * @param levels 等级和值的字典
         */
        public void Dwgrade(Dictionary<int, int> levels)
        {
            var level = 0;
            // Mirrors Upgrade but moves students down one level, and likewise needs each listed
            // level to exist.
            foreach (var itinfo in levels)
            {
                level = itinfo.Key - 1;//降级则等级-1
                //等级转换
                this.levels[itinfo.Key] -= itinfo.Value;
                if (this.levels.ContainsKey(level))
                    this.levels[level] += itinfo.Value;
                else
                    this.levels[level] = itinfo.Value;
            }
            Save();
        }
        /**
         * 获取学生数
         * 
         * @return 学生数量
         */
        public int GetCount()
        {
            if (depart != 0)
                return 0;
            return count;
        }
        /**
         * 获取该等级学生数
         *
         * @param level 学生等级
         *
         * @return 该等级学生数量
         */
        public int GetCount(int level)
        {
            if (depart != 0)
                return 0;
            if (!levels.ContainsKey(level))
                return 0;
            return levels[level];
        }
        /**
         * 毕业
         * 
         */
        public void Graduate()
        {
            // Set first, so from here on GetCount(level) returns 0 for this group, which also
            // stops StudentAttr.Add from accumulating growth for it.
            depart = 1;

            DepartCalc1 itdept;
            DepartCalc2 itstudy;//科研率加成
            // Sum of the wages drawn in this call, separate from the count field that holds the
            // head count.
            long count = 0;

            var conf = ConfManager.Instance;
            var col = colg.Attr.Level.Value;
            int level, random, up_range, wage;
            var qualt = QualtConf();//素质加成
            // Outcome weights are looked up by college level, then student kind, then student
            // level, so the tables must hold an entry for each.
            var depts = conf.DepartCalc1s[col][kind];
            foreach (var itinfo in levels)
            {
                level = itinfo.Key;
                itdept = depts[level];
                itstudy = StudyConf(level);//科研率
                for (var i = 0; i < itinfo.Value; i++)
                {
                    // The study band's width is the base up weight, plus the study bonus only when
                    // a study band matched and the base weight is positive. A zero base weight
                    // therefore keeps further study impossible.
                    up_range = itstudy != null && itdept.up_weight > 0 ? itdept.up_weight + itstudy.up_weight : itdept.up_weight;
                    // One roll in 0..9999 against basis-point weights: a student continues study
                    // if roll < up + study bonus; if not, the roll is reduced by that study band and
                    // tested against the work band.
                    random = CommonTool.Random(0, 10000);
                    if (itstudy != null && itdept.up_weight > 0 && random < itdept.up_weight + itstudy.up_weight)
                    {
                        up_range = itdept.up_weight + itstudy.up_weight;
                        // A second roll in 0..99 walks the school percentages cumulatively: with
                        // 60 and 40, a roll of 75 passes the first (75-60=15) and picks the
                        // second. If the percentages sum below 100, some rolls pick no school, yet
                        // up_count still rises.
                        random = CommonTool.Random(0, 100);
                        foreach (var itups in itstudy.up_school)
                        {
                            if (random < itups.Value)
                            {
                                if (up_infos.ContainsKey(itups.Key))
                                    up_infos[itups.Key] += 1;
                                else
                                    up_infos[itups.Key] = 1;
                                break;
                            }
                            random -= itups.Value;
                        }
                        up_count++;
                    }
                    else
                    {
                        // up_range is the whole study band, the study bonus included; e.g. up
                        // 3000 and bonus 50, roll 5000 leaves 1950 to compare with work + quality bonus.
                        random -= up_range;
                        // Rolls past the work band, or any roll when work_weight is 0, give
                        // neither outcome, and out_count is not changed here.
                        if (itdept.work_weight > 0 && random < itdept.work_weight + qualt.work_weight)
                        {
                            wage = CommonTool.Random(itdept.wage_dw, itdept.wage_up + 1);
                            // min_wage starts at 0, so the first wage drawn always sets it.
                            if (wage < min_wage || min_wage <= 0)
                                min_wage = wage;
                            if (wage > max_wage)
                                max_wage = wage;
                            count += wage;
                            work_count++;
                        }
                    }
                }
            }
            if (work_count > 0)
            {
                // wage_ratio is in basis points, so 500 gives 0.05 and turns an average of 4000
                // into 4200. Min and max get the same bonus, truncated to int.
                var ratio = qualt.wage_ratio / 10000.0f;//工资加成率
                var avg = (float)count / work_count;
                avg_wage = (int)(avg + avg * ratio);//平均工资
                max_wage += (int)(max_wage * ratio);//最高工资
                min_wage += (int)(min_wage * ratio);//最低工资
            }
            Save();
        }
        /**
         * 毕业预测
         *
         * @param work_count 就业数量
         * @param up_count 深造数量
         * @param avg_wage 平均工资
         * @param nfree_rate 已就业率
         * @param work_rate 就业率
         * @param up_rate 升学率
         */
        public void Predict(out int work_count, out int up_count, out int avg_wage, out float nfree_rate, out float work_rate, out float up_rate)
        {
            // Each call makes fresh random rolls, so two predictions can differ; nothing is stored
            // or saved.
            work_count = up_count = avg_wage = 0;
            nfree_rate = work_rate = up_rate = 0.0f;

            // After Graduate, the stored outcome is returned instead of rolling again.
            if (depart > 0)//已经毕业
            {
                work_count = this.work_count;
                up_count = this.up_count;
                avg_wage = this.avg_wage;
                nfree_rate = NfreeRate;
                work_rate = WorkRate;
                up_rate = UpRate;
                return;
            }

            DepartCalc1 itdept;
            DepartCalc2 itstudy;//科研率加成
            long count = 0;

            var conf = ConfManager.Instance;
            var col = colg.Attr.Level.Value;
            int level, random, up_range, wage;
            var qualt = QualtConf();//素质加成
            var depts = conf.DepartCalc1s[col][kind];
            foreach (var itinfo in levels)
            {
                level = itinfo.Key;
                itdept = depts[level];
                itstudy = StudyConf(level);//科研
                for (var i = 0; i < itinfo.Value; i++)
                {
                    up_range = itstudy != null && itdept.up_weight > 0 ? itdept.up_weight + itstudy.up_weight : itdept.up_weight;
                    random = CommonTool.Random(0, 10000);
                    // Uses the same weights and rolls as Graduate, but chooses no school and
                    // tracks no min or max wage.
                    if (itstudy != null && itdept.up_weight > 0 && random < itdept.up_weight + itstudy.up_weight)
                    {
                        up_range = itdept.up_weight + itstudy.up_weight;
                        up_count++;
                    }
                    else
                    {
                        random -= up_range;
                        if (itdept.work_weight > 0 && random < itdept.work_weight + qualt.work_weight)
                        {
                            wage = CommonTool.Random(itdept.wage_dw, itdept.wage_up + 1);
                            count += wage;
                            work_count++;
                        }
                    }
                }
            }
            if (work_count > 0)
            {
                var ratio = qualt.wage_ratio / 10000.0f;//工资加成率
                var avg = (float)count / work_count;
                avg_wage = (int)(avg + avg * ratio);//平均工资
            }
            if (this.count != 0)
            {
                // nfree_rate here is only the work rate plus the study rate, since the prediction
                // has no left-school count.
                work_rate = work_count * 100 / (float)this.count;
                up_rate = up_count * 100 / (float)this.count;
                nfree_rate = work_rate + up_rate;
            }
        }
        /**
         * 获取学习状态
         *
         * @param teach_count 学校老师数目
         *
         * @return 状态系数
         */
        public float GetStudyR(float teach_count)
        {
            // Sums three band bonuses: the teacher-to-student ratio band from StudentGrows, then
            // the pressure band, then the power band. In each list, only the first band whose
            // inclusive range holds the value adds; no match adds 0. For example, 20 teachers for
            // 400 students gives a ratio of 0.05.
            var result = 0.0f;

            var students = count * 1.0f;
            // An empty group returns 0 before the division.
            if (students == 0)
                return result;
            var conf = ConfManager.Instance;
            var ratio = teach_count / students;//老师生师比
            foreach (var itgrow in conf.StudentGrows)
            {
                if (ratio <= itgrow.ratio_up && ratio >= itgrow.ratio_dw)
                {
                    result += itgrow.study_ratio;
                    break;
                }
            }
            // Pressure and power are truncated to int before the range test, so 49.9 is tested as
            // 49.
            var value = (int)attr.Press;
            foreach (var itpress in conf.StudentCalc1s)
            {
                if (value <= itpress.point_up && value >= itpress.point_dw)
                {
                    result += itpress.study_ratio;
                    break;
                }
            }
            value = (int)attr.Power;
            foreach (var itpower in conf.StudentCalc2s)
            {
                if (value <= itpower.point_up && value >= itpower.point_dw)
                {
                    result += itpower.study_ratio;
                    break;
                }
            }
            return result;
        }
        /**
         * 获取素质状态
         *
         * @return 素质状态系数
         */
        public float GetQualtR()
        {
            var result = 0.0f;
            var conf = ConfManager.Instance;
            // Uses the same pressure and power bands as GetStudyR but adds their quality ratios;
            // the teacher ratio plays no part.
            var value = (int)attr.Press;
            foreach (var itpress in conf.StudentCalc1s)
            {
                if (value <= itpress.point_up && value >= itpress.point_dw)
                {
                    result += itpress.qualt_ratio;
                    break;
                }
            }
            value = (int)attr.Power;
            foreach (var itpower in conf.StudentCalc2s)
            {
                if (value <= itpower.point_up && value >= itpower.point_dw)
                {
                    result += itpower.qualt_ratio;
                    break;
                }
            }
            return result;
        }
        /**
         * 获取学生压力配置
         * 
         * @return 压力配置
         */
        public StudentCalc1 PressConf()
        {
            StudentCalc1 result = null;
            var press = (int)attr.Press;
            foreach (var itconf in ConfManager.Instance.StudentCalc1s)
            {
                // Returns the first band that contains the pressure. If none does, the first entry
                // of the list is returned as a fallback, and null only when the list is empty.
                if (press <= itconf.point_up && press >= itconf.point_dw)
                    return itconf;
                if (result == null)
                    result = itconf;
            }
            return result;
        }
        /**
         * 获取学生能力配置
         * 
         * @return 能力配置
         */
        public StudentCalc2 PowerConf()
        {
            StudentCalc2 result = null;
            var power = (int)attr.Power;
            foreach (var itpower in ConfManager.Instance.StudentCalc2s)
            {
                if (power <= itpower.point_up && power >= itpower.point_dw)
                    return itpower;
                // Same fallback as PressConf, applied to the power bands.
                if (result == null)
                    result = itpower;
            }
            return result;
        }
        /**
         * 毕业所属的配置
         * 
         * @return 就业配置
         */
        public DepartCalc3 QualtConf()
        {
            DepartCalc3 result = null;
            var qualt = (int)attr.Qualt;
            foreach (var itconf in ConfManager.Instance.DepartCalc3s)
            {
                // Same fallback: a quality outside every band uses the first configured band,
                // which Graduate and Predict then read for the work and wage bonuses.
                if (qualt <= itconf.qualt_up && qualt >= itconf.qualt_dw)
                    return itconf;
                if (result == null)
                    result = itconf;
            }
            return result;
        }
        /**
         * 科研配置
         *
         * @param level 等级
         * 
         * @return 科研配置
         */
        public DepartCalc2 StudyConf(int level)
        {
            DepartCalc2 result = null;
            int study = (int)attr.Study;
            var conf = ConfManager.Instance;

            // Null when the level has no study table or the study value fits no band; Graduate and
            // Predict then use the base weights alone.
            if (conf.DepartCalc2s.ContainsKey(level))
            {
                foreach (var itdepart in conf.DepartCalc2s[level])
                {
                    if (study >= itdepart.study_dw && study <= itdepart.study_up)
                    {
                        result = itdepart;
                        break;
                    }
                }
            }
            return result;
        }
        /**
         * 减少学生人数
         * 
         * @param count 学生数
         *
         * @return true 成功 false 失败
         */
        public bool ReduceCount(int count)
        {
            var key = -1;
            // Picks the last level the enumeration visits that holds at least count students, and
            // takes all of them from that one level. If no single level has enough, nothing
            // changes and false is returned, even when the levels together would suffice.
            foreach (var itlevel in levels)
            {
                if (itlevel.Value >= count)
                    key = itlevel.Key;
            }
            if (key < 0)
                return false;
            levels[key] -= count;
            CalcCount();
            Save();
            return true;
        }

        protected override void Load()
        {
            // The attributes are kept under their own key and are loaded or created alongside this
            // record.
            base.Load();
            //属性
            attr.Init();
        }
        protected override void Create()
        {
            base.Create();
            //属性
            attr.Init();
        }
        /**
         * 从levels计算数量
         */
        private void CalcCount()
        {
            // The total is derived, never stored: Init(Hashtable) and the methods that change
            // counts recompute it from levels.
            this.count = 0;
            foreach (var itinfo in levels.Values)
                this.count += itinfo;
        }

        /// <summary>
        /// Clears memory only and does not touch attr.
        /// </summary>
        public override void Reset()
        {
            count = 0;
            depart = 0;
            study_fee = 0;
            up_count = 0;
            out_count = 0;
            work_count = 0;
            min_wage = 0;
            max_wage = 0;
            avg_wage = 0;
            levels.Clear();
            up_infos.Clear();
        }

        protected override void Init(Hashtable table)
        {
            // kind, grade and the college come from the constructor and are not in the table; Pack
            // writes the same keys that are read here.
            DataParseTool.Parse(table, "depart", ref depart);
            DataParseTool.Parse(table, "study_fee", ref study_fee);
            DataParseTool.Parse(table, "up_count", ref up_count);
            DataParseTool.Parse(table, "out_count", ref out_count);
            DataParseTool.Parse(table, "work_count", ref work_count);
            DataParseTool.Parse(table, "min_wage", ref min_wage);
            DataParseTool.Parse(table, "max_wage", ref max_wage);
            DataParseTool.Parse(table, "avg_wage", ref avg_wage);
            DataParseTool.Parse(table, "levels", levels);
            DataParseTool.Parse(table, "up_infos", up_infos);

            CalcCount();
        }
        protected override Hashtable Pack()
        {
            return new Hashtable
            {
                ["depart"] = depart,
                ["study_fee"] = study_fee,
                ["up_count"] = up_count,
                ["out_count"] = out_count,
                ["work_count"] = work_count,
                ["min_wage"] = min_wage,
                ["max_wage"] = max_wage,
                ["avg_wage"] = avg_wage,
                ["levels"] = DataCodeTool.Encode(levels),
                ["up_infos"] = DataCodeTool.Encode(up_infos)
            };
        }
    }
}
