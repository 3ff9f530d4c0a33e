/*
 * Keeps a school simulation's saved state: patents grouped by level, research projects, action
 * records, the pool of teacher recruits, and the school's core attributes. Each class loads its
 * fields in Init(Hashtable), writes them in Pack, and calls Save(false) after any change, while
 * DayHandle and MonthHandle do the timed work. School money moves through root.Attr.Money, and its
 * change handler in SchoolAttr saves and calls DoMoneyWarning. When a project finishes,
 * AwardHandle adds patents to the PatentData that PatentMgr keeps for each level, and those
 * patents then expire daily and pay dividends monthly.
 */
using SchoolMaster.Base;
using SchoolMaster.Conf;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SchoolMaster.Data {
    //专利数据
    public class PatentData : StorageData {
        /// <summary>
        /// Patent level used as the key into ConfManager.PatentLevels for scores, donation gains,
        /// empower fees and dividend ranges.
        /// </summary>
        private int level;
        /// <summary>
        /// Dividend total worked out by the last MonthHandle; Append(id, time) and Reset set it
        /// back to zero.
        /// </summary>
        private long money;
        /// <summary>
        /// Patent id to expiry time, in the same units as TimeMgr.CurrentTime; Append adds
        /// PatentExpiryYear scaled by 10000 to the start time.
        /// </summary>
        private Dictionary<int, int> times;
        /// <summary>
        /// Patent id to PatentStat stored as int; Append fills it with the same keys as times.
        /// </summary>
        private Dictionary<int, int> oprts;

        public int Level { get { return this.level; } }
        /// <summary>
        /// Counts every patent in any state, so expired and donated patents still add to
        /// PatentMgr.Score.
        /// </summary>
        public int Count { get { return this.oprts.Count; } }
        public long Money { get { return this.money; } }
        public Dictionary<int, int> Times { get { return this.times; } }
        public Dictionary<int, int> Oprts { get { return this.oprts; } }

        //构造函数
        public PatentData(SchoolData school, string root, int level) : base(school, root) {
            this.money = 0L;
            this.level = level;
            this.times = new Dictionary<int, int>();
            this.oprts = new Dictionary<int, int>();
        }

        //获取没捐赠的专利数
        public int Ncount() {
            // Walks every entry and counts only those still in None, the only state Donate and
            // Empower accept.
            var n = 0;
            foreach (var kv in this.oprts)
                if (kv.Value == (int)PatentStat.None) ++n;
            return n;
        }

        //获取过期的专利数
        public int Ocount() {
            // Counts patents that DayHandle or Append(id, time) has marked Expiry.
            var n = 0;
            foreach (var kv in this.oprts)
                if (kv.Value == (int)PatentStat.Expiry) ++n;
            return n;
        }

        //获取增产的专利数
        public int Ecount() {
            // Counts empowered patents; these are the ones MonthHandle pays dividends on.
            var n = 0;
            foreach (var kv in this.oprts)
                if (kv.Value == (int)PatentStat.Empower) ++n;
            return n;
        }

        //获取捐赠的专利数
        public int Dcount() {
            // Counts patents in the Donate state.
            var n = 0;
            foreach (var kv in this.oprts)
                if (kv.Value == (int)PatentStat.Donate) ++n;
            return n;
        }

        //随机一个未操作的专利ID
        public int Nrandom() {
            // Collects the ids of patents in None, then picks one at random.
            var n = new List<int>();
            foreach (var kv in this.oprts)
                if (kv.Value == (int)PatentStat.None) n.Add(kv.Key);
            // Returns -1 when no patent is in None, so callers must check for it before using the
            // id.
            if (n.Count == 0) return -1;
            return n[CommonTool.Random(0, n.Count)];
        }

        //增加时间
        public void Append(int id) {
            //已经存在
            if (this.times.ContainsKey(id)) return;
            //基础信息
            var time = this.root.TimeMgr.CurrentTime + ConfManager.Instance.GetConstInt("PatentExpiryYear") * 10000;
            // Expiry is the current time plus the configured years scaled by 10000; a duplicate id
            // returned above keeps its first expiry.
            this.times[id] = time;
            // This overload always starts the patent in state 0 and leaves money alone, unlike the
            // overload below.
            this.oprts[id] = 0;
            this.Save(false);
        }

        //增加时间
        public void Append(int id, int time) {
            //已经存在
            if (this.times.ContainsKey(id)) return;
            //清理分红
            this.money = 0;
            //基础信息
            time += ConfManager.Instance.GetConstInt("PatentExpiryYear") * 10000;
            // Expiry counts from the given start time, and money was zeroed just above. If that
            // expiry has already passed, the patent starts as Expiry and can never be donated or
            // empowered.
            this.times[id] = time;
            if (time <= this.root.TimeMgr.CurrentTime)
                this.oprts[id] = (int)PatentStat.Expiry;
            else this.oprts[id] = (int)PatentStat.None;
            this.Save(false);
        }

        //捐赠
        public bool Donate(int id) {
            // An unknown id fails with false before any state or money is touched.
            if (!this.oprts.ContainsKey(id)) return false;

            //判断是否可以捐献
            if (this.oprts[id] != (int)PatentStat.None) return false;

            //捐献
            this.oprts[id] = (int)PatentStat.Donate;

            //增加基础属性
            var conf = ConfManager.Instance.PatentLevels[this.level];
            // Donation gains come from this level's config and are applied directly to the
            // school's Cfeel and Repute.
            this.root.Attr.Cfeel.Change(conf.donate_cfeel);
            this.root.Attr.Repute.Change(conf.donate_repute);

            //保存
            this.Save(false);
            return true;
        }

        //增产
        public bool Empower(int id) {
            //不存在
            if (!this.oprts.ContainsKey(id)) return false;

            // Uses the same None-only guard as Donate, so a patent can be donated or empowered but
            // never both.
            if (this.oprts[id] != (int)PatentStat.None) return false;

            //增产
            this.oprts[id] = (int)PatentStat.Empower;

            //扣市场费用
            var conf = ConfManager.Instance.PatentLevels[this.level];
            // empower_fee goes to Money.Change as configured, with no Check first, so the sign in
            // the config decides whether money goes down.
            this.root.Attr.Money.Change(conf.empower_fee);

            //保存
            this.Save(false);
            return true;
        }

        //天处理
        protected override void DayHandle() {
            var dirty = false;
            var time = this.root.TimeMgr.CurrentTime;
            // Every patent whose expiry is at or before now is set to Expiry, whatever its state,
            // including donated and empowered ones. Once any patent has expired, dirty is true
            // every day, so a save runs daily.
            foreach (var kv in this.times) {
                if (kv.Value > time) continue;
                dirty = true;
                this.oprts[kv.Key] = (int)PatentStat.Expiry;
            }
            if (dirty) this.Save(false);
        }

        //月处理
        protected override void MonthHandle() {
            //分红统计
            var money = 0L;
            // The dividend is rebuilt from zero each month. Each Empower patent adds a random
            // amount from share_dw to share_up inclusive (the +1 makes the top value possible).
            // For example, 3 empowered patents with shares 10..20 give 30..60.
            var conf = ConfManager.Instance.PatentLevels[this.level];
            foreach (var kv in this.oprts) {
                if (kv.Value != (int)PatentStat.Empower) continue;
                money += CommonTool.Random(conf.share_dw, conf.share_up + 1);
            }
            //保存分红
            if (this.money != money) {
                // The amount is only stored here; PatentMgr.GetLastshr reads it, and the school's
                // money is not changed.
                this.money = money;
                this.Save(false);
            }
        }

        #region "StorageData"
        //重置
        public override void Reset() {
            // Level is kept because it fixes which config this record uses.
            this.money = 0;
            this.times.Clear();
            this.oprts.Clear();
        }

        //初始化数据
        protected override void Init(Hashtable table) {
            // Level is read back from the table too, replacing the value passed to the
            // constructor.
            DataParseTool.Parse(table, "level", ref this.level);
            DataParseTool.Parse(table, "money", ref this.money);
            DataParseTool.Parse(table, "times", this.times);
            DataParseTool.Parse(table, "oprts", this.oprts);
        }

        //数据打包
        protected override Hashtable Pack() {
            // Both dictionaries are encoded with DataCodeTool so that Init can parse them back.
            return new Hashtable {
                { "level", this.level },
                { "money", this.money },
                { "times", DataCodeTool.Encode(this.times) },
                { "oprts", DataCodeTool.Encode(this.oprts) },
            };
        }
        #endregion
    }

    //专利管理
    public class PatentMgr : StorageMgrEx<PatentData> {
        private CollegeData colg;

        public int Score {
            get {
                // Adds each level's config score times the number of patents at that level. For
                // example, a score of 5 with 4 patents plus a score of 10 with 1 patent gives 30.
                var score = 0;
                var confMgr = ConfManager.Instance;
                foreach (var tmp in this.datas.Values) {
                    var conf = confMgr.PatentLevels[tmp.Level];
                    score += conf.score * tmp.Count;
                }
                return score;
            }
        }
        public CollegeData Colg { get { return this.colg; } }

        //构造
        public PatentMgr(SchoolData school, string root, CollegeData colg) : base(school, root) {
            this.colg = colg;
        }

        //获取上次分红
        public long GetLastshr() {
            // Adds up the last monthly dividend of every level.
            var res = 0L;
            foreach (var tmp in this.datas.Values) res += tmp.Money;
            return res;
        }

        #region "StorageMgr"
        //加载数据列表
        protected override void Load() {
            //专利数据
            PatentData data;
            // Makes one PatentData per configured level, keyed by level in datas, which is where
            // AwardHandle finds it through GetData(level). The storage key is the manager key plus
            // the level.
            foreach (var conf in ConfManager.Instance.PatentLevels.Values) {
                //创建数据
                data = new PatentData(this.root, this.key + conf.level.ToString(), conf.level);
                this.datas[conf.level] = data;
                data.Init();
            }
        }

        //创建数据列表
        protected override void Create() {
            //专利数据
            PatentData data;
            // Same as Load; each record's own Init handles loading versus creating.
            foreach (var conf in ConfManager.Instance.PatentLevels.Values) {
                //创建数据
                data = new PatentData(this.root, this.key + conf.level.ToString(), conf.level);
                this.datas[conf.level] = data;
                data.Init();
            }
        }
        #endregion
    }

    //项目管理
    public class ProjectData : StorageData {
        /// <summary>
        /// College whose teachers and campus buildings drive this project's daily progress.
        /// </summary>
        private CollegeData colg;
        private int ident;
        /// <summary>
        /// Funding granted by application; a value above zero marks an application project
        /// (IsApply) and stops Pause from refunding.
        /// </summary>
        private long apply;
        /// <summary>
        /// Lead teacher id; -1 means none, and then DayHandle adds no progress.
        /// </summary>
        private int master;
        /// <summary>
        /// Progress toward ProjectItem1s[ident].point, kept at that value once the project
        /// finishes.
        /// </summary>
        private float point;
        /// <summary>
        /// Budget left; AddPoint draws it down at the config rate per point of progress.
        /// </summary>
        private long rest;
        /// <summary>
        /// Time the project finished; it stays 0 until then.
        /// </summary>
        private int otime;
        private ProjectState state;

        public CollegeData Colg { get { return this.colg; } }
        public int Ident { get { return this.ident; } }
        public long Apply { get { return this.apply; } }
        public int Master { get { return this.master; } }
        public float Point { get { return this.point; } }
        public long Rest { get { return this.rest; } }
        public int Otime { get { return this.otime; } }
        public ProjectState State { get { return this.state; } }
        /// <summary>
        /// Percentage of the configured points; for example, 30 of 120 points gives 25.
        /// </summary>
        public float Progress { get { return point * 100f / ConfManager.Instance.ProjectItem1s[this.ident].point; } }

        public TeacherNpc MasterNpc { get { return this.colg.TeacherMgr.Npcs.GetData(this.master); } }

        public ProjectData(SchoolData school, string root, CollegeData colg, int ident) : base(school, root) {
            this.colg = colg;
            this.ident = ident;
            this.apply = 0L;
            this.master = -1;
            this.point = 0;
            this.rest = 0L;
            this.otime = 0;
            this.state = ProjectState.Going;
        }

        /// <summary>
        /// The budget comes from the caller, and ProjectMgr.Start passes the config fund.
        /// </summary>
        public void Start(int master, long apply, long money) {
            this.apply = apply;
            this.master = master;
            this.rest = money;
            this.state = ProjectState.Going;
            this.Save(false);
        }

        //继续项目
        public ConfigType.ErrorCode Conti(int master) {
            // CanConti makes sure the project is paused and the school can pay the missing budget
            // before anything changes.
            var ecode = this.CanConti();
            if (ecode != ConfigType.ErrorCode.正确) return ecode;
            var need = this.NeedMoney();
            this.master = master;
            // The budget is topped up by exactly NeedMoney, and the same amount is taken from
            // school money.
            this.rest += need;
            this.state = ProjectState.Going;
            this.root.Attr.Money.Change(-need);
            this.Save(false);
            return ecode;
        }

        //暂停项目
        public void Pause(ProjectPause reason) {
            //项目申请而且没进度的时候才返回余额
            if (this.apply == 0) {
                // The leftover budget goes back to the school only when apply is zero; application
                // projects keep their rest while paused.
                this.root.Attr.Money.Change(this.rest);
                this.rest = 0L;
            }
            // With master at -1, GetTchDatas skips this project and DayHandle adds no progress.
            this.master = -1;
            this.state = ProjectState.Pause;
            this.Save(false);
            // Only pauses for a reason other than Active notify the school, for example NoMoney
            // from AddPoint.
            if (reason != ProjectPause.Active)
                this.root.DoProjectPause(this.ident, reason);
        }

        //是否是申请类项目
        public bool IsApply() {
            return this.apply > 0L;
        }

        //还需要多少预算
        public long NeedMoney() {
            var iconf = ConfManager.Instance.ProjectItem1s[this.ident];
            // Cost of the points still needed, rounded up, minus the budget on hand, and never
            // below zero. For example, rate 2.5, total 100, point 40 and rest 100 give ceil(150) -
            // 100 = 50.
            var need = Mathf.CeilToInt(iconf.rate * (iconf.point - this.point)) - this.rest;
            return need < 0 ? 0 : need;
        }

        //增加项目进度
        public void AddPoint(int point, float rate = 0) {
            //计算刷新费用
            var confItem = ConfManager.Instance.ProjectItem1s[this.ident];
            // When fewer points remain than are being added, only the remaining points are
            // charged, rounded up; otherwise the full added points are charged at the rate.
            if ((confItem.point - this.point) < point)
                this.rest -= Mathf.CeilToInt((confItem.point - this.point) * confItem.rate);
            else this.rest -= point * confItem.rate;
            //按比例计算额外加速
            this.point += point + point * rate / 100;
            //判断完成
            if (this.point >= confItem.point) {
                //处理完成
                this.AwardHandle(confItem);
                //余额直接归还校长
                this.root.Attr.Money.Change(this.rest);
                this.rest = 0L;
                this.point = confItem.point;
                this.state = ProjectState.Over;
                this.otime = root.TimeMgr.CurrentTime;
                this.root.DoProjectOver(this.ident);
                this.Save(false);
                return;
            }
            //判断经费
            if (this.rest <= 0) {
                // rest can go below zero when the charge is larger than the budget, so it is
                // clamped before Pause, which also saves.
                this.rest = 0L;
                this.Pause(ProjectPause.NoMoney);
                return;
            }
            this.Save(false);
        }

        //计算是否可以继续项目
        public ConfigType.ErrorCode CanConti() {
            // Only a paused project can continue, and Check(-need) tests the same amount that
            // Conti later passes to Change.
            if (this.state != ProjectState.Pause)
                return ConfigType.ErrorCode.不能继续;
            var need = this.NeedMoney();
            if (!this.root.Attr.Money.Check(-need))
                return ConfigType.ErrorCode.货币不够;
            return ConfigType.ErrorCode.正确;
        }

        #region "StorageData"
        //天处理
        protected override void DayHandle() {
            //不处于进行中
            if (this.state != ProjectState.Going)
                return;
            //获取骨干
            var master = this.colg.TeacherMgr.Npcs.GetData(this.master);
            //如果项目没有骨干
            if (master == null) return;
            //获取相关项目加成
            var rate = 0;
            // rate is a bonus percent built from the lead teacher's skill and the campus buildings
            // whose kind matches this project's kind.
            var confMgr = ConfManager.Instance;
            var confItem = confMgr.ProjectItem1s[this.ident];
            //检查骨干的额外加成
            TeacherSkill skill;
            // The skill can be -1 or missing from the config (RandomSkill returns -1), so it is
            // looked up only when present.
            if (confMgr.TeacherSkill1s.ContainsKey(master.Skill)) {
                skill = confMgr.TeacherSkill1s[master.Skill];
                if (skill.project_kind == confItem.kind)
                    rate += skill.project_rate;
            }
            //检查校园建设的额外加成
            CbuildLevel lconf;
            // Every building level found in the config whose project_kind matches adds its
            // project_rate; levels missing from the config are skipped. The total then goes to
            // AddPoint together with the teacher's Point.
            foreach (var cbuild in this.colg.CbuildMgr.Datas.Values) {
                if (!confMgr.CbuildLevels[cbuild.Ident].ContainsKey(cbuild.Level)) continue;
                lconf = confMgr.CbuildLevels[cbuild.Ident][cbuild.Level];
                if (lconf.project_kind != confItem.kind) continue;
                rate += lconf.project_rate;
            }
            //增加进度
            this.AddPoint(master.Point, rate);
        }

        //奖励
        private void AwardHandle(ProjectItem conf) {
            // The hundreds of an award key select the award type, and the remainder is the target;
            // for example, key 203 gives type 2 and target 3.
            foreach (var tmp in conf.award) {
                switch ((ProjectAward)(tmp.Key / 100)) {
                    //文章
                    case ProjectAward.文章:
                        // For an article award, the remainder and the award value go straight to
                        // the college's Article.
                        this.colg.Article.Append(tmp.Key % 100, tmp.Value);
                        break;
                    //专利
                    case ProjectAward.专利:
                        // For a patent award, the remainder is a patent level, and the project id
                        // becomes the patent id; Append ignores an id that is already there.
                        var data = this.colg.PatentMgr.GetData(tmp.Key % 100);
                        data.Append(conf.id);
                        break;
                }
            }
        }

        //重置
        public override void Reset() {
            // ident is kept because the storage key and the config lookups depend on it.
            this.apply = 0L;
            this.master = -1;
            this.point = 0;
            this.rest = 0L;
            this.otime = 0;
            this.state = ProjectState.Going;
        }

        //初始化数据
        protected override void Init(Hashtable table) {
            // The state is read as an int and cast back, matching the (int) cast in Pack.
            var state = 0;
            DataParseTool.Parse(table, "ident", ref this.ident);
            DataParseTool.Parse(table, "apply", ref this.apply);
            DataParseTool.Parse(table, "master", ref this.master);
            DataParseTool.Parse(table, "point", ref this.point);
            DataParseTool.Parse(table, "rest", ref this.rest);
            DataParseTool.Parse(table, "otime", ref this.otime);
            DataParseTool.Parse(table, "state", ref state);
            this.state = (ProjectState)state;
        }

        //数据打包
        protected override Hashtable Pack() {
            return new Hashtable {
                { "ident", this.ident },
                { "apply", this.apply },
                { "master", this.master },
                { "point", this.point },
                { "rest", this.rest },
                { "otime", this.otime },
                { "state", (int)this.state },
            };
        }
        #endregion
    }

    //项目管理
    public class ProjectMgr : StorageMgrEx<ProjectData> {
        private CollegeData colg;

        public int Score {
            get {
                var score = 0;
                var confMgr = ConfManager.Instance;
                foreach (var tmp in this.datas.Values) {
                    // Only finished projects count, each adding its project level's score.
                    if (tmp.State != ProjectState.Over) continue;
                    var conf = confMgr.ProjectItem1s[tmp.Ident];
                    score += confMgr.ProjectLevels[conf.level].score;
                }
                return score;
            }
        }
        public CollegeData Colg { get { return this.colg; } }

        //构造
        public ProjectMgr(SchoolData school, string root, CollegeData colg) : base(school, root) {
            this.colg = colg;
        }

        //开始项目
        public ConfigType.ErrorCode Start(int id, int master, long apply) {
            //检查是否能开始
            var ecode = this.CanStart(id);
            // CanStart rejects duplicates, missing configs and a lack of money for the full fund.
            if (ecode != ConfigType.ErrorCode.正确) return ecode;
            //读取配置
            var conf = ConfManager.Instance.ProjectItem1s[id];
            //创建项目
            var proj = new ProjectData(this.root, this.key + id.ToString(), this.colg, id);
            //扣除经费
            this.root.Attr.Money.Change(apply - conf.fund);
            //开始项目
            proj.Start(master, apply, conf.fund);
            // Just above, school money changed by apply minus fund, so the grant offsets the fund;
            // apply 300 with fund 1000 gives -700. The project is stored under the same key
            // pattern that Load looks for.
            this.datas[id] = proj;
            //返回正确
            return ecode;
        }

        //检查是否可以开始项目
        public ConfigType.ErrorCode CanStart(int id) {
            //是否已经开始
            if (this.datas.ContainsKey(id))
                return ConfigType.ErrorCode.已经开始了;
            //获取配置
            var confMgr = ConfManager.Instance;
            // A missing config returns an error code instead of failing on the lookup below.
            if (!confMgr.ProjectItem1s.ContainsKey(id)) return ConfigType.ErrorCode.没有该配置;
            var conf = confMgr.ProjectItem1s[id];
            //判断启动经费
            if (!this.root.Attr.Money.Check(-conf.fund))
                return ConfigType.ErrorCode.货币不够;
            return ConfigType.ErrorCode.正确;
        }

        //获取申请经费
        public long GetApply(int id) {
            //获取配置
            var confMgr = ConfManager.Instance;
            // Returns 0 when the application table has no entry for the school's level or for the
            // project's level.
            var level = this.colg.Attr.Level.Value;
            if (!confMgr.ProjectApplys.ContainsKey(level)) return 0L;
            var iconf = confMgr.ProjectItem1s[id];
            var plevel = iconf.level;
            if (!confMgr.ProjectApplys[level].ContainsKey(plevel)) return 0L;
            var conf = confMgr.ProjectApplys[level][plevel];
            //随机浮动
            var fund = iconf.fund / 100;
            //计算游说影响
            var confC3 = this.root.CfeelCalc();
            var confC3ratio = 1f + confC3.apply_ratio / 10000f;
            // Fund divided by 100, times a random percent from min_rate to max_rate inclusive,
            // times 1 plus apply_ratio/10000. For example, fund 5000 gives 50; with rate 80 that
            // is 4000, and apply_ratio 500 makes it 4200. The result is cast to int.
            return (int)(fund * CommonTool.Random(conf.min_rate, conf.max_rate + 1) * confC3ratio);
        }

        //获取未开始的项目
        public List<ProjectItem> GetNStart() {
            //获取配置
            var ident = this.colg.Attr.Ident;
            var confMgr = ConfManager.Instance;
            var res = new List<ProjectItem>();
            // Returns an empty list when the college's ident has no project table.
            if (!confMgr.ProjectItem2s.ContainsKey(ident)) return res;
            SubjectData subj;
            ProjectData proj;
            //必修项目开始
            foreach (var conf in confMgr.ProjectItem2s[ident].Values) {
                //是否已经开始
                if (this.datas.ContainsKey(conf.id)) continue;
                //尝试判断自己需求的学科
                if (conf.need_subject > 0) {
                    // A need_subject above zero requires that subject to be Opened, and a
                    // need_project requires that project to be Over; otherwise the project is left
                    // out.
                    subj = this.colg.SubjectMgr.GetData(conf.need_subject);
                    if (subj == null || subj.State != SubjectState.Opened)
                        continue;
                }
                //尝试判断自己需求的项目
                if (conf.need_project > 0) {
                    proj = this.GetData(conf.need_project);
                    if (proj == null || proj.State != ProjectState.Over)
                        continue;
                }
                res.Add(conf);
            }
            return res;
        }

        //获取当前是骨干的老师
        public Dictionary<int, ProjectData> GetTchDatas() {
            var res = new Dictionary<int, ProjectData>();
            foreach (var proj in this.datas.Values) {
                // Finished projects and projects with no lead are skipped. The result is keyed by
                // teacher id, so a teacher who leads two projects maps to the one enumerated last.
                if (proj.State == ProjectState.Over) continue;
                if (proj.Master <= 0) continue;
                res[proj.Master] = proj;
            }
            return res;
        }

        #region "StorageMgr"
        //加载数据列表
        protected override void Load() {
            //自由项目数据
            var ident = this.colg.Attr.Ident;
            var confMgr = ConfManager.Instance;
            // Only projects whose storage key exists are loaded; Create adds nothing because
            // ProjectMgr.Start creates projects.
            if (!confMgr.ProjectItem2s.ContainsKey(ident)) return;
            var skey = string.Empty;
            ProjectData data;
            foreach (var conf in confMgr.ProjectItem2s[ident].Values) {
                //拼接key
                skey = this.key + conf.id.ToString();
                if (!this.root.StorageMgr.Contain(skey)) continue;
                //载入数据
                data = new ProjectData(this.root, skey, this.colg, conf.id);
                this.datas[conf.id] = data;
                data.Init();
            }
        }

        //创建数据列表
        protected override void Create() {
        }
        #endregion
    }

    //行动记录
    public class RecordMgr : StorageData {
        /// <summary>
        /// Two separate stores with their own suffixed keys; this record keeps no fields of its
        /// own, so Init and Reset do nothing.
        /// </summary>
        private StorageDict thing;
        private StorageDict contest;

        //获取事件记录
        public StorageDict Thing { get { return this.thing; } }
        //获取竞赛记录
        public StorageDict Contest { get { return this.contest; } }

        public RecordMgr(SchoolData school, string root) : base(school, root) {
            this.thing = new StorageDict(school, this.key + "_thi");
            this.contest = new StorageDict(school, this.key + "_cont");
        }

        #region "StorageData"
        //加载数据
        protected override void Load() {
            // Load and Create both just initialise the two sub-stores.
            this.thing.Init();
            this.contest.Init();
        }

        //创建数据
        protected override void Create() {
            this.thing.Init();
            this.contest.Init();
        }

        //重置
        public override void Reset() {
        }

        //初始化数据
        protected override void Init(Hashtable table) {
        }

        //数据打包
        protected override Hashtable Pack() {
            return null;
        }
        #endregion
    }

    //引进管理
    public class RecruitMgr : StorageData {
        private CollegeData colg;
        /// <summary>
        /// Refresh permit: Create and each MonthHandle set it to 1, and DoRefresh sets it to 0;
        /// CanRefresh reads it.
        /// </summary>
        private StorageInt flag;
        /// <summary>
        /// Pool of candidate teachers, kept apart from the college's staff until RecruitNpc moves
        /// one over.
        /// </summary>
        private TeacherNpcs npcs;

        public CollegeData Colg { get { return this.colg; } }
        public StorageInt Flag { get { return this.flag; } }
        public TeacherNpcs Npcs { get { return this.npcs; } }

        public RecruitMgr(SchoolData school, string root, CollegeData colg) : base(school, root) {
            this.colg = colg;
            this.flag = new StorageInt(school, this.key + "_flag");
            this.npcs = new TeacherNpcs(school, this.key + "_npcs", this.colg);
        }

        //执行引进
        public ConfigType.ErrorCode DoRecruit(int kind) {
            // Only charges the kind's cost after a Check; a cost of zero or less is free. A kind
            // missing from RecruitKinds fails on this lookup.
            var conf = ConfManager.Instance.RecruitKinds[kind];
            if (conf.cost > 0) {
                if (!this.root.Attr.Money.Check(-conf.cost))
                    return ConfigType.ErrorCode.货币不够;
                this.root.Attr.Money.Change(-conf.cost);
            }
            return ConfigType.ErrorCode.正确;
        }

        //统计新员工
        public ConfigType.ErrorCode RecruitStat(int level, int count) {
            // Adds the hired count to the teacher stats for that level, then fires the
            // teacher-change and money-warning hooks.
            this.colg.TeacherMgr.Stat.Append(level, count);
            //处理改变
            this.root.DoTeacherChange();
            this.root.DoMoneyWarning();
            return ConfigType.ErrorCode.正确;
        }

        //引进员工
        public ConfigType.ErrorCode RecruitNpc(int id) {
            var npc = this.npcs.GetData(id);
            if (npc == null) return ConfigType.ErrorCode.没有该数据;
            //费用计算
            var conf = ConfManager.Instance.RecruitKinds[3];
            // Kind 3's cost works as a wage multiplier and is negated here. A configured -3 with
            // wage 100 gives cost 300, which Check and Change then subtract.
            var cost = npc.Wage * -conf.cost;
            if (!this.root.Attr.Money.Check(-cost))
                return ConfigType.ErrorCode.货币不够;
            this.root.Attr.Money.Change(-cost);
            // The candidate joins the college staff before leaving the pool, and the hooks fire as
            // in RecruitStat.
            this.colg.TeacherMgr.Npcs.AppendNpc(npc);
            this.npcs.RemoveNpc(id);
            this.root.DoTeacherChange();
            this.root.DoMoneyWarning();
            return ConfigType.ErrorCode.正确;
        }

        //刷新数据
        public void DoRefresh(bool ads) {
            // Clears the permit, empties the pool and fills it again; CanRefresh is not checked
            // here.
            this.flag.Value = 0;
            this.npcs.Reset();
            this.RandomNpcs(ads);
        }

        //可以刷新
        public bool CanRefresh() {
            return this.flag.Value != 0;
        }

        //随机名称
        public string RandomName() {
            var confMgr = ConfManager.Instance;
            var count = confMgr.TeacherNames.Count;
            // Returns an empty string when no names are configured.
            if (count == 0) return string.Empty;
            return confMgr.TeacherNames[CommonTool.Random(0, count)].name;
        }

        //随机工资
        public int RandomWage(int level) {
            var confMgr = ConfManager.Instance;
            var conf = confMgr.TeacherLevels[level];
            // Levels with no wage table use the base wage. Otherwise the wage is scaled by a
            // random ratio from min_ratio to max_ratio, picked by college level, and truncated to
            // int.
            if (!confMgr.TeacherWages.ContainsKey(level))
                return conf.wage;
            var wconf = confMgr.TeacherWages[level][this.colg.Attr.Level.Value];
            return (int)(conf.wage * CommonTool.Random(wconf.min_ratio, wconf.max_ratio));
        }

        //随机技能
        public int RandomSkill(bool ads) {
            var confMgr = ConfManager.Instance;
            var ident = this.colg.Attr.Ident;
            if (!confMgr.TeacherSkill2s.ContainsKey(ident)) return -1;
            //先随机总权重
            var weightSum = 0;
            var weightRandom = 0;
            var list = confMgr.TeacherSkill2s[ident];
            foreach (var tmp in list) {
                if (ads) weightSum += tmp.aweight;
                else weightSum += tmp.weight;
            }
            // Returns -1 when the total weight is zero, just as it does for a missing skill table.
            if (weightSum == 0) return -1;
            //根据权重，计算技能
            weightRandom = CommonTool.Random(0, weightSum);
            foreach (var tmp in list) {
                if (ads) {
                    if (weightRandom < tmp.aweight) return tmp.id;
                    weightRandom -= tmp.aweight;
                } else {
                    if (weightRandom < tmp.weight) return tmp.id;
                    weightRandom -= tmp.weight;
                }
            }
            return -1;
        }

        //刷新员工
        private void RandomNpcs(bool ads) {
            TeacherNpc npc;
            TeacherLevel lconf;
            var confMgr = ConfManager.Instance;
            var year = this.root.TimeMgr.CurrentYear;
            var conf = confMgr.RecruitKinds[3];
            // Makes conf.npc candidates from recruit kind 3. Level is picked from conf.level, and
            // the point range depends on ads. Birth is this year minus an age from min_age to
            // max_age inclusive.
            for (var i = 0; i < conf.npc; ++i) {
                npc = new TeacherNpc(this.root);
                npc.Name = this.RandomName();
                npc.Level = conf.level[CommonTool.Random(0, conf.level.Count)];
                npc.Skill = this.RandomSkill(ads);
                npc.Wage = this.RandomWage(npc.Level);
                lconf = confMgr.TeacherLevels[npc.Level];

                //根据广告不同处理
                if (ads) npc.Point = CommonTool.Random(lconf.amin_point, lconf.amax_point + 1);
                else npc.Point = CommonTool.Random(lconf.min_point, lconf.max_point + 1);
                //随机年龄
                npc.Birth = year - CommonTool.Random(lconf.min_age, lconf.max_age + 1);
                this.npcs.AppendNpc(npc);
            }
        }

        #region "StorageData"
        //加载数据列表
        protected override void Load() {
            this.flag.Init();
            this.npcs.Init();
        }

        //创建数据列表
        protected override void Create() {
            // A new save starts with refresh allowed and a pool made without ads.
            this.flag.Init(1);
            this.npcs.Init();
            this.RandomNpcs(false);
        }

        //月处理
        protected override void MonthHandle() {
            // Refresh is allowed again every month.
            this.flag.Value = 1;
        }

        //重置
        public override void Reset() {
        }

        //初始化数据
        protected override void Init(Hashtable table) {
        }

        //数据打包
        protected override Hashtable Pack() {
            return null;
        }
        #endregion
    }

    //校园属性
    public class SchoolAttr : StorageData {
        /// <summary>
        /// Each value holder below fires OnValueChange, so changing it through its Value saves this
        /// record.
        /// </summary>
        private ValueData<string> name;
        private int teach;
        private LongData money;
        private IntData level;
        private FloatData repute;
        private FloatData impact;
        private FloatData cfeel;
        private FloatData wfeel;

        //校园名称
        public ValueData<string> Name { get { return this.name; } }
        //教学资源
        public int Teach {
            get { return this.teach; }
            // Teach is a plain int, so its setter saves by hand.
            set {
                this.teach = value;
                this.Save(false);
            }
        }
        //财政收入
        public LongData Money { get { return this.money; } }
        //校园等级
        public IntData Level { get { return this.level; } }
        //校园声誉
        public FloatData Repute { get { return this.repute; } }
        //社会影响力
        public FloatData Impact { get { return this.impact; } }
        //官员好感度
        public FloatData Cfeel { get { return this.cfeel; } }
        //民众好感度
        public FloatData Wfeel { get { return this.wfeel; } }

        //构造
        public SchoolAttr(SchoolData school, string root) : base(school, root) {
            this.teach = 0;
            this.name = new ValueData<string>(string.Empty);
            // Money is bounded 0..long.MaxValue, level starts at 1, impact cannot go below zero,
            // and the three feelings have no bounds.
            this.money = new LongData(0L, 0L, long.MaxValue);
            this.level = new IntData(1, 1, int.MaxValue);
            this.repute = new FloatData(0, float.MinValue, float.MaxValue);
            this.impact = new FloatData(0, 0f, float.MaxValue);
            this.cfeel = new FloatData(0, float.MinValue, float.MaxValue);
            this.wfeel = new FloatData(0, float.MinValue, float.MaxValue);

            // All seven holders share overloaded handlers that save; money changes also call
            // DoMoneyWarning.
            this.name.OnValueChange += this.OnValueChange;
            this.money.OnValueChange += this.OnValueChange;
            this.level.OnValueChange += this.OnValueChange;
            this.repute.OnValueChange += this.OnValueChange;
            this.impact.OnValueChange += this.OnValueChange;
            this.cfeel.OnValueChange += this.OnValueChange;
            this.wfeel.OnValueChange += this.OnValueChange;
        }

        #region "Event"
        //索引
        private void OnValueChange(int old, int now) {
            this.Save(false);
        }

        //索引
        private void OnValueChange(float old, float now) {
            this.Save(false);
        }

        //索引
        private void OnValueChange(long old, long now) {
            this.Save(false);
            this.root.DoMoneyWarning();
        }

        //索引
        private void OnValueChange(string old, string now) {
            this.Save(false);
        }
        #endregion

        #region "StorageData"
        //创建
        protected override void Create() {
            // Starting money comes from the SchoolInitMoney constant and is set before
            // base.Create, so the money handler may already save and warn.
            this.money.Value = ConfManager.Instance.GetConstInt("SchoolInitMoney");
            base.Create();
        }

        //处理日
        protected override void DayHandle() {
            //产生合作点数
            var conf = ConfManager.Instance.SchoolLevels[this.level.Value];
            // Each day passes 4 and the current school level's organ_point to
            // CooperaMgr.HandlePoint.
            this.root.CooperaMgr.HandlePoint(4, conf.organ_point);
        }

        //重置
        public override void Reset() {
            // Values are set through the holders, so each assignment may fire a save; level goes
            // back to its lower bound of 1.
            this.teach = 0;
            this.name.Value = string.Empty;
            this.money.Value = 0;
            this.level.Value = 1;
            this.impact.Value = 0;
            this.repute.Value = 0;
            this.cfeel.Value = 0;
            this.wfeel.Value = 0;
        }

        //初始化数据
        protected override void Init(Hashtable table) {
            // Parsed values go into locals and are then assigned through Value, so the holders'
            // bounds and change handlers apply while loading.
            var level = 0;
            var money = 0L;
            var value = 0f;
            var name = string.Empty;

            //名称
            DataParseTool.Parse(table, "name", ref name);
            this.name.Value = name;
            DataParseTool.Parse(table, "teach", ref this.teach);
            DataParseTool.Parse(table, "money", ref money);
            this.money.Value = money;
            DataParseTool.Parse(table, "level", ref level);
            this.level.Value = level;
            DataParseTool.Parse(table, "impact", ref value);
            this.impact.Value = value;
            DataParseTool.Parse(table, "repute", ref value);
            this.repute.Value = value;
            DataParseTool.Parse(table, "cfeel", ref value);
            this.cfeel.Value = value;
            DataParseTool.Parse(table, "wfeel", ref value);
            this.wfeel.Value = value;
        }

        //数据打包
        protected override Hashtable Pack() {
            // Stores the raw values, which Init parses back with the same keys.
            return new Hashtable {
                { "name", this.name.Value },
                { "teach", this.teach },
                { "money", this.money.Value },
                { "level", this.level.Value },
                { "impact", this.impact.Value },
                { "repute", this.repute.Value },
                { "cfeel", this.cfeel.Value },
                { "wfeel", this.wfeel.Value },
            };
        }
        #endregion
    }
}
