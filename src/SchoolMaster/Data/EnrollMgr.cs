/*
 * Runs a college's intake for each student kind. A plan count and fee are set and publicity sets a
 * boost. SignWork (or AdmWork for undergraduates) turns the fee into sign-ups through the fee,
 * impact and repute bands. AdmWork then draws admitted students by level from weighted score
 * bands. RegWork in EnrollMgr moves each kind's admitted students into a new grade with the plan
 * fee and clears the intake, leaving the plan for the next round. EnrollMgr keeps one EnrollData
 * for each kind in StudentKinds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SchoolMaster.Base;
using SchoolMaster.Conf;

namespace SchoolMaster.Data
{
    /// <summary>
    /// Enrolment of one student kind in one college: the plan (count and fee), the publicity
    /// effect, then the sign-ups and the admitted students by level, until registration.
    /// </summary>
    public class EnrollData : StorageData
    {
        private CollegeData colg;
        private int kind;
        private int plan_count;
        private int plan_fee;
        private float pub;
        private int sign;
        private int real;
        private int min_score;
        private int max_score;
        /// <summary>
        /// Admitted students per level, packed as an encoded field.
        /// </summary>
        private Dictionary<int, int> students;

        public int Kind { get { return kind; } }
        public int PlanCount { get { return plan_count; } }
        public int PlanFee { get { return plan_fee; } }
        public int Sign { get { return sign; } }
        public int Real { get { return real; } }
        public int MinScore { get { return min_score; } }
        public int MaxScore { get { return max_score; } }

        /// <summary>
        /// 录取的学生: 等级 -> 人数
        /// </summary>
        public Dictionary<int, int> Students { get { return students; } }

        public EnrollData(SchoolData school, string root, CollegeData colg, int kind) : base(school, root)
        {
            this.colg = colg;
            this.kind = kind;
            students = new Dictionary<int, int>();
            // Zeroes every field so a new record starts empty.
            Reset();
        }

        public void SetPlan(int count, int fee)
        {
            plan_count = count;
            plan_fee = fee;
            Save(false);
        }

        /// <summary>
        /// 宣传效果(比例, 0.2 即多 20% 报名)
        /// </summary>
        public void SetPub(int id, float effect)
        {
            // The id is not used; each call replaces the earlier effect rather than adding to it.
            pub = effect;
            Save(false);
        }

        /// <summary>
        /// Expected sign-ups of the plan at a fee.
        /// </summary>
        public int Expect(int fee)
        {
            return Expect(fee, plan_count);
        }

        /// <summary>
        /// Expected sign-ups at a fee for a head-count: the count times the sign_ratio of the fee's share of
        /// the highest fee, raised by publicity and scaled by the impact and repute bands (percent).
        /// </summary>
        public int Expect(int fee, int count)
        {
            ConfManager conf = ConfManager.Instance;
            int max = colg.EnrollMgr.MaxFee(kind);
            // A non-positive maximum fee gives rate 0, which still goes through the band lookup.
            float rate = max > 0 ? (float)fee / max : 0f;
            float ratio = 0f;
            foreach (EnrollSchfee one in conf.EnrollSchfees)
            {
                if (one.ratio_dw <= rate && one.ratio_up >= rate)
                {
                    ratio = one.sign_ratio;
                    break;
                }
            }
            // Example: a fee of 6000 against a maximum of 10000 gives rate 0.6. With a band
            // sign_ratio of 1.5, publicity 0.2, impact 100 and repute 90, the ratio is 1.5 × 1.2 ×
            // 1.0 × 0.9 = 1.62, so a count of 100 expects 162, truncated toward zero. If no band
            // holds the rate, the expectation is 0.
            ratio *= (1 + pub) * root.ImpactCalc().sign_ratio / 100f * root.ReputeCalc().sign_ratio / 100f;
            return (int)(count * ratio);
        }

        /// <summary>
        /// 报名: 按计划的学费算出报名人数, 研究生和博士在入学考试时, 本科在录取时
        /// </summary>
        public void SignWork()
        {
            sign = Expect(plan_fee);
            Save(false);
        }

        /// <summary>
        /// Admits up to the plan count from the sign-ups, each student drawn from the score bands
        /// of the kind weighted by the college level's weight column.
        /// </summary>
        public void AdmWork()
        {
            // Undergraduates have no separate sign-up step, so their sign-ups are worked out here
            // from the plan fee.
            if ((StudentType)kind == StudentType.本科)
                sign = Expect(plan_fee);
            real = 0;
            min_score = 0;
            max_score = 0;
            students.Clear();
            // The weight column follows the college level, held at 5 for higher levels.
            List<int[]> bands = Bands(Math.Min(colg.Attr.Level.Value, 5));
            int total = 0;
            foreach (int[] band in bands)
                total += band[3];
            // At most the plan count is admitted, and no more than signed up; with zero total
            // weight nobody is admitted.
            int count = Math.Min(sign, plan_count);
            for (int i = 0; i < count && total > 0; ++i)
            {
                // Weighted pick: with weights 50, 30 and 20, a draw of 65 passes the first band
                // (65 − 50 = 15) and lands in the second, since 15 < 30.
                int rand = CommonTool.Random(0, total);
                foreach (int[] band in bands)
                {
                    if (rand >= band[3])
                    {
                        rand -= band[3];
                        continue;
                    }
                    int score = CommonTool.Random(band[1], band[2] + 1);
                    // The first admitted student sets both bounds; later students only widen them.
                    if (real == 0 || score < min_score) min_score = score;
                    if (real == 0 || score > max_score) max_score = score;
                    students[band[0]] = students.ContainsKey(band[0]) ? students[band[0]] + 1 : 1;
                    real++;
                    break;
                }
            }
            Save(false);
        }

        /// <summary>
        /// 报到后清空
        /// </summary>
        public void Clear()
        {
            // Keeps plan_count and plan_fee, so the plan stands for the next intake.
            pub = 0;
            sign = 0;
            real = 0;
            min_score = 0;
            max_score = 0;
            students.Clear();
            Save(false);
        }

        // 学生等级, 最低分, 最高分, 权重
        private List<int[]> Bands(int key)
        {
            ConfManager conf = ConfManager.Instance;
            List<int[]> bands = new List<int[]>();
            switch ((StudentType)kind)
            {
                case StudentType.本科:
                    foreach (List<EnrollBdCalc> list in conf.EnrollBdCalcs.Values)
                        foreach (EnrollBdCalc one in list)
                        {
                            one.SetWeight(key);
                            bands.Add(new int[] { one.level, one.min_score, one.max_score, one.weight });
                        }
                    break;
                case StudentType.研究生:
                    foreach (List<EnrollMdCalc> list in conf.EnrollMdCalcs.Values)
                        foreach (EnrollMdCalc one in list)
                        {
                            one.SetWeight(key);
                            bands.Add(new int[] { one.level, one.min_score, one.max_score, one.weight });
                        }
                    break;
                case StudentType.博士:
                    foreach (List<EnrollDdCalc> list in conf.EnrollDdCalcs.Values)
                        foreach (EnrollDdCalc one in list)
                        {
                            one.SetWeight(key);
                            bands.Add(new int[] { one.level, one.min_score, one.max_score, one.weight });
                        }
                    break;
            }
            return bands;
        }

        public override void Reset()
        {
            plan_count = 0;
            plan_fee = 0;
            pub = 0;
            sign = 0;
            real = 0;
            min_score = 0;
            max_score = 0;
            students.Clear();
        }

        protected override void Init(Hashtable table)
        {
            DataParseTool.Parse(table, "plan_count", ref plan_count);
            DataParseTool.Parse(table, "plan_fee", ref plan_fee);
            DataParseTool.Parse(table, "pub", ref pub);
            DataParseTool.Parse(table, "sign", ref sign);
            DataParseTool.Parse(table, "real", ref real);
            DataParseTool.Parse(table, "min_score", ref min_score);
            DataParseTool.Parse(table, "max_score", ref max_score);
            // Students is parsed into the existing dictionary.
            DataParseTool.Parse(table, "students", students);
        }

        protected override Hashtable Pack()
        {
            return new Hashtable()
            {
                {"plan_count", plan_count}, {"plan_fee", plan_fee}, {"pub", pub}, {"sign", sign},
                {"real", real}, {"min_score", min_score}, {"max_score", max_score},
                {"students", DataCodeTool.Encode(students)}
            };
        }
    }

    /// <summary>
    /// Enrolment of one college, one EnrollData per student kind.
    /// </summary>
    public class EnrollMgr : StorageMgrEx<EnrollData>
    {
        private CollegeData colg;

        public EnrollMgr(SchoolData school, string root, CollegeData colg) : base(school, root)
        {
            this.colg = colg;
        }

        /// <summary>
        /// Kinds without a record report 0; GetSign and GetReal do the same.
        /// </summary>
        public int GetPlan(int kind)
        {
            EnrollData data = GetData(kind);
            return data == null ? 0 : data.PlanCount;
        }

        public int GetSign(int kind)
        {
            EnrollData data = GetData(kind);
            return data == null ? 0 : data.Sign;
        }

        public int GetReal(int kind)
        {
            EnrollData data = GetData(kind);
            return data == null ? 0 : data.Real;
        }

        /// <summary>
        /// 最高学费(常量 EnrollMaxFee1..3)
        /// </summary>
        public int MaxFee(int kind)
        {
            // The constant name is built from the kind, so kind 2 reads EnrollMaxFee2.
            return ConfManager.Instance.GetConstInt("EnrollMaxFee" + kind);
        }

        /// <summary>
        /// 报到: 录取的学生成为新的年级
        /// </summary>
        public void RegWork()
        {
            // Only kinds that admitted someone open a grade. The flag makes the student-change
            // notice fire once, and only when a grade was added.
            bool flag = false;
            foreach (EnrollData data in datas.Values)
            {
                if (data.Real <= 0)
                    continue;
                // SetInfos receives the students and plan fee before Clear empties the counts.
                colg.StudentMgr.NewGrade(data.Kind).SetInfos(data.Students, data.PlanFee);
                data.Clear();
                flag = true;
            }
            if (flag)
                root.DoStudentChange();
        }

        protected override void Load()
        {
            // Loading builds the same per-kind records as a fresh start, so the kinds always
            // follow StudentKinds.
            Create();
        }

        protected override void Create()
        {
            EnrollData data;
            foreach (int kind in ConfManager.Instance.StudentKinds.Keys)
            {
                data = new EnrollData(root, key + kind, colg, kind);
                datas[kind] = data;
                data.Init();
            }
        }
    }
}
