/*
 * Keeps one college's student cohorts, indexed by student kind and then by intake year, and drives
 * their daily change. Lookups by grade add a configured grade offset to root.Syear, so the same
 * cohort moves through the grades as the school year advances. Load rebuilds cohorts by probing
 * storage for the key pattern NewGrade writes; each cohort saves itself, and this manager packs
 * nothing of its own. DayHandle folds school and college effects into per-cohort attribute gains,
 * while CalcGrow and CalcDown spend grow points to move students between levels. The total in
 * count is a cache that only CalcCount rebuilds.
 */
using System.Collections;
using System.Collections.Generic;
using static ConfigType;
using SchoolMaster.Conf;

namespace SchoolMaster.Data
{
    public class StudentMgr : StorageData
    {
        /// <summary>
        /// Cached total across all kinds, set by CalcCount and zeroed by Reset; NewGrade, Graduate
        /// and the grow and down passes do not update it.
        /// </summary>
        private int count;
        private CollegeData colg;
        /// <summary>
        /// Kind, then intake year, then cohort; Load fills years from 1 up to the current Syear.
        /// </summary>
        private Dictionary<int, Dictionary<int, StudentData>> datas;

        public CollegeData Colg
        {
            get { return this.colg; }
        }

        public Dictionary<int, Dictionary<int, StudentData>> Datas
        {
            get { return this.datas; }
        }

        public StudentMgr(SchoolData school, string root, CollegeData colg)
            : base(school, root)
        {
            this.count = 0;
            this.colg = colg;
            this.datas = new Dictionary<int, Dictionary<int, StudentData>>();
        }

        /// <summary>
        /// Looks up by intake year; returns null when either the kind
        /// or the year has no cohort.
        /// </summary>
        public StudentData GetData(int kind, int year)
        {
            if (!this.datas.ContainsKey(kind))

                return null;

            if (!this.datas[kind].ContainsKey(year))

                return null;

            return this.datas[kind][year];
        }

        public StudentData GetDataEx(int kind, int grade)
        {
            // The grade config is indexed with no existence check, so kind and grade must both be
            // configured. The grade's year is an offset added to the current school year: with
            // Syear 5 and an offset of -2, the cohort that entered in year 3 is returned.
            StudentGrade item = ConfManager.Instance.StudentGrades[kind][grade];

            return GetData(kind, this.root.Syear + item.year);
        }

        public long GetFee()
        {
            long fee = 0;
            StudentData data;

            int syear = this.root.Syear;
            ConfManager conf = ConfManager.Instance;
            // Only cohorts sitting at a configured grade this year are charged; older stored
            // cohorts outside the grade table add nothing.
            foreach (KeyValuePair<int, StudentKind> item1 in conf.StudentKinds)
            {
                foreach (KeyValuePair<int, StudentGrade> item2 in conf.StudentGrades[item1.Value.kind])
                {
                    data = GetData(item1.Value.kind, syear + item2.Value.year);
                    // The head count is widened to long before multiplying, so a large count times
                    // the fee cannot overflow int.
                    if (data != null)

                        fee += (long)data.GetCount() * data.StudyFee;
                }
            }

            return fee;
        }

        public void CalcCount()
        {
            // Sums GetCount(kind) over every configured kind, so only cohorts inside the current
            // grade window are counted.
            this.count = 0;
            foreach (KeyValuePair<int, StudentKind> item in ConfManager.Instance.StudentKinds)
            {
                this.count += GetCount(item.Value.kind);
            }
        }

        public int GetCount()
        {
            // Returns the cached value, so call CalcCount first if cohorts have changed.
            return this.count;
        }

        public int GetCount(int kind)
        {
            int count = 0;
            StudentData data;

            int syear = this.root.Syear;
            // StudentGrades is indexed by kind directly, so the kind must be configured; a grade
            // with no matching cohort adds nothing.
            foreach (KeyValuePair<int, StudentGrade> item in ConfManager.Instance.StudentGrades[kind])
            {
                data = GetData(kind, syear + item.Value.year);
                if (data != null)

                    count += data.GetCount();
            }

            return count;
        }

        public int GetCount(int kind, int grade)
        {
            // Returns 0 when no cohort sits at that grade this year.
            StudentData data = GetDataEx(kind, grade);
            if (data != null)

                return data.GetCount();

            return 0;
        }

        public int GetCount(int kind, int grade, int level)
        {
            // Same lookup as the two-argument overload, narrowed to students of one level through
            // StudentData.GetCount(level).
            StudentData data = GetDataEx(kind, grade);
            if (data != null)

                return data.GetCount(level);

            return 0;
        }

        public int GetDcount()
        {
            int total = 0;
            // Per-kind totals are summed; kinds absent from datas give 0.
            foreach (KeyValuePair<int, StudentKind> item in ConfManager.Instance.StudentKinds)
            {
                total += GetDcount(item.Value.kind);
            }

            return total;
        }

        public int GetDcount(int kind)
        {
            int count = 0;
            // Unlike GetCount, this walks every stored cohort of the kind rather than only those
            // in the grade window, and adds AllCount only where Depart is positive. An unknown
            // kind gives 0.
            if (!this.datas.ContainsKey(kind))

                return count;

            foreach (KeyValuePair<int, StudentData> item in this.datas[kind])
            {
                if (item.Value.Depart > 0)

                    count += item.Value.AllCount;
            }

            return count;
        }

        public StudentData GetDepart(int kind)
        {
            // The kind's configured grade picks the cohort; the result is null if nobody entered
            // in the matching year.
            return GetDataEx(kind, ConfManager.Instance.StudentKinds[kind].grade);
        }

        public void Graduate(int kind)
        {
            // Targets the same cohort GetDepart returns, and does nothing when that cohort does
            // not exist.
            StudentData depart = GetDataEx(kind, ConfManager.Instance.StudentKinds[kind].grade);
            if (depart != null)

                depart.Graduate();
        }

        public StudentData NewGrade(int kind)
        {
            int syear = this.root.Syear;
            // The key is this.key, the kind, an underscore and the year, which is the exact
            // pattern Load probes for; changing one side without the other loses saved cohorts.
            StudentData data = new StudentData(this.root, this.key + kind.ToString() + "_" + syear.ToString(), this.colg, kind, syear);
            if (!this.datas.ContainsKey(kind))

                this.datas[kind] = new Dictionary<int, StudentData>();

            // Overwrites any cohort already stored for this kind and year.
            this.datas[kind][syear] = data;
            data.Init();

            // Init runs before SaveKeys, and the cached count is not refreshed here.
            this.root.StorageMgr.SaveKeys();
            return data;
        }

        public Dictionary<int, int> CalcGrow()
        {
            StudentData data;

            int total;
            int syear = this.root.Syear;

            ConfManager conf = ConfManager.Instance;
            Dictionary<int, int> ret = new Dictionary<int, int>();

            // The result maps a kind to the students moved up in this call. Kinds with no movement
            // are left out, so an empty map means nothing changed.
            foreach (KeyValuePair<int, StudentKind> item1 in conf.StudentKinds)
            {
                total = 0;
                foreach (KeyValuePair<int, StudentGrade> item2 in conf.StudentGrades[item1.Value.kind])
                {
                    data = GetData(item1.Value.kind, syear + item2.Value.year);
                    // Skips missing cohorts, cohorts with a positive Depart and cohorts with no
                    // students.
                    if (data == null || data.Depart > 0 || !data.ExistStu())

                        continue;

                    total += CalcGrow(data);
                }

                if (total > 0)

                    ret[item1.Value.kind] = total;
            }

            return ret;
        }

        public Dictionary<int, int> CalcDown()
        {
            StudentData data;

            int total;
            int syear = this.root.Syear;

            ConfManager conf = ConfManager.Instance;
            Dictionary<int, int> ret = new Dictionary<int, int>();

            // Same walk and filters as CalcGrow, with each cohort's result taken from the private
            // CalcDown.
            foreach (KeyValuePair<int, StudentKind> item1 in conf.StudentKinds)
            {
                total = 0;
                foreach (KeyValuePair<int, StudentGrade> item2 in conf.StudentGrades[item1.Value.kind])
                {
                    data = GetData(item1.Value.kind, syear + item2.Value.year);
                    if (data == null || data.Depart > 0 || !data.ExistStu())

                        continue;

                    total += CalcDown(data);
                }

                if (total > 0)

                    ret[item1.Value.kind] = total;
            }

            return ret;
        }

        private int CalcGrow(StudentData data)
        {
            float cur;
            int total = 0;
            int count;
            StudentLevel item;

            ConfManager conf = ConfManager.Instance;
            // ups collects the per-level counts so that Upgrade is called once per cohort, after
            // the loop.
            Dictionary<int, int> ups = new Dictionary<int, int>();

            foreach (KeyValuePair<int, int> item2 in data.Levels)
            {
                if (item2.Value <= 0)

                    continue;

                item = conf.StudentLevels[item2.Key];
                cur = data.Attr.GetGrow(item.level);
                // A level with up_next not positive never advances; any other level needs at least
                // up_limit grow points.
                if (item.up_next <= 0 || cur < item.up_limit)

                    continue;

                // Takes whole multiples of up_limit, capped at the students held at that level,
                // and spends exactly that many limits. With 250 points, up_limit 100 and 3
                // students, 2 move up and 50 points remain; with 1 student, 1 moves up and 150
                // remain.
                count = (int)(cur / item.up_limit);
                if (count > item2.Value)

                    count = item2.Value;

                total += count;
                ups[item.level] = count;
                data.Attr.ChgGrow(item.level, -count * item.up_limit);
            }

            if (total > 0)

                data.Upgrade(ups);

            return total;
        }

        private int CalcDown(StudentData data)
        {
            float cur;
            int total = 0;
            int count;
            StudentLevel item;

            ConfManager conf = ConfManager.Instance;
            Dictionary<int, int> downs = new Dictionary<int, int>();

            foreach (KeyValuePair<int, int> item2 in data.Levels)
            {
                if (item2.Value <= 0)

                    continue;

                item = conf.StudentLevels[item2.Key];
                cur = data.Attr.GetGrow(item.level);
                // Mirror of the upward check: skip when dw_next is not positive or when grow is
                // above dw_limit.
                if (item.dw_next <= 0 || cur > item.dw_limit)

                    continue;

                // count × dw_limit is subtracted. With dw_limit -100 and grow -250, count is 2 and
                // grow rises by 200 to -50; the cap at the students held at the level applies as
                // in CalcGrow.
                count = (int)(cur / item.dw_limit);
                if (count > item2.Value)

                    count = item2.Value;

                total += count;
                downs[item.level] = count;
                data.Attr.ChgGrow(item.level, - count * item.dw_limit);
            }

            if (total > 0)

                data.Dwgrade(downs);

            return total;
        }

        protected override void Load()
        {
            string key;
            StudentData data;

            int syear = this.root.Syear;
            foreach (KeyValuePair<int, StudentKind> item1 in ConfManager.Instance.StudentKinds)
            {
                int kind = item1.Value.kind;
                // Replaces the kind's map, so any cohorts of that kind already in memory are
                // dropped before reloading.
                this.datas[kind] = new Dictionary<int, StudentData>();

                // 历年所有入学学生数据
                for (int i = 1; i <= syear; i++)
                {
                    key = this.key + kind.ToString() + "_" + i.ToString();
                    // Years with no stored key are skipped, so gaps between intake years are
                    // allowed.
                    if (!this.root.StorageMgr.Contain(key))

                        continue;

                    data = new StudentData(this.root, key, this.colg, kind, i);
                    this.datas[kind][i] = data;
                    data.Init();
                }
            }

            // Rebuilds the cached total once every cohort is loaded.
            CalcCount();
        }

        /// <summary>
        /// A new college starts with no cohorts; they are added through NewGrade.
        /// </summary>
        protected override void Create()
        {
        }

        protected override void DayHandle()
        {
            if (this.root.Attr.Teach == ProSpecial.荒废)

                return;

            StudentData data;

            int syear = this.root.Syear;
            // Feel, press, power and the study and quality bases are computed once per day and
            // shared by every cohort; only the study and quality ratios vary per cohort.
            float feel = CalcFeel();
            float press = CalcPress();
            float power = CalcPower();

            ConfManager conf = ConfManager.Instance;

            float balance;
            float study, svalue, sratio;
            CalcStudy(out svalue, out sratio);

            float qualt, qvalue, qratio;
            CalcQualt(out qvalue, out qratio);

            foreach (KeyValuePair<int, StudentKind> item1 in conf.StudentKinds)
            {
                // Teaching capacity for this kind, passed to GetStudyR so that a cohort's study
                // ratio can depend on it.
                balance = this.colg.TeacherMgr.MaxTeach(item1.Value.kind);

                foreach (KeyValuePair<int, StudentGrade> item2 in conf.StudentGrades[item1.Value.kind])
                {
                    data = GetData(item1.Value.kind, syear + item2.Value.year);
                    if (data == null || data.Depart > 0 || !data.ExistStu())

                        continue;

                    // Ratios are in units of 1/10000. With svalue 20, sratio 3000 and a cohort
                    // ratio of 2000, study is 20 + 20 × 0.5 = 30.
                    study = svalue + svalue / 10000f * (sratio + data.GetStudyR(balance));
                    qualt = qvalue + qvalue / 10000f * (qratio + data.GetQualtR());
                    data.Attr.Add(feel, press, power, study, qualt);
                }
            }
        }

        // 计算学生满意度
        private float CalcFeel()
        {
            // The flat value combines school effects for this college with the college's own; the
            // ratio below is gathered the same way.
            float v1 = this.root.GetEffect(this.colg.Attr.Ident, EffectType.StudentFeel) + this.colg.GetEffect(EffectType.StudentFeel);
            float r1 = this.root.GetEffect(this.colg.Attr.Ident, EffectType.StudentFeelR);
            r1 += this.colg.GetEffect(EffectType.StudentFeelR);

            // The ratio scales v1 in 1/10000 steps, then the school level's sfeel_balance is
            // subtracted, so the result is negative whenever effects fall short of it.
            return v1 + v1 / 10000f * r1 - ConfManager.Instance.SchoolLevels[root.Attr.Level.Value].sfeel_balance;
        }

        // 计算学生压力
        private float CalcPress()
        {
            float v1 = this.root.GetEffect(this.colg.Attr.Ident, EffectType.StudentPress) + this.colg.GetEffect(EffectType.StudentPress);
            float r1 = this.root.GetEffect(this.colg.Attr.Ident, EffectType.StudentPressR);
            r1 += this.colg.GetEffect(EffectType.StudentPressR);

            // Same formula, with the StuPressBalance constant subtracted instead.
            return v1 + v1 / 10000f * r1 - ConfManager.Instance.GetConstInt("StuPressBalance");
        }

        // 计算学生活力
        private float CalcPower()
        {
            float v1 = this.root.GetEffect(this.colg.Attr.Ident, EffectType.StudentPower) + this.colg.GetEffect(EffectType.StudentPower);
            float r1 = this.root.GetEffect(this.colg.Attr.Ident, EffectType.StudentPowerR);
            r1 += this.colg.GetEffect(EffectType.StudentPowerR);

            // There is no balance term, so power is zero when there are no effects.
            return v1 + v1 / 10000f * r1;
        }


        // 计算学生学习
        private void CalcStudy(out float value, out float ratio)
        {
            // Base and ratio are returned separately because DayHandle adds each cohort's own
            // ratio before applying it.
            value = this.root.GetEffect(this.colg.Attr.Ident, EffectType.StudentStudy);
            value += this.colg.GetEffect(EffectType.StudentStudy);
            ratio = this.root.GetEffect(this.colg.Attr.Ident, EffectType.StudentStudyR);
            ratio += this.colg.GetEffect(EffectType.StudentStudyR);
        }

        // 计算学生素质
        private void CalcQualt(out float value, out float ratio)
        {
            // Same split as CalcStudy, for quality.
            value = this.root.GetEffect(this.colg.Attr.Ident, EffectType.StudentQualt);
            value += this.colg.GetEffect(EffectType.StudentQualt);
            ratio = this.root.GetEffect(this.colg.Attr.Ident, EffectType.StudentQualtR);
            ratio += this.colg.GetEffect(EffectType.StudentQualtR);
        }

        public override void Reset()
        {
            // Only the in-memory cohorts are dropped; nothing here touches their stored data.
            this.count = 0;
            this.datas.Clear();
        }

        protected override void Init(Hashtable table)
        {
        }

        /// <summary>
        /// Cohorts save under their own keys, so this manager has nothing to pack.
        /// </summary>
        protected override Hashtable Pack()
        {
            return null;
        }
    }
}
