/*
 * Keeps every built college of one school, keyed by its configured id, and answers school-wide
 * questions by walking all of them. Most methods either sum or average a per-college value, pass a
 * yearly step such as admission or graduation to each college, or gather per-college results into
 * dictionaries keyed by the college's Ident. Colleges enter the collection in two ways: Load
 * rebuilds those whose storage key already exists, and DoBuild creates a new one after CanBuild
 * approves it and records its slot in the map dictionary. Effects from outside are either spread
 * unit by unit over random colleges or applied in full to each college.
 */
using System;
using System.Collections.Generic;
using SchoolMaster.Base;
using SchoolMaster.Conf;
using UnityEngine;

namespace SchoolMaster.Data
{
    public class CollegeMgr : StorageMgrEx<CollegeData>
    {
        /// <summary>
        /// Persistent dictionary from a map slot to the id of the college built there. DoBuild
        /// writes it, and both Load and Create initialise it.
        /// </summary>
        private StorageDict map;

        public StorageDict Map
        {
            get { return map; }
        }

        public CollegeMgr(SchoolData school, string root)
            : base(school, root)
        {
            // Stored under the manager's key with a "_map" suffix, next to the per-college
            // entries, which use the manager's key plus the college id.
            map = new StorageDict(school, key + "_map");
        }

        /// <summary>
        /// Sums the elective counts of all colleges. It then returns the effect of the first
        /// ElectivCalc2 row whose inclusive range count_dw..count_up contains that total; for
        /// example, a total of 7 falls in a 5..10 row. If no row matches, the result is 0.
        /// </summary>
        public float ElecEffect(EffectType type)
        {
            int used = 0;

            foreach (CollegeData item in datas.Values)
            {
                used += item.ElectivMgr.Info.Datas.Count;
            }

            foreach (ElectivCalc2 item in ConfManager.Instance.ElectivCalc2s)
            {
                if (used <= item.count_up && used >= item.count_dw)
                {
                    return item.GetEffect((int)type);
                }
            }

            return 0;
        }

        /// <summary>
        /// Student and teacher counts go through RandOperate, which spreads them over random
        /// colleges one unit at a time. The four event and staffing types are passed with their
        /// full value to every college. Any other type is ignored.
        /// </summary>
        public void AddEffect(Value1_IDType type, int operate, int value)
        {
            switch (type)
            {
                case Value1_IDType.学生数量:
                    {
                        RandOperate(type, operate, value);
                        break;
                    }
                case Value1_IDType.教师数量:
                    {
                        RandOperate(type, operate, value);
                        break;
                    }
                case Value1_IDType.投入: //事件
                case Value1_IDType.收益: //事件
                case Value1_IDType.人才引进:
                case Value1_IDType.人才离开:
                    {
                        foreach (CollegeData item in datas.Values)
                        {
                            item.AddEffect(type, operate, value);
                        }

                        break;
                    }
            }
        }

        public int CondValue(CondObject cond)
        {
            ConfManager conf = ConfManager.Instance;
            CondType type = (CondType)cond.lmt_type;

            switch (type)
            {
                // Counts the colleges whose level is at least lmt_args1, instead of summing a
                // per-college value.
                case CondType.学院等级: //学院数量
                    {
                        int count = 0;

                        foreach (CollegeData item in datas.Values)
                        {
                            if (item.Attr.Level.Value >= cond.lmt_args1)
                            {
                                count++;
                            }
                        }

                        return count;
                    }
                // These types are summed over all colleges, and each college computes its own
                // figure from the same condition.
                case CondType.科研项目总数: //所有学院
                case CondType.科研项目等级:
                case CondType.科研项目完成数:
                case CondType.专利总数:
                case CondType.专利总收益:
                case CondType.学术论文总数:
                case CondType.教高比:
                case CondType.高级教师总比:
                case CondType.高级教师数量:
                    {
                        int count = 0;

                        foreach (CollegeData item in datas.Values)
                        {
                            count += item.CondValue(cond);
                        }

                        return count;
                    }
            }

            // Condition types not listed above return 0.
            return 0;
        }

        /// <summary>
        /// Raises each college by at most one level per call. It looks up the condition set for
        /// level + 1 and upgrades only if every condition's value reaches lmt_value. A level with
        /// no entry in CollegeConds blocks the upgrade, while an entry with an empty set lets it
        /// through. Returns the Idents of the upgraded colleges.
        /// </summary>
        public List<int> HandleUpg()
        {
            int target;
            bool met;
            List<int> ret = new List<int>();

            ConfManager conf = ConfManager.Instance;

            foreach (CollegeData item in datas.Values)
            {
                target = item.Attr.Level.Value + 1;

                if (conf.CollegeConds.ContainsKey(target))
                {
                    met = true;

                    foreach (CollegeCond cond in conf.CollegeConds[target].Values)
                    {
                        // The first failed condition ends the check for this college.
                        if (item.CondValue(cond) < cond.lmt_value)
                        {
                            met = false;

                            break;
                        }
                    }

                    if (met)
                    {
                        item.Attr.Level.Update(target);

                        ret.Add(item.Attr.Ident);
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Collects each college's non-empty teacher list under its Ident. DoTeacherChange is then
        /// called once on the school after all colleges are processed, even when no college
        /// returned anyone.
        /// </summary>
        public Dictionary<int, List<TeacherNpc>> HandleRet()
        {
            List<TeacherNpc> list;
            Dictionary<int, List<TeacherNpc>> ret = new Dictionary<int, List<TeacherNpc>>();

            foreach (CollegeData item in datas.Values)
            {
                list = item.HandleRet();

                if (list.Count > 0)
                {
                    ret[item.Attr.Ident] = list;
                }
            }

            root.DoTeacherChange();

            return ret;
        }

        /// <summary>
        /// The map parameter is the slot number and hides the field, which is why the field is
        /// written as this.map below. After CanBuild passes, the college is created under the
        /// manager's key plus id, initialised and built, and its slot is recorded. The storage keys
        /// are then saved, and only after that is the college added to datas. If CanBuild returns
        /// an error code, it is returned and nothing is changed.
        /// </summary>
        public ConfigType.ErrorCode DoBuild(int map, int id)
        {
            ConfigType.ErrorCode code = CanBuild(id);

            if (code != ConfigType.ErrorCode.正确)
            {
                return code;
            }

            ConfManager conf = ConfManager.Instance;

            BuildItem cfg = conf.BuildItem1s[id];
            CollegeData data = new CollegeData(root, key + id, id);

            data.Init();

            data.Build.Build();

            this.map.Update(map, id);

            root.StorageMgr.SaveKeys();

            datas[id] = data;

            return code;
        }

        /// <summary>
        /// Runs its checks in a fixed order and returns the first failure: already built, no
        /// BuildItem1s entry, school level below level_limit, current year before year_limit, then
        /// money.
        /// </summary>
        public ConfigType.ErrorCode CanBuild(int id)
        {
            if (datas.ContainsKey(id))
            {
                return ConfigType.ErrorCode.已经创建了;
            }

            ConfManager conf = ConfManager.Instance;

            if (!conf.BuildItem1s.ContainsKey(id))
            {
                return ConfigType.ErrorCode.没有该配置;
            }

            BuildItem conf1 = conf.BuildItem1s[id];

            if (conf1.level_limit > root.Attr.Level.Value)
            {
                return ConfigType.ErrorCode.等级不够;
            }

            if (conf1.year_limit > root.TimeMgr.CurrentYear)
            {
                return ConfigType.ErrorCode.没有到时间;
            }

            if (!root.Attr.Money.Check(-conf1.build_cost))
            {
                return ConfigType.ErrorCode.货币不够;
            }

            return ConfigType.ErrorCode.正确;
        }

        /// <summary>
        /// Returns true as soon as any college can enroll this kind, and false when there are no
        /// colleges. CanDepart below follows the same pattern.
        /// </summary>
        public bool CanEnroll(int kind)
        {
            foreach (CollegeData item in datas.Values)
            {
                if (item.CanEnroll(kind))
                {
                    return true;
                }
            }

            return false;
        }

        public bool CanDepart(int kind)
        {
            foreach (CollegeData item in datas.Values)
            {
                if (item.CanDepart(kind))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Uses the same per-college test as CanEnroll but returns every matching college instead
        /// of stopping at the first; DepartList does the same with CanDepart.
        /// </summary>
        public List<CollegeData> EnrollList(int kind)
        {
            List<CollegeData> ret = new List<CollegeData>();

            foreach (CollegeData item in datas.Values)
            {
                if (item.CanEnroll(kind))
                {
                    ret.Add(item);
                }
            }

            return ret;
        }

        public List<CollegeData> DepartList(int kind)
        {
            List<CollegeData> ret = new List<CollegeData>();

            foreach (CollegeData item in datas.Values)
            {
                if (item.CanDepart(kind))
                {
                    ret.Add(item);
                }
            }

            return ret;
        }

        /// <summary>
        /// The plan, sign and real enrollment totals below each sum one EnrollMgr figure over all
        /// colleges for the given kind.
        /// </summary>
        public int GetEnrollPlan(int kind)
        {
            int ret = 0;

            foreach (CollegeData item in datas.Values)
            {
                ret += item.EnrollMgr.GetPlan(kind);
            }

            return ret;
        }

        public int GetEnrollSign(int kind)
        {
            int ret = 0;

            foreach (CollegeData item in datas.Values)
            {
                ret += item.EnrollMgr.GetSign(kind);
            }

            return ret;
        }

        public int GetEnrollReal(int kind)
        {
            int ret = 0;

            foreach (CollegeData item in datas.Values)
            {
                ret += item.EnrollMgr.GetReal(kind);
            }

            return ret;
        }

        /// <summary>
        /// Colleges with no departing cohort for this kind return null and are skipped. The ratio
        /// and wage methods below filter the same way.
        /// </summary>
        public int GetDepartCount(int kind)
        {
            int ret = 0;
            StudentData data;

            foreach (CollegeData item in datas.Values)
            {
                data = item.StudentMgr.GetDepart(kind);

                if (data != null)
                {
                    ret += data.AllCount;
                }
            }

            return ret;
        }

        /// <summary>
        /// Percentage of departing students counted as up, work or out. For example, 150 of 200
        /// across all colleges gives 75.
        /// </summary>
        public float GetDepartNfreeR(int kind)
        {
            int a = 0;
            int b = 0;
            StudentData data;

            foreach (CollegeData item in datas.Values)
            {
                data = item.StudentMgr.GetDepart(kind);

                if (data != null)
                {
                    a += data.AllCount;
                    b += data.UpCount+data.WorkCount+data.OutCount;
                }
            }

            return b * 100f / a;
        }

        /// <summary>
        /// Same aggregation as above, with WorkCount alone as the numerator.
        /// </summary>
        public float GetDepartWorkR(int kind)
        {
            int a = 0;
            int b = 0;
            StudentData data;

            foreach (CollegeData item in datas.Values)
            {
                data = item.StudentMgr.GetDepart(kind);

                if (data != null)
                {
                    a += data.AllCount;
                    b += data.WorkCount;
                }
            }

            return b * 100f / a;
        }

        /// <summary>
        /// Same aggregation again, with UpCount as the numerator.
        /// </summary>
        public float GetDepartUpR(int kind)
        {
            int a = 0;
            int b = 0;
            StudentData data;

            foreach (CollegeData item in datas.Values)
            {
                data = item.StudentMgr.GetDepart(kind);

                if (data != null)
                {
                    a += data.AllCount;
                    b += data.UpCount;
                }
            }

            return b * 100f / a;
        }

        /// <summary>
        /// Average wage weighted by each college's number of working graduates. The sums are kept
        /// in long so that count times wage is not computed in int. For 10 workers at 3000 and 30
        /// at 5000, the result is (30000 + 150000) / 40 = 4500, truncated to int. With no workers
        /// it returns 0.
        /// </summary>
        public int GetDepartAWage(int kind)
        {
            long a = 0;
            long b = 0;
            StudentData data;

            foreach (CollegeData item in datas.Values)
            {
                data = item.StudentMgr.GetDepart(kind);

                if (data != null)
                {
                    a += data.WorkCount;
                    b += (long)data.WorkCount * data.AvgWage;
                }
            }

            if (a == 0)
            {
                return 0;
            }

            return (int)(b / a);
        }

        /// <summary>
        /// Looks up the grade configured for this student kind and returns the school's Syear plus
        /// that grade's year offset.
        /// </summary>
        public int GetDepartGrade(int kind)
        {
            ConfManager conf = ConfManager.Instance;

            StudentGrade grade = conf.StudentGrades[kind][conf.StudentKinds[kind].grade];

            return root.Syear + grade.year;
        }

        /// <summary>
        /// Headcount-weighted average Feel of all enrolled students. Each cohort is found by kind
        /// and by the year Syear plus the grade year. Cohorts with Depart above 0, or with no
        /// students, are left out. For 100 students at 80 and 50 at 50, the result is 10500 / 150 =
        /// 70. With no students it returns 0.
        /// </summary>
        public int GetStudentFeel()
        {
            float total = 0;

            StudentData data;
            int syear = root.Syear;
            int count = 0;
            int temp;
            ConfManager conf = ConfManager.Instance;

            foreach (CollegeData item in datas.Values)
            {
                foreach (StudentKind row in conf.StudentKinds.Values)
                {
                    foreach (StudentGrade col in conf.StudentGrades[row.kind].Values)
                    {
                        data = item.StudentMgr.GetData(row.kind, syear + col.year);

                        if (data != null && data.Depart <= 0 && data.ExistStu())
                        {
                            temp = data.GetCount();
                            count += temp;
                            total += data.Attr.Feel * temp;
                        }
                    }
                }
            }

            if (count == 0)
            {
                return 0;
            }

            return (int)(total / count);
        }

        /// <summary>
        /// Average teacher Feel across colleges, with each college's Feel weighted by its teacher
        /// count. Colleges without teachers are left out, and 0 is returned when there are no
        /// teachers at all.
        /// </summary>
        public int GetTeacherFeel()
        {
            float total = 0;
            int count = 0;
            int temp;

            foreach (CollegeData item in datas.Values)
            {
                temp = item.TeacherMgr.GetCount();

                if (temp != 0)
                {
                    count += temp;
                    total += item.TeacherMgr.Attr.Feel * temp;
                }
            }

            if (count == 0)
            {
                return 0;
            }

            return (int)(total / count);
        }

        /// <summary>
        /// EnrollPub, StudentAdm, StudentReg and Graduate each pass the same step to every college
        /// in turn and return nothing.
        /// </summary>
        public void EnrollPub(int kind, int id, float effect)
        {
            foreach (CollegeData item in datas.Values)
            {
                item.EnrollMgr.GetData(kind).SetPub(id, effect);
            }
        }

        public void StudentAdm(int kind)
        {
            foreach (CollegeData item in datas.Values)
            {
                item.EnrollMgr.GetData(kind).AdmWork();
            }
        }

        public void StudentReg()
        {
            foreach (CollegeData item in datas.Values)
            {
                item.EnrollMgr.RegWork();
            }
        }

        /// <summary>
        /// StudentGrow, StudentDown and TeacherGrow each return per-college results keyed by the
        /// college's Ident, leaving out colleges whose result is empty.
        /// </summary>
        public Dictionary<int, Dictionary<int, int>> StudentGrow()
        {
            Dictionary<int, int> dict;
            Dictionary<int, Dictionary<int, int>> ret = new Dictionary<int, Dictionary<int, int>>();

            foreach (CollegeData item in datas.Values)
            {
                dict = item.StudentMgr.CalcGrow();

                if (dict.Count > 0)
                {
                    ret[item.Attr.Ident] = dict;
                }
            }

            return ret;
        }

        public Dictionary<int, Dictionary<int, int>> StudentDown()
        {
            Dictionary<int, int> dict;
            Dictionary<int, Dictionary<int, int>> ret = new Dictionary<int, Dictionary<int, int>>();

            foreach (CollegeData item in datas.Values)
            {
                dict = item.StudentMgr.CalcDown();

                if (dict.Count > 0)
                {
                    ret[item.Attr.Ident] = dict;
                }
            }

            return ret;
        }

        public Dictionary<int, Dictionary<int, int>> TeacherGrow()
        {
            Dictionary<int, int> dict;
            Dictionary<int, Dictionary<int, int>> ret = new Dictionary<int, Dictionary<int, int>>();

            foreach (CollegeData item in datas.Values)
            {
                dict = item.TeacherMgr.CalcGrow();

                if (dict.Count > 0)
                {
                    ret[item.Attr.Ident] = dict;
                }
            }

            return ret;
        }

        public void Graduate(int kind)
        {
            foreach (CollegeData item in datas.Values)
            {
                item.StudentMgr.Graduate(kind);
            }
        }

        /// <summary>
        /// The totals from here to TotalAwards each add one per-college figure over all colleges.
        /// The patent and fee totals use long.
        /// </summary>
        public long GetLastshr()
        {
            long ret = 0;

            foreach (CollegeData item in datas.Values)
            {
                ret += item.PatentMgr.GetLastshr();
            }

            return ret;
        }

        public int GetTchCount()
        {
            int ret = 0;

            foreach (CollegeData item in datas.Values)
            {
                ret += item.TeacherMgr.GetCount();
            }

            return ret;
        }

        public int GetTchCount(int level)
        {
            int ret = 0;

            foreach (CollegeData item in datas.Values)
            {
                ret += item.TeacherMgr.GetCount(level);
            }

            return ret;
        }

        public int GetTchWage()
        {
            int ret = 0;

            foreach (CollegeData item in datas.Values)
            {
                ret += item.TeacherMgr.GetWage();
            }

            return ret;
        }

        public int GetTchWage(int level)
        {
            int ret = 0;

            foreach (CollegeData item in datas.Values)
            {
                ret += item.TeacherMgr.GetWage(level);
            }

            return ret;
        }

        public long GetStuFee()
        {
            long ret = 0;

            foreach (CollegeData item in datas.Values)
            {
                ret += item.StudentMgr.GetFee();
            }

            return ret;
        }

        public int GetStuCount()
        {
            int ret = 0;

            foreach (CollegeData item in datas.Values)
            {
                ret += item.StudentMgr.GetCount();
            }

            return ret;
        }

        public int GetStuCount(int kind)
        {
            int ret = 0;

            foreach (CollegeData item in datas.Values)
            {
                ret += item.StudentMgr.GetCount(kind);
            }

            return ret;
        }

        public int GetStuCount(int kind, int grade)
        {
            int ret = 0;

            foreach (CollegeData item in datas.Values)
            {
                ret += item.StudentMgr.GetCount(kind, grade);
            }

            return ret;
        }

        public int GetStuCount(int kind, int grade, int level)
        {
            int ret = 0;

            foreach (CollegeData item in datas.Values)
            {
                ret += item.StudentMgr.GetCount(kind, grade, level);
            }

            return ret;
        }

        public int GetStuDcount()
        {
            int ret = 0;

            foreach (CollegeData item in datas.Values)
            {
                ret += item.StudentMgr.GetDcount();
            }

            return ret;
        }

        public int GetStuDcount(int kind)
        {
            int ret = 0;

            foreach (CollegeData item in datas.Values)
            {
                ret += item.StudentMgr.GetDcount(kind);
            }

            return ret;
        }

        public int TotalArticle()
        {
            int ret = 0;

            foreach (CollegeData item in datas.Values)
            {
                ret += item.TotalArticle();
            }

            return ret;
        }

        public int TotalPatent()
        {
            int ret = 0;

            foreach (CollegeData item in datas.Values)
            {
                ret += item.TotalPatent();
            }

            return ret;
        }

        public int TotalAwards()
        {
            int ret = 0;

            foreach (CollegeData item in datas.Values)
            {
                ret += item.TotalAwards();
            }

            return ret;
        }

        /// <summary>
        /// Returns false as soon as one college lacks teachers. It returns true when every college
        /// has enough, including when there are no colleges.
        /// </summary>
        public bool TeacherEnough()
        {
            foreach (CollegeData item in datas.Values)
            {
                if (!item.TeacherEnough())
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Rebuilds only the colleges whose storage key, the manager's key plus a CollegeItems id,
        /// already exists. Config entries without saved data stay unbuilt.
        /// </summary>
        protected override void Load()
        {
            map.Init();

            ConfManager conf = ConfManager.Instance;
            string key;
            CollegeData data;

            foreach (CollegeItem item in conf.CollegeItems.Values)
            {
                key = this.key + item.id;

                if (root.StorageMgr.Contain(key))
                {
                    data = new CollegeData(root, key, item.id);
                    datas[item.id] = data;

                    data.Init();
                }
            }
        }

        /// <summary>
        /// A new school starts with an empty slot map and no colleges; colleges are added later
        /// through DoBuild.
        /// </summary>
        protected override void Create()
        {
            map.Init();
        }

        /// <summary>
        /// Applies value single-unit effects, each one to a randomly chosen college. A college
        /// whose AddEffect returns false is dropped from the candidate pool, and that unit is
        /// retried on another college. The loop ends once value units have succeeded or no
        /// candidates remain. For example, with value 3 and two colleges, where one always refuses
        /// and the other always accepts, all three units land on the second college.
        /// </summary>
        public void RandOperate(Value1_IDType type, int operate, int value)
        {
            int rand;
            // Works on a copy of the colleges, so removing colleges that refuse does not change
            // datas.
            List<CollegeData> source = new List<CollegeData>(datas.Values);

            // item counts successful applications and only advances in the success branch.
            for (int item = 1; item <= value; )
            {
                if (source.Count == 0)
                {
                    break;
                }

                rand = CommonTool.Random(0, source.Count);

                CollegeData college = source[rand];

                Debug.LogError(11);
                
                if (!college.AddEffect(type, operate, 1))
                {
                    source.RemoveAt(rand);
                }
                else
                {
                    Debug.LogError(22);
                    item++;
                }
            }
        }
    }
}
