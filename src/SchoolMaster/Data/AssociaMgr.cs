/*
 * Tracks the school's associations, one AssociaData per config id, and totals their score, upkeep,
 * effects and library or stadium bonuses by looking up each entry's ident and level in
 * ConfManager. Entries arrive in three ways: bought through CanBuild and DoBuild, created from
 * config items with have > 0 once the manager's own build state is Normal, or unlocked at random
 * when daily points reach a randomly drawn limit. Besides the entries, the manager persists a
 * build tracker, the point counter and the current limit, each stored under its key plus a suffix.
 * On load, entries are rebuilt only for config ids whose storage key exists.
 */
using System.Collections.Generic;
using SchoolMaster.Base;
using SchoolMaster.Conf;

namespace SchoolMaster.Data
{
    public class AssociaMgr : StorageMgrEx<AssociaData>
    {
        /// <summary>
        /// Build state of the association feature itself; default entries are created only once it
        /// is Normal.
        /// </summary>
        private StorageBuild build;
        /// <summary>
        /// Points needed for the next unlock, redrawn after every unlock.
        /// </summary>
        private StorageInt limit;
        /// <summary>
        /// Points gathered toward the next unlock, including any excess carried over from the
        /// previous one.
        /// </summary>
        private StorageFloat point;

        /// <summary>
        /// Sum of the configured score of each entry's current level; an entry whose level has no
        /// config row adds nothing.
        /// </summary>
        public int Score
        {
            get
            {
                int score = 0;
                ConfManager conf = ConfManager.Instance;
                foreach (AssociaData one in datas.Values)
                {
                    if (conf.AssociaLevels[one.Ident].ContainsKey(one.Level))
                    {
                        score += conf.AssociaLevels[one.Ident][one.Level].score;
                    }
                }
                return score;
            }
        }

        public StorageBuild Build
        {
            get { return build; }
        }

        public int Progress
        {
            // Percentage toward the next unlock, truncated: point 37.5 with limit 150 gives 3750 /
            // 150 = 25.
            get { return (int)(point.Value * 100 / limit.Value); }
        }

        public AssociaMgr(SchoolData school, string root) : base(school, root)
        {
            build = new StorageBuild(school, key + "_bud", 242);
            limit = new StorageInt(school, key + "_lmt");
            point = new StorageFloat(school, key + "_poi");
            // Lets default entries be created at the moment the build finishes, not only at
            // creation time.
            build.OnStateChange += OnStateChange;
        }

        public int KeepCost()
        {
            int cost = 0;
            foreach (AssociaData one in datas.Values)
            {
                cost += one.KeepCost;
            }
            return cost;
        }

        /// <summary>
        /// Sums one effect type over all entries whose level config applies to college colg; a
        /// colg_lmt below zero makes the level apply to every college.
        /// </summary>
        public float GetEffect(int colg, EffectType type)
        {
            float total = 0;
            AssociaLevel one;
            ConfManager conf = ConfManager.Instance;
            foreach (AssociaData itm in datas.Values)
            {
                if (conf.AssociaLevels[itm.Ident].ContainsKey(itm.Level))
                {
                    one = conf.AssociaLevels[itm.Ident][itm.Level];
                    if (one.colg_lmt < 0 || one.colg_lmt == colg)
                    {
                        total += one.GetEffect((int)type);
                    }
                }
            }
            return total;
        }

        /// <summary>
        /// Adds the library_add of each entry whose level config names this library id as its
        /// library_key, and returns 0 when none match.
        /// </summary>
        public int LibraryAdd(int id)
        {
            int add = 0;
            AssociaLevel one;
            ConfManager conf = ConfManager.Instance;
            foreach (AssociaData itm in datas.Values)
            {
                if (conf.AssociaLevels[itm.Ident].ContainsKey(itm.Level))
                {
                    one = conf.AssociaLevels[itm.Ident][itm.Level];
                    if (id == one.library_key)
                    {
                        add += one.library_add;
                    }
                }
            }
            return add;
        }

        /// <summary>
        /// Works like LibraryAdd, but matches stadium_key and sums stadium_add.
        /// </summary>
        public int StadiumAdd(int id)
        {
            int add = 0;
            AssociaLevel one;
            ConfManager conf = ConfManager.Instance;
            foreach (AssociaData itm in datas.Values)
            {
                if (conf.AssociaLevels[itm.Ident].ContainsKey(itm.Level))
                {
                    one = conf.AssociaLevels[itm.Ident][itm.Level];
                    if (id == one.stadium_key)
                    {
                        add += one.stadium_add;
                    }
                }
            }
            return add;
        }

        /// <summary>
        /// Creates and initialises a fresh entry, replacing any entry with the same id, then asks
        /// the storage manager to save its keys.
        /// </summary>
        public void Append(int id)
        {
            AssociaData one = new AssociaData(root, key + id, id);
            one.Init();
            datas[id] = one;
            root.StorageMgr.SaveKeys();
        }

        /// <summary>
        /// Runs CanBuild first and stops on its error. On success, the entry starts in the Build
        /// state with the config's build_days, and build_cost is taken from money.
        /// </summary>
        public ConfigType.ErrorCode DoBuild(int id)
        {
            ConfigType.ErrorCode error = CanBuild(id);
            if (error != ConfigType.ErrorCode.正确)
            {
                return error;
            }
            AssociaItem conf = ConfManager.Instance.AssociaItems[id];
            AssociaData one = new AssociaData(root, key + id, id);
            one.Change(BuildState.Build, conf.build_days);
            root.Attr.Money.Change(-conf.build_cost);
            datas[id] = one;
            return error;
        }

        /// <summary>
        /// Checks run in this order, and the first failure is returned: already present, unknown
        /// config id, not creatable by the player (active == 0), not enough money.
        /// </summary>
        public ConfigType.ErrorCode CanBuild(int id)
        {
            if (datas.ContainsKey(id))
            {
                return ConfigType.ErrorCode.已经创建了;
            }
            ConfManager conf = ConfManager.Instance;
            if (!conf.AssociaItems.ContainsKey(id))
            {
                return ConfigType.ErrorCode.没有该配置;
            }
            AssociaItem one = conf.AssociaItems[id];
            if (one.active == 0)
            {
                return ConfigType.ErrorCode.不能主动创建;
            }
            if (!root.Attr.Money.Check(-one.build_cost))
            {
                return ConfigType.ErrorCode.货币不够;
            }
            return ConfigType.ErrorCode.正确;
        }

        protected override void Load()
        {
            // The three stored values are initialised before entries are rebuilt, so Progress and
            // the build state are readable from load on.
            build.Init();
            limit.Init();
            point.Init();
            string skey;
            AssociaData one;
            foreach (AssociaItem conf in ConfManager.Instance.AssociaItems.Values)
            {
                skey = key + conf.id;
                if (root.StorageMgr.Contain(skey))
                {
                    one = new AssociaData(root, skey, conf.id);
                    datas[conf.id] = one;
                    one.Init();
                }
            }
        }

        protected override void Create()
        {
            ConfManager conf = ConfManager.Instance;
            build.Init();
            point.Init();
            // The +1 makes AssociaLimitMax itself reachable, because the same Random serves
            // elsewhere with an exclusive upper bound as a list index.
            limit.Init(CommonTool.Random(conf.GetConstInt("AssociaLimitMin"), conf.GetConstInt("AssociaLimitMax") + 1));
            // If the build is not yet Normal, the default entries wait for OnStateChange.
            if (build.State == BuildState.Normal)
            {
                InitData();
            }
        }

        protected override void DayHandle()
        {
            // Nothing accrues while teaching is 停课, neither points nor popularity.
            if (root.Attr.Teach != TeachState.停课)
            {
                ConfManager conf = ConfManager.Instance;
                int day = root.TimeMgr.CurrentDay;
                SchoolLevel level = conf.SchoolLevels[root.Attr.Level.Value];
                HandlePoint(level.associa_point);
                // Popularity is added on a single configured day, and only to passive entries
                // (active <= 0) that have a level config.
                if (day == conf.GetConstInt("AssociaPopularDay"))
                {
                    float add;
                    foreach (AssociaData one in datas.Values)
                    {
                        if (conf.AssociaItems[one.Ident].active <= 0 && conf.AssociaLevels[one.Ident].ContainsKey(one.Level))
                        {
                            // The library and stadium bonus is in ten-thousandths: associa_popular
                            // 2 with a combined bonus of 500 gives 2 × 1.05 × 30 = 63, or 126 when
                            // the entry is supported.
                            add = level.associa_popular * (1 + (root.LibraryMgr.AssociaAdd(one.Ident) + root.StadiumMgr.AssociaAdd(one.Ident)) / 10000f) * 30;
                            if (one.Support.Value > 0) add *= 2;
                            one.Popular.Change(add);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Accumulates points until the limit is reached. It then unlocks one random passive item
        /// the school does not yet own, carries the excess over and draws a new limit. Example:
        /// point 95, add 10, limit 100 gives total 105, an unlock, and point 5.
        /// </summary>
        private void HandlePoint(float point)
        {
            string desc;
            // Skipped entirely while the "associa" function is not available to the school.
            if (!root.CheckFunc("associa", out desc))
            {
                return;
            }
            float total = this.point.Value + point;
            if (total < limit.Value)
            {
                this.point.Value = total;
                return;
            }
            ConfManager conf = ConfManager.Instance;
            List<AssociaItem> confs = new List<AssociaItem>();
            foreach (AssociaItem itm in conf.AssociaItems.Values)
            {
                if (itm.active <= 0 && !datas.ContainsKey(itm.id))
                {
                    confs.Add(itm);
                }
            }
            // When no candidate remains, point keeps its previous value, so this day's addition is
            // not stored.
            if (confs.Count > 0)
            {
                AssociaItem one = confs[CommonTool.Random(0, confs.Count)];
                root.DoAssociaUnlock(one.id);
                this.point.Value = total - limit.Value;
                limit.Value = CommonTool.Random(conf.GetConstInt("AssociaLimitMin"), conf.GetConstInt("AssociaLimitMax") + 1);
            }
        }

        /// <summary>
        /// Creates an entry for every config item with have &gt; 0, replacing any entry with the
        /// same id.
        /// </summary>
        private void InitData()
        {
            AssociaData one;
            foreach (AssociaItem conf in ConfManager.Instance.AssociaItems.Values)
            {
                if (conf.have > 0)
                {
                    one = new AssociaData(root, key + conf.id, conf.id);
                    datas[conf.id] = one;
                    one.Init();
                }
            }
        }

        private void OnStateChange(BuildState info)
        {
            // Reads the tracker's own state rather than the event argument.
            if (build.State == BuildState.Normal)
            {
                InitData();
            }
        }
    }
}
