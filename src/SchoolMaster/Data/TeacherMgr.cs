/*
 * Manages one college's teaching staff. TeacherAttr accumulates daily satisfaction and study
 * points, while TeacherMgr holds plain teacher counts per level in a StorageDict and named NPC
 * teachers in TeacherNpcs. Those counts feed teaching capacity per student kind, wages and score,
 * and firing charges money and lowers satisfaction. CalcGrow spends pooled study points to promote
 * counted teachers through weighted random draws, creating NPCs when the next level is an NPC
 * level. The total in count is a cache that CalcCount rebuilds from both stores.
 */
using System.Collections.Generic;
using SchoolMaster.Conf;
using static ConfigType;
using SchoolMaster.Base;

namespace SchoolMaster.Data
{
    public class TeacherAttr : StorageData
    {
        private CollegeData colg;

        /// <summary>
        /// Running totals that CalcGrow raises daily; both setters save immediately.
        /// </summary>
        private float feel;

        private float study;

        public float Feel
        {
            get { return this.feel; }
            set
            {
                this.feel = value;
                Save(false);
            }
        }

        public float Study
        {
            get { return this.study; }
            set
            {
                this.study = value;
                Save(false);
            }
        }

        public TeacherAttr(SchoolData school, string root, CollegeData colg)
            : base(school, root)
        {
            this.feel = 0;
            this.study = 0;
            this.colg = colg;
        }

        /// <summary>
        /// Each total gains a base from school and college effects scaled by a ratio in 1/10000
        /// units; feel then loses the school level's tfeel_balance, so it can fall.
        /// </summary>
        private void CalcGrow()
        {
            ConfManager conf = ConfManager.Instance;
            float v1 = this.root.GetEffect(this.colg.Attr.Ident, EffectType.TeacherFeel);
            v1 += this.colg.GetEffect(EffectType.TeacherFeel);
            float r1 = this.root.GetEffect(this.colg.Attr.Ident, EffectType.TeacherFeelR);
            r1 += this.colg.GetEffect(EffectType.TeacherFeelR);
            v1 += v1 / 10000f * r1;
            v1 -= conf.SchoolLevels[root.Attr.Level.Value].tfeel_balance;
            this.feel += v1;

            v1 = this.root.GetEffect(this.colg.Attr.Ident, EffectType.TeacherStudy);
            // The student-to-teacher study point joins the base before the ratio is applied, so
            // the ratio scales it too.
            v1 += this.colg.GetEffect(EffectType.TeacherStudy) + CalcStudy();
            r1 = this.root.GetEffect(this.colg.Attr.Ident, EffectType.TeacherStudyR);
            r1 += this.colg.GetEffect(EffectType.TeacherStudyR);
            v1 += v1 / 10000f * r1;
            this.study += v1;

            // Fields are written directly above and saved once here.
            Save(false);
        }

        // 计算学习成长点
        private float CalcStudy()
        {
            float calc = 0;

            // 教师数量
            float teacher = 0;

            // 学生数量
            float student;

            // 计算可以教学的，防止教师数据为0
            foreach (KeyValuePair<int, StudentKind> item1 in ConfManager.Instance.StudentKinds)
            {
                // Teaching capacity summed over all kinds stands in for the teacher count.
                teacher += this.colg.TeacherMgr.MaxTeach(item1.Value.kind);
            }

            if (teacher == 0)

                return 0;

            // Uses the cached StudentMgr total as of its last CalcCount.
            student = this.colg.StudentMgr.GetCount();

            float ratio = student / teacher;
            foreach (TeacherGrow item2 in ConfManager.Instance.TeacherGrows)
            {
                // The first band whose inclusive range holds the ratio wins, and 0 is returned if
                // none does. 300 students over a capacity of 100 give ratio 3, which matches a
                // band running from 2 to 4.
                if (ratio <= item2.ratio_up && ratio >= item2.ratio_dw)
                {
                    calc = item2.study_point;
                    break;
                }
            }

            return calc;
        }

        protected override void DayHandle()
        {
            if (this.root.Attr.Teach == ProSpecial.荒废)

                return;

            CalcGrow();
        }

        public override void Reset()
        {
            this.feel = 0;
            this.study = 0;
        }

        protected override void Init(System.Collections.Hashtable table)
        {
            DataParseTool.Parse(table, "feel", ref this.feel);
            DataParseTool.Parse(table, "study", ref this.study);
        }

        protected override System.Collections.Hashtable Pack()
        {
            System.Collections.Hashtable table = new System.Collections.Hashtable();
            table["feel"] = this.feel;
            table["study"] = this.study;

            return table;
        }
    }

    public class TeacherMgr : StorageData
    {
        /// <summary>
        /// Cached total of NPCs plus counted teachers, rebuilt only by CalcCount.
        /// </summary>
        private int count;
        private CollegeData colg;

        private TeacherAttr attr;
        /// <summary>
        /// Level to number of plain teachers; promotions into an NPC level go to npcs rather than
        /// here.
        /// </summary>
        private StorageDict stat;
        private TeacherNpcs npcs;

        public int Score
        {
            get
            {
                int score = 0;
                foreach (KeyValuePair<int, TeacherLevel> item in ConfManager.Instance.TeacherLevels)
                {
                    // Each configured level adds its score times its head count.
                    score += item.Value.score * GetCount(item.Value.level);
                }

                return score;
            }
        }

        public CollegeData Colg
        {
            get { return this.colg; }
        }

        public TeacherAttr Attr
        {
            get { return this.attr; }
        }

        public StorageDict Stat
        {
            get { return this.stat; }
        }

        public TeacherNpcs Npcs
        {
            get { return this.npcs; }
        }

        public TeacherMgr(SchoolData school, string root, CollegeData colg)
            : base(school, root)
        {
            this.count = 0;
            this.colg = colg;

            // Child stores take keys derived from this manager's key and are initialised in Load
            // or Create.
            this.attr = new TeacherAttr(school, this.key + "_attr", colg);
            this.stat = new StorageDict(school, this.key + "_stat");
            this.npcs = new TeacherNpcs(school, this.key + "_npcs", colg);
        }

        public void CalcCount()
        {
            this.count = this.npcs.TotalCount();
            foreach (KeyValuePair<int, int> item in this.stat.Datas)
            {
                this.count += item.Value;
            }
        }

        public int GetCount()
        {
            return this.count;
        }

        public int GetCount(int level)
        {
            // For any NPC level this returns the total of all NPCs, not just those at that level.
            if (ConfManager.Instance.TeacherLevels[level].npc > 0)

                return this.npcs.TotalCount();

            if (!this.stat.Datas.ContainsKey(level))

                return 0;

            return this.stat.Datas[level];
        }

        public int GetWage()
        {
            TeacherLevel item1;

            // NPCs use their own Wage, while counted teachers use the level's configured wage.
            int wage = this.npcs.TotalWage();
            foreach (KeyValuePair<int, int> item2 in this.stat.Datas)
            {
                item1 = ConfManager.Instance.TeacherLevels[item2.Key];

                wage += item2.Value * item1.wage;
            }
            return wage;
        }

        public int GetWage(int level)
        {
            TeacherLevel item = ConfManager.Instance.TeacherLevels[level];
            // As in GetCount(level), an NPC level reports the wages of all NPCs.
            if (item.npc > 0)

                return this.npcs.TotalWage();

            if (!this.stat.Datas.ContainsKey(level))

                return 0;

            return this.stat.Datas[level] * item.wage;
        }

        public int MaxTeach(int kind)
        {
            int total = 0;
            foreach (KeyValuePair<int, TeacherLevel> item in ConfManager.Instance.TeacherLevels)
            {
                // Each level adds its head count times that level's capacity for the kind: 4
                // teachers at a level teaching 20 each add 80.
                total += GetCount(item.Value.level) * item.Value.GetCount(kind);
            }

            return total;
        }

        public ProjectData GetProj(TeacherNpc npc)
        {
            if (npc == null)

                return null;

            // GetTchDatas maps a teacher ident to the project that teacher runs; a teacher absent
            // from it is free.
            Dictionary<int, ProjectData> tchDatas = this.colg.ProjectMgr.GetTchDatas();
            if (!tchDatas.ContainsKey(npc.Ident))

                return null;

            return tchDatas[npc.Ident];
        }

        public List<TeacherNpc> GetFreeNpcs()
        {
            List<TeacherNpc> free = new List<TeacherNpc>();
            Dictionary<int, ProjectData> tchDatas = this.colg.ProjectMgr.GetTchDatas();
            foreach (KeyValuePair<int, TeacherNpc> item in this.npcs.Datas)
            {
                if (tchDatas.ContainsKey(item.Value.Ident))

                    continue;

                free.Add(item.Value);
            }

            return free;
        }

        // 解雇老师
        public ErrorCode FireStat(int level, int count)
        {
            ConfManager conf = ConfManager.Instance;

            if (!conf.TeacherLevels.ContainsKey(level))

                return ErrorCode.没有该配置;

            // All checks run before any change, so a failed call leaves counts, feel and money as
            // they were.
            if (this.stat.Value(level) < count)

                return ErrorCode.数量不够;

            TeacherLevel item = conf.TeacherLevels[level];
            // The cost is wage × fire_cost per teacher, negated for Money: wage 100, fire_cost 3
            // and 2 teachers give -600.
            int val = -item.wage * item.fire_cost * count;
            if (!root.Attr.Money.Check(val))

                return ErrorCode.货币不够;

            this.attr.Feel -= item.fire_feel * count;
            this.stat.Append(level, -count);

            // 扣除费用
            this.root.Attr.Money.Change(val);

            root.DoTeacherChange();
            return ErrorCode.正确;
        }

        // 解雇npc
        public ErrorCode FireNpc(int id)
        {
            TeacherNpc npc = this.npcs.GetData(id);
            if (npc == null)

                return ErrorCode.没有该数据;

            ConfManager conf = ConfManager.Instance;

            if (!conf.TeacherLevels.ContainsKey(npc.Level))

                return ErrorCode.没有该配置;

            TeacherLevel item = conf.TeacherLevels[npc.Level];
            // Uses this NPC's own wage rather than the level's configured one.
            int val = -npc.Wage * item.fire_cost;
            if (!this.root.Attr.Money.Check(val))

                return ErrorCode.货币不够;

            // Any project the NPC runs is paused with NoTeacher before the NPC is removed.
            ProjectData tchProj = GetProj(npc);
            if(tchProj != null)

                tchProj.Pause(ProjectPause.NoTeacher);

            // 更新教职工满意度
            this.attr.Feel -= item.fire_feel;

            // 删除npc
            this.npcs.RemoveNpc(id);

            // 扣除费用
            this.root.Attr.Money.Change(val);

            root.DoTeacherChange();
            return ErrorCode.正确;
        }

        // 等级提升
        public Dictionary<int, int> CalcGrow()
        {
            int rand;
            int total = 0;
            TeacherLevel lconf;

            int num = 0;
            int eligible = 0;
            // Only counted teachers at levels with a positive up_point share in the point pool.
            foreach (KeyValuePair<int, int> item in this.stat.Datas)
            {
                if (item.Value <= 0)

                    continue;

                lconf = ConfManager.Instance.TeacherLevels[item.Key];
                if (lconf.up_point <= 0)

                    continue;

                eligible += item.Value;
            }

            // Study is held per teacher, so the pool is Study × eligible: Study 10 with 5 eligible
            // teachers gives 50 points.
            float point = this.attr.Study * eligible;
            Dictionary<int, int> pool = new Dictionary<int, int>();
            Dictionary<int, int> ups = new Dictionary<int, int>();
            foreach (KeyValuePair<int, int> item in this.stat.Datas)
            {
                if (item.Value <= 0)

                    continue;

                lconf = ConfManager.Instance.TeacherLevels[item.Key];
                if (lconf.up_point <= 0)

                    continue;

                if (point < lconf.up_point)

                    continue;

                // Seeding 0 lets ups[rand]++ work and gives every candidate level an entry.
                ups[item.Key] = 0;
                // Each teacher adds up_weight to its level's weight, so a level can be drawn at
                // most once per teacher; a level whose up_point exceeds the whole pool is never
                // drawn.
                pool[item.Key] = item.Value * lconf.up_weight;

                total += pool[item.Key];
            }

            while (true)
            {
                if (total == 0)
                {
                    // 处理转职教师
                    if (num > 0)
                    {
                        // Leftover points are spread back per teacher. With one level of up_point
                        // 20 in the example above, two promotions leave 10, the third draw stops,
                        // and Study becomes 10 / 5 = 2.
                        this.attr.Study = point / eligible;

                        int next;
                        // Counts are moved on a copy and written back with a single stat.Reset;
                        // the next level is always key + 1 and must be configured.
                        Dictionary<int , int> cur = new Dictionary<int, int>(this.stat.Datas);
                        foreach (KeyValuePair<int, int> item in ups)
                        {
                            if (item.Value <= 0)

                                continue;

                            next = item.Key + 1;

                            cur[item.Key] -= item.Value;
                            
                            // Promotions into an NPC level become new NPCs instead of counts.
                            if(ConfManager.Instance.TeacherLevels[next].npc > 0)

                                this.npcs.CreateNpcs(next, item.Value);

                            else if (cur.ContainsKey(next))

                                cur[next] += item.Value;

                            else
                                cur[next] = item.Value;
                        }

                        this.stat.Reset(cur);

                        this.root.DoMoneyWarning();
                    }
                    else
                    {
                        // With no promotion the zero seeds are cleared, so callers get an empty
                        // map.
                        ups.Clear();
                    }

                    return ups;
                }

                rand = -1;

                // Weighted pick: val walks down the pool until it falls inside one level's weight;
                // if it passes them all, rand stays -1 and the loop ends.
                int val = CommonTool.Random(0, total);
                foreach (KeyValuePair<int, int> item in pool)
                {
                    if (val < item.Value)
                    {
                        rand = item.Key;

                        break;
                    }

                    val -= item.Value;
                }

                if (rand < 0)
                    
                    total = 0;
                
                else
                {
                    lconf = ConfManager.Instance.TeacherLevels[rand];
                    // The first draw that cannot be paid ends all promotion, even when a cheaper
                    // level is still in the pool.
                    if (point < lconf.up_point)

                        total = 0;
                    
                    else
                    {
                        num++;
                        ups[rand]++;
                        point -= lconf.up_point;

                        pool[rand] -= lconf.up_weight;
                        total -= lconf.up_weight;
                    }
                }
            }
        }

        public bool ReduceCount(int count)
        {
            int level = -1;
            foreach (KeyValuePair<int, int> item in this.stat.Datas)
            {
                // Picks the last level in enumeration order that has enough teachers; NPCs are
                // never reduced, and a false return changes nothing.
                if (item.Value >= count)

                    level = item.Key;
            }

            if (level < 0)

                return false;

            this.stat.Append(level, -count);
            CalcCount();

            return true;
        }

        protected override void Load()
        {
            // Child stores are initialised before CalcCount, which reads stat and npcs.
            this.attr.Init();
            this.stat.Init();
            this.npcs.Init();

            CalcCount();
        }

        protected override void Create()
        {
            this.attr.Init();
            this.stat.Init();
            this.npcs.Init();

            CalcCount();
        }

        public override void Reset()
        {
            // Only the cache is cleared; attr, stat and npcs are left as they are.
            this.count = 0;
        }

        protected override void Init(System.Collections.Hashtable table)
        {
        }

        /// <summary>
        /// State lives in attr, stat and npcs under their own keys, so nothing is packed here.
        /// </summary>
        protected override System.Collections.Hashtable Pack()
        {
            return null;
        }
    }
}
