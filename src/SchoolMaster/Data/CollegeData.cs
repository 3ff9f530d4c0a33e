/*
 * Holds one college's state and works out values from it. The attributes, the building, article
 * and award counters and the per-area managers each get their own storage key, formed from this
 * object's key plus a suffix. The college adds these parts up into scores and condition values. It
 * sends effects to student groups or teachers and deducts money for student bonuses. Load and
 * Create start every child in the same order, and Load then rebuilds patents from finished
 * projects. Daily, monthly and building-state hooks roll project awards, warn about teacher
 * shortages and set up the first teachers when the building becomes usable.
 */
using System.Collections.Generic;
using System.Collections;
using SchoolMaster.Conf;
using SchoolMaster.Base;

namespace SchoolMaster.Data
{
    /// <summary>
    /// In the methods, `root` is the inherited member whose school-level API this class calls, such
    /// as Syear, Attr, TimeMgr and the Do* notifications. Only inside the constructor does `root`
    /// mean the string parameter.
    /// </summary>
    public class CollegeData : StorageData
    {
        /// <summary>
        /// Each child below is created once in the constructor. Its storage key is this college's
        /// `key` plus a short suffix, so the suffixes must stay distinct from one another.
        /// </summary>
        private CollegeAttr attr;
        private StorageBuild build;
        private StorageDict article;
        private StorageDict awards;
        /// <summary>
        /// All managers get `this` as their owner, so they can read back the college's attributes
        /// and other managers.
        /// </summary>
        private EnrollMgr   enroll_mgr;
        private CbuildMgr   cbuild_mgr;
        private PatentMgr   patent_mgr;
        private ElectivMgr  electiv_mgr;
        private SubjectMgr  subject_mgr;
        private ProjectMgr  project_mgr;
        private RecruitMgr  recruit_mgr;
        private StudentMgr  student_mgr;
        private TeacherMgr  teacher_mgr;

        public int Score
        {
            get 
            {
                // Adds the weighted article and award scores to the scores of six managers. The
                // enroll, recruit and student managers add nothing to this total.
                return ArticleScore + AwardsScore + cbuild_mgr.Score + patent_mgr.Score + 
                electiv_mgr.Score + subject_mgr.Score + project_mgr.Score + teacher_mgr.Score;
            }
        }

        public CollegeAttr Attr
        {
            get { return attr; }
        }

        public StorageBuild Build
        {
            get { return build; }
        }

        public StorageDict Article
        {
            get { return article; }
        }

        public StorageDict Awards
        {
            get { return awards; }
        }

        public EnrollMgr EnrollMgr
        {
             get { return enroll_mgr; }
        }

        public CbuildMgr CbuildMgr
        {
             get { return cbuild_mgr; }
        }

        public PatentMgr PatentMgr
        {
             get { return patent_mgr; }
        }

        public ElectivMgr ElectivMgr
        {
             get { return electiv_mgr; }
        }

        public SubjectMgr SubjectMgr
        {
             get { return subject_mgr; }
        }

        public ProjectMgr ProjectMgr
        {
             get { return project_mgr; }
        }

        public RecruitMgr RecruitMgr
        {
             get { return recruit_mgr; }
        }

        public StudentMgr StudentMgr
        {
             get { return student_mgr; }
        }

        public TeacherMgr TeacherMgr
        {
             get { return teacher_mgr; }
        }

        public int ArticleScore
        {
            get 
            {
                int score = 0;
                ConfManager conf = ConfManager.Instance;
                // article.Datas maps an article level to how many articles of that level exist.
                // Each count is multiplied by that level's configured score, so 3 articles at a
                // level worth 5 add 15.
                foreach(var val in article.Datas)
                {
                    score += conf.ArticleLevels[val.Key].score * val.Value;
                }
                return score;
            }
        }

        public int AwardsScore
        {
            get
            {
                int score = 0;
                ConfManager conf = ConfManager.Instance;                
                foreach(var val in awards.Datas)
                {
                    // Award keys are award item ids, so the score takes two lookups: item id to
                    // the item's level, then level to score. Two awards of an item whose level
                    // scores 10 add 20.
                    score += conf.AwardsLevels[conf.AwardsItem1s[val.Key].level].score * val.Value;
                }              
                return score;
            }
        }

        public CollegeData(SchoolData school, string root, int ident) : base(school, root)
        {
            // Only attr and build receive the college ident. The counters and managers are keyed
            // by storage name alone.
            attr = new CollegeAttr(school, key + "_attr", ident);
            build= new StorageBuild(school, key + "_bud", ident);
            article = new StorageDict(school, key + "_art");
            awards   = new StorageDict(school, key + "_awa");          
            enroll_mgr = new EnrollMgr(school, key + "_enr", this);
            cbuild_mgr= new CbuildMgr(school, key + "_cbu", this);
            patent_mgr= new PatentMgr(school, key + "_pat", this);
            electiv_mgr= new ElectivMgr(school, key + "_ele", this);
            subject_mgr= new SubjectMgr(school, key + "_sub", this);
            project_mgr= new ProjectMgr(school, key + "_pro", this);
            recruit_mgr= new RecruitMgr(school, key + "_rec", this);
            student_mgr= new StudentMgr(school, key + "_stu", this);
            teacher_mgr= new TeacherMgr(school, key + "_tch", this);
            // Subscribes once, after build exists. Every state change of the building then reaches
            // OnStateChange, which acts only on Normal.
            build.OnStateChange += OnStateChange;
        }

        /// <summary>
        /// 获得地图ID
        /// </summary>
        public int GetMap()
        {
            // Scans the school's college map, whose entries pair a map id (key) with a college
            // ident (value). It returns the first key holding this college's ident, or -1 when the
            // college is not placed on the map.
            int ident = attr.Ident;
            foreach(var val in root.CollegeMgr.Map.Datas)
            {
                if (val.Value == ident)
                {
                    return val.Key;
                }
            }
            return -1;
        }

        /// <summary>
        /// 每年维护费用
        /// </summary>
        public int KeepCost()
        {
            // The yearly upkeep currently comes only from the college buildings manager.
            int term = 0;
            term += cbuild_mgr.KeepCost();
            return term;
        }

        /// <summary>
        /// `type` is read as an EffectType. For student effects, `limit` picks the target groups: a
        /// positive limit means only grade 1 of each kind, a negative one means each kind's
        /// departing group from GetDepart, and zero means every configured grade of every kind.
        /// Teacher effects ignore `limit`, and any other type does nothing.
        /// </summary>
        public void AddValue(int type, float value, int limit)
        {
            ConfManager conf = ConfManager.Instance;            
            switch((EffectType)type)
            {
            case EffectType.StudentLearn:
            case EffectType.StudentQuality:
            case EffectType.StudentPressure:
            case EffectType.StudentViews:
            case EffectType.StudentMotive:
            if (limit > 0)
            {
                StudentData data;
                foreach(int kind in conf.StudentKinds.Keys)
                {
                    // A kind with no grade-1 group returns null and is skipped.
                    data = student_mgr.GetDataEx(kind, 1);
                    if (data != null)
                        data.AddValue(type, value);
                }
            }
            else if (limit < 0)
            {
                foreach(int kind in conf.StudentKinds.Keys)
                {
                    StudentData data = student_mgr.GetDepart(kind);
                    if (data != null)
                    {
                        data.AddValue(type, value);
                    }
                }
            }
            else
            {
                foreach(int kind in conf.StudentKinds.Keys)
                {
                    StudentData data;
                    // This expects every kind in StudentKinds to have an entry in StudentGrades.
                    // Grades with no group are skipped by the null check.
                    foreach(StudentGrade grade in conf.StudentGrades[kind].Values)
                    {
                        data = student_mgr.GetDataEx(kind, grade.grade);
                        if (data != null)
                        {
                            data.AddValue(type, value);
                        }
                    }
                }
            }
            // This break ends the whole student-effect case, whichever `limit` branch ran.
            break;
            case EffectType.TeacherFeel:
                // Teacher feel and study are single values on the teacher manager's attributes,
                // not per-teacher values, so the change is applied once.
                teacher_mgr.Attr.Feel += value;
            break;
            case EffectType.TeacherStudy:
                teacher_mgr.Attr.Study += value;
            break;
            }
        }

        /// <summary>
        /// `operate` is cast to OperateType. The method returns false only when a student or
        /// teacher count reduction fails. Every other path, including types and operations it
        /// ignores, returns true.
        /// </summary>
        public bool AddEffect(Value1_IDType type, int operate, int value)
        {
            switch(type)
            {
            case Value1_IDType.声望:
            {
                switch((OperateType)operate)
                {
                case OperateType.加:
                    // 减 reuses Change with the negated value, while 等于 replaces the value through
                    // Update instead of adding to it.
                    attr.Impact.Change(value);
                    break;
                case OperateType.减:
                    attr.Impact.Change(-value);
                    break;
                case OperateType.等于:
                    attr.Impact.Update(value);
                    break;
                }
            }
            break;
            case Value1_IDType.名声:
            {
                switch((OperateType)operate)
                {
                case OperateType.加:
                    attr.Repute.Change(value);
                    break;
                case OperateType.减:
                    attr.Repute.Change(-value);
                    break;
                case OperateType.等于:
                    attr.Repute.Update(value);
                    break;
                }
            }
            break;
            case Value1_IDType.学生看法:
            case Value1_IDType.学生学习:
            case Value1_IDType.学生素质:
            case Value1_IDType.学生压力:
            case Value1_IDType.学生动力:
            case Value1_IDType.教师看法:
            case Value1_IDType.教师学习:
            {
                // These types are passed to AddValue as their numeric value, which AddValue reads
                // as an EffectType. So they only take effect where that number matches one of
                // AddValue's cases. limit 0 sends student effects to every grade. 等于 has no case
                // here and leaves values unchanged.
                switch((OperateType)operate)
                {
                case OperateType.加:
                AddValue((int)type, value, 0);
                break;
                case OperateType.减:
                AddValue((int)type, -value, 0);
                break;
                }
            }
            break;
            case Value1_IDType.学生数量:
            {
                // Only a decrease is supported for the student count. Other operations fall
                // through and report success without changing anything.
                if (OperateType.减 == (OperateType)operate)
                {
                    return ReduceScount(value);
                }
            }
            break;
            case Value1_IDType.教师数量:
            {
                if (OperateType.减 == (OperateType)operate)
                {
                    // Only a decrease is supported for the teacher count. Other operations fall
                    // through and report success without changing anything.
                    return ReduceTcount(value);
                }
            }
            break;
            }
            return true;
        }

        /// <summary>
        /// 减少学生数量
        /// </summary>
        private bool ReduceScount(int count)
        {
            // Only the 本科 kind is reduced. Grades are tried in configuration order, and the first
            // group whose count is strictly greater than the request is reduced. With a request of
            // 5 and groups of 3, 5 and 8, the first two are skipped and the group of 8 drops to 3.
            // If a reduction fails, the next grade is tried.
            StudentData data;
            int kind = (int)StudentType.本科;
            ConfManager conf = ConfManager.Instance;
            if (!conf.StudentGrades.ContainsKey(kind)) return false;
            foreach(StudentGrade grade in conf.StudentGrades[kind].Values)
            {
                data = student_mgr.GetDataEx(kind, grade.grade);
                if (data != null && data.GetCount() > count)
                {
                    if (data.ReduceCount(count))
                    {
                        // The school is told about a student change only after a reduction
                        // actually succeeds.
                        root.DoStudentChange();
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 减少教师数量
        /// </summary>
        private bool ReduceTcount(int count)
        {
            // The teacher manager decides whether the reduction is possible, and the school is
            // notified only when it returns true.
            bool ret = teacher_mgr.ReduceCount(count);
            if (ret) root.DoTeacherChange();
            return ret;
        }

        public float GetEffect(EffectType type)
        {
            // Adds the contributions of college buildings and subjects for the given effect type.
            // Other managers contribute nothing here.
            float term = 0;
            term += cbuild_mgr.GetEffect(type);
            term += subject_mgr.GetEffect(type);
            return term;
        }

        /// <summary>
        /// cond.lmt_type picks the measure. lmt_args1 serves either as a minimum level or as a
        /// student kind, and lmt_args2 as a number of years or a threshold, depending on the case.
        /// Unknown types return 0.
        /// </summary>
        public int CondValue(CondObject cond)
        {
            ConfManager conf = ConfManager.Instance;
            switch((CondType)cond.lmt_type)
            {
                case CondType.学院等级:
                {
                    return attr.Level.Value;
                }
                case CondType.学院教师:
                {
                    int count = 0;
                    // Counts teachers across every configured level at or above lmt_args1, asking
                    // the teacher manager for each level's count.
                    foreach(TeacherLevel level in conf.TeacherLevels.Values)
                    {
                        if (level.level >= cond.lmt_args1)
                        {
                            count += teacher_mgr.GetCount(level.level);
                        }
                    }
                    return count;
                }
                case CondType.学院文章:
                {
                    int sum = 0;
                    foreach(var val in article.Datas)
                    {
                        // Article keys are levels, so this counts articles at or above the level
                        // given in lmt_args1.
                        if (val.Key >= cond.lmt_args1)
                        {
                            sum += val.Value;
                        }
                    }
                    return sum;
                }
                case CondType.学院专利:
                {
                    int sum = 0;
                    foreach(PatentData data in patent_mgr.Datas.Values)
                    {
                        if (data.Level >= cond.lmt_args1)
                        {
                            sum += data.Count;
                        }
                    }
                    return sum;
                }
                case CondType.学院奖项:
                {
                    int sum = 0;
                    foreach(var val in awards.Datas)
                    {
                        // Award ids with no configured item are left out instead of being looked
                        // up.
                        if (conf.AwardsItem1s.ContainsKey(val.Key))
                        {
                            if (conf.AwardsItem1s[val.Key].level >= cond.lmt_args1)
                            {
                                sum += val.Value;
                            }
                        }
                    }
                    return sum;
                }
                case CondType.学院设施:
                {
                    int count = 0;
                    // Counts facilities whose level reaches lmt_args1. It adds 1 per facility, not
                    // the facilities' levels.
                    foreach(CbuildData data in cbuild_mgr.Datas.Values)
                    {
                        if (data.Level >= cond.lmt_args1)
                        {
                            count ++;
                        }
                    }
                    return count;
                }
                case CondType.学院选修:
                {
                   // Returns the number of entries in the elective info store, with no filter
                   // applied.
                   return electiv_mgr.Info.Datas.Count;
                }
                case CondType.累计毕业:
                {
                    int count = 0;
                    // When lmt_args1 is a student kind that has groups, only departed groups
                    // (Depart > 0) of that kind are summed. Otherwise the total comes from
                    // GetDcount instead.
                    if (student_mgr.Datas.ContainsKey(cond.lmt_args1))
                    {
                        foreach(StudentData data in student_mgr.Datas[cond.lmt_args1].Values)
                        {
                            if (data.Depart > 0)
                            {
                                count += data.AllCount;
                            }
                        }
                    }
                    else
                    {
                        count += student_mgr.GetDcount();
                    }
                    return count;
                }
                case CondType.累计升学:
                {
                    int count = 0;
                    // Same kind filter as above. Without a matching kind, departed groups of every
                    // kind are summed by hand, because there is no single-call fallback here.
                    if (student_mgr.Datas.ContainsKey(cond.lmt_args1))
                    {
                        foreach(StudentData data in student_mgr.Datas[cond.lmt_args1].Values)
                        {
                            if (data.Depart > 0)
                            {
                                count += data.UpCount;
                            }
                        }
                    }
                    else
                    {
                        foreach(Dictionary<int, StudentData> dic in student_mgr.Datas.Values)
                        {
                            foreach(StudentData data in dic.Values)
                            {
                                if (data.Depart > 0)
                                {
                                    count += data.UpCount;
                                }
                            }
                        }
                    }
                    return count;
                }
                case CondType.累计留学:
                {
                    int count = 0;
                    // Uses the same pattern as the previous case, summing OutCount of departed
                    // groups.
                    if (student_mgr.Datas.ContainsKey(cond.lmt_args1))
                    {
                        foreach(StudentData data in student_mgr.Datas[cond.lmt_args1].Values)
                        {
                            if (data.Depart > 0)
                            {
                                count += data.OutCount;
                            }
                        }
                    }
                    else
                    {
                        foreach(Dictionary<int, StudentData> dic in student_mgr.Datas.Values)
                        {
                            foreach(StudentData data in dic.Values)
                            {
                                if (data.Depart > 0)
                                {
                                    count += data.OutCount;
                                }
                            }
                        }
                    }
                    return count;
                }
                case CondType.学院科研:
                {
                    int count = 0;
                    foreach(ProjectData data in project_mgr.Datas.Values)
                    {
                        // Only finished projects count, and only when their configured item level
                        // reaches lmt_args1.
                        if (data.State == ProjectState.Over)
                        {
                            if (conf.ProjectItem1s[data.Ident].level >= cond.lmt_args1)
                            {
                                count ++;
                            }
                        }
                    }
                    return count;
                }
                case CondType.学院专业:
                {
                    int count = 0;
                    foreach(SubjectData data in subject_mgr.Datas.Values)
                    {
                        // Counts subjects in the Opened state. lmt_args1 is not used here.
                        if (data.State == SubjectState.Opened)
                        {
                            count++;
                        }
                    }
                    return count;
                }
                case CondType.平均就业率:
                {
                    int rate = 0;
                    if (student_mgr.Datas.ContainsKey(cond.lmt_args1))
                    {
                        if (cond.lmt_args2 > 0)
                        {
                            StudentData data;
                            float sum = 0;
                            // Group keys are years. The newest year averaged is the current year
                            // minus the kind's grade, and the loop then goes back lmt_args2 years.
                            // The divisor is always lmt_args2, so missing or undeparted years
                            // count as zero. With Syear 10, grade 4 and lmt_args2 3, years 6, 5
                            // and 4 are read; rates of 80 and 70 in years 6 and 5 give (150 / 3) =
                            // 50.
                            int start = root.Syear - conf.StudentKinds[cond.lmt_args1].grade;
                            for(int i = start; i > start - cond.lmt_args2; i--)
                            {
                                data = student_mgr.GetData(cond.lmt_args1, i);
                                if (data != null && data.Depart > 0)
                                {
                                    sum += data.NfreeRate;
                                }
                            }
                            // The float average is cut down to an int by the cast, not rounded.
                            rate = (int)(sum / cond.lmt_args2);
                        }
                    }
                    return rate;
                }
                case CondType.平均升学率:
                {
                    int rate = 0;
                    if (student_mgr.Datas.ContainsKey(cond.lmt_args1))
                    {
                        if (cond.lmt_args2 > 0)
                        {
                            StudentData data;
                            float sum = 0;
                            // Uses the same year window and fixed divisor as the employment
                            // average, applied to UpRate.
                            int start = root.Syear - conf.StudentKinds[cond.lmt_args1].grade;
                            for(int i = start; i > start - cond.lmt_args2; i--)
                            {
                                data = student_mgr.GetData(cond.lmt_args1, i);
                                if (data != null && data.Depart > 0)
                                {
                                    sum += data.UpRate;
                                }
                            }
                            rate = (int)(sum / cond.lmt_args2);
                        }
                    }
                    return rate;
                }
                case CondType.平均平均工资:
                {
                    int wage = 0;
                    if (student_mgr.Datas.ContainsKey(cond.lmt_args1))
                    {
                        if (cond.lmt_args2 > 0)
                        {
                            StudentData data;
                            float sum = 0;
                            // Uses the same year window and fixed divisor, applied to AvgWage. The
                            // result is truncated to an int.
                            int start = root.Syear - conf.StudentKinds[cond.lmt_args1].grade;
                            for(int i = start; i > start - cond.lmt_args2; i--)
                            {
                                data = student_mgr.GetData(cond.lmt_args1, i);
                                if (data != null && data.Depart > 0)
                                {
                                    sum += data.AvgWage;
                                }
                            }
                            wage = (int)(sum / cond.lmt_args2);
                        }
                    }
                    return wage;
                }
                case CondType.连续就业率:
                {
                    int count = 0;
                    if (student_mgr.Datas.ContainsKey(cond.lmt_args1))
                    {
                        StudentData data;
                        // Counts a streak going back from the current year down to year 1. Years
                        // with no departed group are skipped without ending the streak. The first
                        // departed group below lmt_args2 ends it. Rates by year of 90, none, 85
                        // and 60 against a threshold of 80 give 2.
                        for (int i = root.Syear; i > 0; i--)
                        {
                            data = student_mgr.GetData(cond.lmt_args1, i);
                            if (data != null && data.Depart > 0)
                            {
                                if (data.NfreeRate >= cond.lmt_args2)
                                {
                                    count ++;
                                }
                                else break;
                            }
                        }
                    }
                    return count;
                }
                case CondType.连续升学率:
                {
                    int count = 0;
                    if (student_mgr.Datas.ContainsKey(cond.lmt_args1))
                    {
                        StudentData data;
                        // Uses the same streak rule as above, tested on UpRate.
                        for (int i = root.Syear; i > 0; i--)
                        {
                            data = student_mgr.GetData(cond.lmt_args1, i);
                            if (data != null && data.Depart > 0)
                            {
                                if (data.UpRate >= cond.lmt_args2)
                                {
                                    count ++;
                                }
                                else break;
                            }
                        }
                    }
                    return count;
                }
                case CondType.连续平均工资:
                {
                    int count = 0;
                    if (student_mgr.Datas.ContainsKey(cond.lmt_args1))
                    {
                        StudentData data;
                        // Uses the same streak rule, tested on AvgWage against lmt_args2.
                        for (int i = root.Syear; i > 0; i--)
                        {
                            data = student_mgr.GetData(cond.lmt_args1, i);
                            if (data != null && data.Depart > 0)
                            {
                                if (data.AvgWage >= cond.lmt_args2)
                                {
                                    count ++;
                                }
                                else break;
                            }
                        }
                    }
                    return count;
                }
                default : break;
            }
            return 0;
        }

        public int CondValue(Value1_IDType type)
        {
            // This overload reads the college's own level, 声望 and 名声 values. Any other type gives
            // 0.
            switch(type)
            {
                case Value1_IDType.等级: return attr.Level.Value;
                case Value1_IDType.声望: return attr.Impact.Value;
                case Value1_IDType.名声: return attr.Repute.Value;
            }
            return 0;
        }

        /// <summary>
        /// 处理退休
        /// </summary>
        public List<TeacherNpc> HandleRet()
        {
            ProjectData proj;
            List<TeacherNpc> result = new List<TeacherNpc>();
            // Teachers whose age is at least the configured TeacherRetAge retire.
            int retAge = ConfManager.Instance.GetConstInt("TeacherRetAge");
            foreach (TeacherNpc npc in teacher_mgr.Npcs.Datas.Values)
            {
                if (npc.Age < retAge)
                    continue;
                // A retiring teacher's project, if any, is paused with the NoTeacher reason before
                // the teacher is removed, so the project doesn't keep running without a leader.
                proj = teacher_mgr.GetProj(npc);
                if (proj != null)
                {
                    proj.Pause(ProjectPause.NoTeacher);
                }
                result.Add(npc);
            }

            // Removal happens in one batch after the scan, so the collection being enumerated is
            // not changed during the loop.
            if (result.Count > 0)
            {teacher_mgr.Npcs.RemoveNpcs(result);}

            // Returns the retired teachers, or an empty list if nobody retired, so the caller can
            // report them.
            return result;
        }

        public bool CanEnroll(int kind)
        {
            // No kind of student can be enrolled until the building is in the Normal state.
            if (build.State != BuildState.Normal)
                return false;
        
            // After that check, the college's current level must carry a positive flag for this
            // student kind in its level configuration.
            return ConfManager.Instance.CollegeLevels[attr.Level.Value].GetFlag(kind) > 0;
        }

        public bool CanDepart(int kind)
        {
            // A kind can depart when a group exists at that kind's final grade, which is the
            // kind's configured grade count.
            StudentData st = student_mgr.GetDataEx(kind, ConfManager.Instance.StudentKinds[kind].grade);
            return st != null;
        }

        /// <summary>
        /// 计算文章总数
        /// </summary>
        public int TotalArticle()
        {
            // Plain count of all articles, with no level weighting, unlike ArticleScore.
            int sum = 0;
            foreach(var val in article.Datas)
            {
                sum += val.Value;
            }
            return sum;
        }

        /// <summary>
        /// 专利总数
        /// </summary>
        public int TotalPatent()
        { 
            int sum = 0;
            // Sums the Count of every patent entry, regardless of level.
            foreach(PatentData data in patent_mgr.Datas.Values)
            {
                sum += data.Count;
            }
            return sum;
        }

        /// <summary>
        /// 奖项总数
        /// </summary>
        public int TotalAwards()
        {
            int sum = 0;
            // Plain count of all awards, with no level weighting, unlike AwardsScore.
            foreach(var val in awards.Datas)
            {
                sum += val.Value;
            }
            return sum;
        }

        /// <summary>
        /// 是否是合理的教师数量
        /// </summary>
        public bool TeacherEnough()
        {
            StudentData data;
            int pow = 0; 
            // 当前年份
            int syear = root.Syear;
            ConfManager conf = ConfManager.Instance;

            // Each kind's capacity comes from MaxTeach for that kind. A single group of that kind
            // with more students than the capacity makes the answer false. Groups are found by
            // year key, the current year plus the grade's year offset.
            foreach(StudentKind kind in conf.StudentKinds.Values)
            {
                pow = teacher_mgr.MaxTeach(kind.kind);
                foreach(StudentGrade grade in conf.StudentGrades[kind.kind].Values)
                {
                    data = student_mgr.GetData(kind.kind, syear + grade.year);
                    if (data != null && data.GetCount() > pow)
                    {
                        return false;
                    }
                }
            }
            // True also when there are no student groups at all.
            return true;
        }

        /// <summary>
        /// 教师是否足够
        /// </summary>
        /// <returns> 返回负载过高的年级列表 </returns>
        public List<int> TeacherEnough(int kind)
        {
            StudentData data;
            int year = root.Syear;
            List<int> result = new List<int>();
            ConfManager conf = ConfManager.Instance;
            // Uses the same capacity and year-key rule as the overload without arguments, but
            // collects the grade numbers over capacity instead of stopping. An empty list means
            // the teachers are enough.
            int pow = teacher_mgr.MaxTeach(kind);
            foreach(StudentGrade grade in conf.StudentGrades[kind].Values)
            {
                data = student_mgr.GetData(kind, year + grade.year);
                if (data != null && data.GetCount() > pow)
                {
                    result.Add(grade.grade);
                }
            }
            return result;
        }

        /// <summary>
        /// 计算补贴
        /// </summary>
        /// <param name="level">补贴等级</param>
        /// <param name="count">学生人数</param>
        public float CalcStbonus(int level, int count)
        {
            ConfManager conf = ConfManager.Instance;
            int cLevel = attr.Level.Value;
            // Returns 0 when the college's level has no entry for this bonus level or when no
            // students are counted.
            if (conf.StbonusLevels[cLevel].ContainsKey(level) == false || count == 0)
            {
                return 0;
            }
            float power = conf.StbonusLevels[cLevel][level].power * count;
            // Divides the bonus by the total number of students. With a configured power of 2, a
            // count of 50 and 1000 students in total, the result is 2 × 50 / 1000 = 0.1.
            power /= student_mgr.GetCount();
            return power;
        }

        public void GiveStbonus(int level, int count)
        {
            ConfManager conf = ConfManager.Instance;
            int cLevel = attr.Level.Value;
            // Stops early on the same checks as CalcStbonus, before any money is spent.
            if (conf.StbonusLevels[cLevel].ContainsKey(level) == false || count == 0)
            {
                return;
            }
            StudentData data;
            int year = root.Syear;
            float power = conf.StbonusLevels[cLevel][level].power * count;
            // The per-group amount is computed just as CalcStbonus does it. Every eligible group
            // later gets this same amount.
            power /= student_mgr.GetCount();
            // Deducts level × count from school money, for example 150 for level 3 and 50
            // students. The bonus level number itself serves as the cost per student.
            root.Attr.Money.Change(-level * count);
            foreach(StudentKind kind in conf.StudentKinds.Values)
            {
                // 计算补贴
                foreach(StudentGrade grade in conf.StudentGrades[kind.kind].Values)
                {
                    data = student_mgr.GetData(kind.kind, year + grade.year);
                    // Only groups that have not departed (Depart <= 0) and that still hold
                    // students receive the power. Groups are found by year key, as in
                    // TeacherEnough.
                    if (data != null && data.Depart <= 0 && data.ExistStu())
                    {
                        data.Attr.Power += power;               
                    }
                }
            }  
        }

        protected override void Load()
        {
            // Every child must be initialised before the patent rebuild below, which reads
            // project_mgr and writes into patent_mgr.
            attr.Init();
            build.Init();
            article.Init();
            awards.Init();
            enroll_mgr.Init();
            cbuild_mgr.Init();
            patent_mgr.Init();
            electiv_mgr.Init();
            subject_mgr.Init();
            project_mgr.Init();
            recruit_mgr.Init();
            student_mgr.Init();
            teacher_mgr.Init();

            // 载入专利数据
            ProjectItem item;
            ConfManager conf = ConfManager.Instance;
            // Rebuilds patent entries from finished projects. An award key k with k / 100 equal to
            // the 专利 value adds an entry to patent data k % 100, keyed by the project item's id
            // and the finish time.
            foreach(ProjectData data in project_mgr.Datas.Values)
            {
                if (data.State == ProjectState.Over)
                {
                    item = conf.ProjectItem1s[data.Ident];
                    foreach(var val in item.award)
                    {
                        if (val.Key/100 == (int)ProjectAward.专利)
                        {
                            patent_mgr.GetData(val.Key%100).Append(item.id, data.Otime);
                        }
                    }
                }
            }
        }

        protected override void Create()
        {
            // Uses the same start-up order as Load, but without the patent rebuild, since no
            // project has finished yet.
            attr.Init();
            build.Init();
            article.Init();
            awards.Init();
            enroll_mgr.Init();
            cbuild_mgr.Init();
            patent_mgr.Init();
            electiv_mgr.Init();
            subject_mgr.Init();
            project_mgr.Init();
            recruit_mgr.Init();
            student_mgr.Init();
            teacher_mgr.Init();
        }

        protected override void DayHandle()
        {
            ConfManager conf = ConfManager.Instance;
            // Colleges with no ProjectPrizes entry for their ident never roll for awards.
            if (conf.ProjectPrizes.ContainsKey(attr.Ident)==false)
            {
                return;
            }
            int pow;
            ProjectData proj;
            ProjectItem item;
            AwardsItem awd;
            int year = root.TimeMgr.CurrentYear;
            // The current time puts the year part above 10000 and a within-year part below it.
            // proj.Otime is split the same way below, so days are compared against days.
            int day = root.TimeMgr.CurrentTime%10000;
            foreach(var val in conf.ProjectPrizes[attr.Ident])
            {
                awd = conf.AwardsItem1s[val.Key];
                // An award item is rolled only in years divisible by its `times` and only on its
                // configured day.
                if (year % awd.times == 0 && day == awd.time)
                {
                    pow = 0;
                    item = null;
                    foreach(ProjectPrize prize in val.Value)
                    {
                        proj = project_mgr.GetData(prize.proj_id);
                        // Only finished projects that have a master teacher can add to the chance.
                        if (proj != null && proj.State == ProjectState.Over && proj.MasterNpc != null)
                        {           
                            if (day > proj.Otime % 10000)
                            {

                                // A project finished on an earlier day of the year must be less
                                // than `times` years old. Otherwise it may be exactly `times`
                                // years old. With times 2, year 10 and day 601: a finish at year
                                // 8, day 801 qualifies (2 <= 2), while year 8, day 301 does not (2
                                // < 2 fails).
                                if ((year - proj.Otime/10000) < awd.times)
                                {

                                    pow += prize.rate;
                                    // Each qualifying project adds its prize rate to the chance.
                                    // The credited item is the one with the highest configured
                                    // point.
                                    if (item == null || item.point < conf.ProjectItem1s[proj.Ident].point)
                                        item = conf.ProjectItem1s[proj.Ident];
                                }
                            }
                            else if((year - proj.Otime/10000) <= awd.times)
                            {
                                pow += prize.rate;
                                if (item == null || item.point < conf.ProjectItem1s[proj.Ident].point)
                                    item = conf.ProjectItem1s[proj.Ident];
                            }
                        }
                    }
                    // `item` is set whenever a rate is added, so it is non-null whenever this roll
                    // can rest on a positive chance. On success the award count grows by one and
                    // the school is told which item won which award.
                    if (CommonTool.Random(0, 100) < pow)
                    {
                        awards.Append(awd.id, 1);
                        root.DoProjectPrize(item.id, awd.id);
                    }
                }
            }
        }

        protected override void MonthHandle()
        {
            // 检查教师数量是否合理
            if (root.Attr.Teach != TeachState.停课)
            {
                if (TeacherEnough() == false)
                {
                    // The notice text is a format string filled with the college's localized name
                    // from its configuration.
                    CollegeItem item = ConfManager.Instance.CollegeItems[attr.Ident];
                    //教师数量不充足, 影响学生
                    string content = string.Format(DescribeTool.GetShowDesc("TeacherNotEnough"),
                    LanguageTool.Get(item.name));
                    root.DoSchoolNotify(content);
                }
            }
        }

        // 状态发生变化
        private void OnStateChange(BuildState info)
        {
            // Only the switch to Normal does anything. Teachers are set up first, then the school
            // is told this college's building is finished.
            if (info == BuildState.Normal)
            {
                InitTeacher();
                root.DoCollegeBuild(attr.Ident);
            }
        }

        /// <summary>
        /// 初始化学者
        /// </summary>
        private void InitTeacher()
        {
            // Any existing teacher means setup has already happened. This keeps repeated Normal
            // transitions, for example after loading, from adding more teachers.
            if (teacher_mgr.GetCount() > 0)
            {
                // 重复初始化
                return;
            }

            Dictionary<int, int> dic = new Dictionary<int, int>();
            foreach(TeacherLevel level in ConfManager.Instance.TeacherLevels.Values)
            {
                // Levels with an init_count of 0 are skipped. Levels marked npc > 0 get individual
                // teacher NPCs, and all others are recorded as plain counts per level.
                if (level.init_count != 0)
                {
                    if (level.npc > 0)
                    {
                        teacher_mgr.Npcs.CreateNpcs(level.level, level.init_count);
                    }
                    else
                    {
                        dic[level.level] = level.init_count;
                    }
                }
            }
            // The teacher stats are replaced by the counts collected above, even when the
            // dictionary is empty, and then the school is told teachers changed.
            teacher_mgr.Stat.Reset(dic);
            root.DoTeacherChange();
        }


        /// <summary>
        /// Intentionally does nothing. The child storages created in the constructor hold this
        /// college's data.
        /// </summary>
        public override void Reset()
        {
        }

        /// <summary>
        /// Reads nothing from the table.
        /// </summary>
        protected override void Init(Hashtable table)
        {
        }

        protected override Hashtable Pack()
        {
            // Returns null, so this object adds nothing of its own when packed.
            return null;
        }
    }
}
