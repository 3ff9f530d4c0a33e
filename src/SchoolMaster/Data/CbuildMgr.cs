/*
 * Tracks a college's buildings and their build and upgrade countdowns. CbuildData saves one
 * building's ident, days, level and state, and its DayHandle ends a countdown by raising the level
 * and telling the school. CbuildMgr holds these records by config id, limited to ids in
 * CbuildItem2s for the college's ident. Load rebuilds only ids with a stored record, and DoBuild
 * adds new ones at level 0 in the Build state. Score, KeepCost and GetEffect each add up
 * level-table rows over the buildings whose current level has a row.
 */
using System.Collections;
using SchoolMaster.Base;
using SchoolMaster.Conf;

namespace SchoolMaster.Data
{
    /// <summary>
    /// A building of one college, with an ident, a level and a build timer.
    /// </summary>
    public class CbuildData : StorageData
    {
        private int ident;
        private int days;
        private int level;
        private BuildState state;

        public int Ident
        {
            get { return ident; }
        }

        public int Days
        {
            get { return days; }
        }

        public int Level
        {
            get { return level; }
        }

        public BuildState State
        {
            get { return state; }
        }

        public CbuildData(SchoolData school, string root, int ident) : base(school, root)
        {
            this.ident = ident;
            days = 0;
            level = 0;
            state = BuildState.Normal;
        }

        /// <summary>
        /// Sets the countdown and the state together and saves; DoBuild calls it to start
        /// construction.
        /// </summary>
        public void Change(BuildState state, int days)
        {
            this.days = days;
            this.state = state;
            Save(false);
        }

        /// <summary>
        /// Charges the current level's next_cost at once and starts next_days of upgrade; the level
        /// rises only when DayHandle finishes. This method checks nothing, so callers run
        /// CanUpgrade first.
        /// </summary>
        public void Upgrade()
        {
            CbuildLevel conf = ConfManager.Instance.CbuildLevels[ident][level];
            days = conf.next_days;
            state = BuildState.Upgrade;
            root.Attr.Money.Change(-conf.next_cost);
            Save(false);
        }

        /// <summary>
        /// Checks in order: busy, then top level (next_level of 0 or less), then money, where Check
        /// receives the negative cost.
        /// </summary>
        public ConfigType.ErrorCode CanUpgrade()
        {
            if (state != BuildState.Normal)
            {
                return ConfigType.ErrorCode.不能升级;
            }
            CbuildLevel conf = ConfManager.Instance.CbuildLevels[ident][level];
            if (conf.next_level <= 0)
            {
                return ConfigType.ErrorCode.已最高等级;
            }
            if (!root.Attr.Money.Check(-conf.next_cost))
            {
                return ConfigType.ErrorCode.货币不够;
            }
            return ConfigType.ErrorCode.正确;
        }

        /// <summary>
        /// Nothing happens once days is 0 or less. When a Build or Upgrade countdown reaches 0, the
        /// building becomes Normal with its level raised by one, and the school gets the matching
        /// event and a money warning. The record is saved on each counting day.
        /// </summary>
        protected override void DayHandle()
        {
            if (days <= 0)
            {
                return;
            }
            --days;
            if (days == 0)
            {
                switch (state)
                {
                    case BuildState.Build:
                        state = BuildState.Normal;
                        ++level;
                        root.DoCbuildBuild(ident);
                        break;
                    case BuildState.Upgrade:
                        state = BuildState.Normal;
                        ++level;
                        root.DoCbuildUpgrade(ident);
                        break;
                }
                root.DoMoneyWarning();
            }
            Save(false);
        }

        /// <summary>
        /// Only the in-memory fields return to the constructor's defaults; nothing is saved here.
        /// </summary>
        public override void Reset()
        {
            days = 0;
            level = 0;
            state = BuildState.Normal;
        }

        protected override void Init(Hashtable table)
        {
            // state is read into an int and cast back, matching the (int)state that Pack writes.
            int tmp = 0;
            DataParseTool.Parse(table, "ident", ref ident);
            DataParseTool.Parse(table, "days", ref days);
            DataParseTool.Parse(table, "level", ref level);
            DataParseTool.Parse(table, "state", ref tmp);
            state = (BuildState)tmp;
        }

        protected override Hashtable Pack()
        {
            return new Hashtable()
            {
                {"ident", ident}, {"days", days}, {"level", level}, {"state", (int)state}
            };
        }
    }

    /// <summary>
    /// The buildings of one college; none stands at first, each is built by the player.
    /// </summary>
    public class CbuildMgr : StorageMgrEx<CbuildData>
    {
        private CollegeData colg;

        /// <summary>
        /// Sums the score of each building's current level row and skips buildings whose level has
        /// no row. For example, two buildings whose rows score 5 and 8 give 13.
        /// </summary>
        public int Score
        {
            get
            {
                int score = 0;
                ConfManager conf = ConfManager.Instance;
                foreach (CbuildData one in datas.Values)
                {
                    if (conf.CbuildLevels[one.Ident].ContainsKey(one.Level))
                    {
                        score += conf.CbuildLevels[one.Ident][one.Level].score;
                    }
                }
                return score;
            }
        }

        public CbuildMgr(SchoolData school, string root, CollegeData colg) : base(school, root)
        {
            this.colg = colg;
        }

        /// <summary>
        /// Sums keep_cost the same way as Score, so a building whose level has no row costs
        /// nothing.
        /// </summary>
        public int KeepCost()
        {
            int cost = 0;
            ConfManager conf = ConfManager.Instance;
            foreach (CbuildData one in datas.Values)
            {
                if (conf.CbuildLevels[one.Ident].ContainsKey(one.Level))
                {
                    cost += conf.CbuildLevels[one.Ident][one.Level].keep_cost;
                }
            }
            return cost;
        }

        /// <summary>
        /// Adds each building's level-row effect for the given EffectType, passed as its int value.
        /// </summary>
        public float GetEffect(EffectType type)
        {
            float total = 0;
            ConfManager conf = ConfManager.Instance;
            foreach (CbuildData itm in datas.Values)
            {
                if (conf.CbuildLevels[itm.Ident].ContainsKey(itm.Level))
                {
                    total += conf.CbuildLevels[itm.Ident][itm.Level].GetEffect((int)type);
                }
            }
            return total;
        }

        /// <summary>
        /// CanBuild runs first, and any failure code is returned unchanged. The new record starts
        /// at level 0 with build_days left and is saved by Change before the cost is taken. Its
        /// storage key is key plus the id, which is the same key Load looks for.
        /// </summary>
        public ConfigType.ErrorCode DoBuild(int id)
        {
            ConfigType.ErrorCode error = CanBuild(id);
            if (error != ConfigType.ErrorCode.正确)
            {
                return error;
            }
            CbuildItem conf = ConfManager.Instance.CbuildItem2s[colg.Attr.Ident][id];
            CbuildData one = new CbuildData(root, key + id, id);
            one.Change(BuildState.Build, conf.build_days);
            root.Attr.Money.Change(-conf.build_cost);
            datas[id] = one;
            return error;
        }

        /// <summary>
        /// Checks in order: already built, then no config for this college or id, then not enough
        /// money for build_cost.
        /// </summary>
        public ConfigType.ErrorCode CanBuild(int id)
        {
            if (datas.ContainsKey(id))
            {
                return ConfigType.ErrorCode.已经创建了;
            }
            ConfManager conf = ConfManager.Instance;
            int ident = colg.Attr.Ident;
            if (!conf.CbuildItem2s.ContainsKey(ident) || !conf.CbuildItem2s[ident].ContainsKey(id))
            {
                return ConfigType.ErrorCode.没有该配置;
            }
            if (!root.Attr.Money.Check(-conf.CbuildItem2s[ident][id].build_cost))
            {
                return ConfigType.ErrorCode.货币不够;
            }
            return ConfigType.ErrorCode.正确;
        }

        /// <summary>
        /// Walks only the buildings configured for this college, so a stored record for an id
        /// outside CbuildItem2s is never loaded. It returns with nothing loaded when the college
        /// has no config at all.
        /// </summary>
        protected override void Load()
        {
            ConfManager conf = ConfManager.Instance;
            int ident = colg.Attr.Ident;
            if (!conf.CbuildItem2s.ContainsKey(ident))
            {
                return;
            }
            string skey;
            CbuildData one;
            foreach (CbuildItem item in conf.CbuildItem2s[ident].Values)
            {
                skey = key + item.id;
                if (root.StorageMgr.Contain(skey))
                {
                    one = new CbuildData(root, skey, item.id);
                    datas[item.id] = one;
                    one.Init();
                }
            }
        }

        protected override void Create()
        {
        }
    }
}
