/*
 * Keeps the school's service centres, each a stored record with a level, a build or upgrade
 * countdown and a daily count of people served. ServiceMgr builds a new centre on request after
 * CanBuild passes, paying at once and starting the build timer. It also sums score, flat upkeep
 * and effects over all centres. Each day a centre grants its level's cooperation points, sets its
 * served count from the student total on teaching days, and advances any countdown; on completion
 * the level rises and the school is notified. A centre's effect is its level value scaled by the
 * factor of the band its served count falls in.
 */
using System.Collections;
using SchoolMaster.Base;
using SchoolMaster.Conf;

namespace SchoolMaster.Data
{
    /// <summary>
    /// A service centre with an ident, a level and a build timer. Count is how many people it
    /// served on the last teaching day.
    /// </summary>
    public class ServiceData : StorageData
    {
        private int ident;
        private int days;
        private int level;
        private BuildState state;
        /// <summary>
        /// Served count, kept in its own storage under the record key plus a suffix, so Pack leaves
        /// it out.
        /// </summary>
        private StorageInt count;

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

        public StorageInt Count
        {
            get { return count; }
        }

        public ServiceData(SchoolData school, string root, int ident) : base(school, root)
        {
            this.ident = ident;
            days = 0;
            level = 0;
            state = BuildState.Normal;
            count = new StorageInt(school, key + "_cnt");
        }

        /// <summary>
        /// Starts a timed work without charging; DoBuild pays separately.
        /// </summary>
        public void Change(BuildState state, int days)
        {
            this.days = days;
            this.state = state;
            Save(false);
        }

        /// <summary>
        /// Unlike dormitories, cost and time are flat per level, not per bed. Money is taken at the
        /// start.
        /// </summary>
        public void Upgrade()
        {
            ServiceLevel conf = ConfManager.Instance.ServiceLevels[ident][level];
            days = conf.next_days;
            state = BuildState.Upgrade;
            root.Attr.Money.Change(-conf.next_cost);
            Save(false);
        }

        public ConfigType.ErrorCode CanUpgrade()
        {
            if (state != BuildState.Normal)
            {
                return ConfigType.ErrorCode.不能升级;
            }
            ServiceLevel conf = ConfManager.Instance.ServiceLevels[ident][level];
            if (conf.next_level <= 0)
            {
                return ConfigType.ErrorCode.已最高等级;
            }
            // Check is given the same negative amount that Upgrade passes to Change.
            if (!root.Attr.Money.Check(-conf.next_cost))
            {
                return ConfigType.ErrorCode.货币不够;
            }
            return ConfigType.ErrorCode.正确;
        }

        /// <summary>
        /// Effect factor of the count band; 1 when no band matches.
        /// </summary>
        public float CountEffect()
        {
            // The first band with count_dw ≤ count ≤ count_up wins: 420 served in a band 300..500
            // with ratio 1.5 scales effects by 1.5.
            int now = count.Value;
            foreach (ServiceCalc1 one in ConfManager.Instance.ServiceCalc1s)
            {
                if (one.count_dw <= now && one.count_up >= now)
                {
                    return one.ratio;
                }
            }
            return 1;
        }

        protected override void Load()
        {
            base.Load();
            count.Init();
        }

        /// <summary>
        /// Starts at the item's init_level with a served count of 0.
        /// </summary>
        protected override void Create()
        {
            level = ConfManager.Instance.ServiceItems[ident].init_level;
            count.Init(0);
            Save(true);
        }

        /// <summary>
        /// Grants cooperation points like logistics, counts the people served on teaching days,
        /// then runs the build or upgrade countdown.
        /// </summary>
        protected override void DayHandle()
        {
            ConfManager config = ConfManager.Instance;
            // Points and the count come only from a level that has a config row.
            if (config.ServiceLevels[ident].ContainsKey(level))
            {
                ServiceLevel conf = config.ServiceLevels[ident][level];
                root.CooperaMgr.HandlePoint(config.ServiceItems[ident].coopera, conf.per_point);
                if (root.Attr.Teach != TeachState.停课)
                {
                    // 1200 students with count_ratio 0.35 gives 420, truncated. On days without
                    // teaching the last count stands.
                    count.Value = (int)(root.CollegeMgr.GetStuCount() * conf.count_ratio);
                }
            }
            // Points and count are handled every day, even when no countdown runs; only a running
            // countdown saves the record here.
            if (days <= 0)
            {
                return;
            }
            --days;
            if (days == 0)
            {
                switch (state)
                {
                    // A build finishes by raising the level, so a centre built through DoBuild
                    // goes from its constructed level 0 to 1.
                    case BuildState.Build:
                        state = BuildState.Normal;
                        ++level;
                        root.DoServiceBuild(ident);
                        break;
                    case BuildState.Upgrade:
                        state = BuildState.Normal;
                        ++level;
                        root.DoServiceUpgrade(ident);
                        break;
                }
                root.DoMoneyWarning();
            }
            Save(false);
        }

        public override void Reset()
        {
            days = 0;
            level = 0;
            state = BuildState.Normal;
            // Clears the stored count as well as the record fields; ident stays.
            count.Reset();
        }

        protected override void Init(Hashtable table)
        {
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

    public class ServiceMgr : StorageMgrEx<ServiceData>
    {
        public int Score
        {
            get
            {
                int score = 0;
                ConfManager conf = ConfManager.Instance;
                foreach (ServiceData one in datas.Values)
                {
                    if (conf.ServiceLevels[one.Ident].ContainsKey(one.Level))
                    {
                        score += conf.ServiceLevels[one.Ident][one.Level].score;
                    }
                }
                return score;
            }
        }

        public ServiceMgr(SchoolData school, string root) : base(school, root)
        {
        }

        /// <summary>
        /// Upkeep is the level's flat keep_cost; levels missing from config add nothing.
        /// </summary>
        public int KeepCost()
        {
            int cost = 0;
            ConfManager conf = ConfManager.Instance;
            foreach (ServiceData one in datas.Values)
            {
                if (conf.ServiceLevels[one.Ident].ContainsKey(one.Level))
                {
                    cost += conf.ServiceLevels[one.Ident][one.Level].keep_cost;
                }
            }
            return cost;
        }

        /// <summary>
        /// A centre's level effect counts when its colg_lmt is negative or equals the college,
        /// scaled by CountEffect: an effect of 10 at factor 1.5 adds 15.
        /// </summary>
        public float GetEffect(int colg, EffectType type)
        {
            float total = 0;
            ServiceLevel one;
            ConfManager conf = ConfManager.Instance;
            foreach (ServiceData itm in datas.Values)
            {
                if (conf.ServiceLevels[itm.Ident].ContainsKey(itm.Level))
                {
                    one = conf.ServiceLevels[itm.Ident][itm.Level];
                    if (one.colg_lmt < 0 || one.colg_lmt == colg)
                    {
                        total += one.GetEffect((int)type) * itm.CountEffect();
                    }
                }
            }
            return total;
        }

        /// <summary>
        /// On failure, CanBuild's error is returned unchanged. On success the record is created and
        /// its build countdown is set and saved through Change. The build cost is then paid, and
        /// the record is registered so CanBuild rejects a second build of the same id.
        /// </summary>
        public ConfigType.ErrorCode DoBuild(int id)
        {
            ConfigType.ErrorCode error = CanBuild(id);
            if (error != ConfigType.ErrorCode.正确)
            {
                return error;
            }
            ServiceItem conf = ConfManager.Instance.ServiceItems[id];
            ServiceData one = new ServiceData(root, key + id, id);
            one.Change(BuildState.Build, conf.build_days);
            root.Attr.Money.Change(-conf.build_cost);
            datas[id] = one;
            return error;
        }

        /// <summary>
        /// Checks run in order: duplicate id, unknown id, then money.
        /// </summary>
        public ConfigType.ErrorCode CanBuild(int id)
        {
            if (datas.ContainsKey(id))
            {
                return ConfigType.ErrorCode.已经创建了;
            }
            ConfManager conf = ConfManager.Instance;
            if (!conf.ServiceItems.ContainsKey(id))
            {
                return ConfigType.ErrorCode.没有该配置;
            }
            if (!root.Attr.Money.Check(-conf.ServiceItems[id].build_cost))
            {
                return ConfigType.ErrorCode.货币不够;
            }
            return ConfigType.ErrorCode.正确;
        }

        /// <summary>
        /// Only centres with a record under key plus id are rebuilt, so built centres reload while
        /// unbuilt ones stay absent.
        /// </summary>
        protected override void Load()
        {
            string skey;
            ServiceData one;
            foreach (ServiceItem conf in ConfManager.Instance.ServiceItems.Values)
            {
                skey = key + conf.id;
                if (root.StorageMgr.Contain(skey))
                {
                    one = new ServiceData(root, skey, conf.id);
                    datas[conf.id] = one;
                    one.Init();
                }
            }
        }

        /// <summary>
        /// A fresh school starts with the items marked have &gt; 0.
        /// </summary>
        protected override void Create()
        {
            ServiceData one;
            foreach (ServiceItem conf in ConfManager.Instance.ServiceItems.Values)
            {
                if (conf.have > 0)
                {
                    one = new ServiceData(root, key + conf.id, conf.id);
                    datas[conf.id] = one;
                    one.Init();
                }
            }
        }
    }
}
