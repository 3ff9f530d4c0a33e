/*
 * Keeps each sports venue of a school as its own saved record and sums their configured effects
 * for the rest of the game. StadiumMgr holds the venues by config id, adds new ones through
 * CanBuild and DoBuild, and on load recreates only those whose key is already in storage. Each day
 * a StadiumData counts down its build or upgrade and, when it reaches zero, raises its level,
 * while the manager grows popularity and adds income to the running profit. Score, KeepCost,
 * GetEffect and AssociaAdd all read the StadiumLevels row for a venue's current level and skip
 * venues whose level has no row.
 */
using System.Collections;
using SchoolMaster.Base;
using SchoolMaster.Conf;

namespace SchoolMaster.Data
{
    /// <summary>
    /// A sports venue with an ident, a level, a build timer and popularity from 0 to 10000.
    /// </summary>
    public class StadiumData : StorageData
    {
        /// <summary>
        /// Config id; also the key into StadiumItems, StadiumLevels and the manager's dictionary.
        /// </summary>
        private int ident;
        /// <summary>
        /// Days left in the current build or upgrade; 0 means no countdown is running.
        /// </summary>
        private int days;
        private int level;
        /// <summary>
        /// Held in 0..10000 by its FloatData bounds; PopularEffect reads its integer value.
        /// </summary>
        private FloatData popular;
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

        public FloatData Popular
        {
            get { return popular; }
        }

        public BuildState State
        {
            get { return state; }
        }

        /// <summary>
        /// Level starts at 0 here and only Create sets the configured start level, so a venue made
        /// by DoBuild stays at 0 until its build finishes.
        /// </summary>
        public StadiumData(SchoolData school, string root, int ident) : base(school, root)
        {
            this.ident = ident;
            days = 0;
            level = 0;
            state = BuildState.Normal;
            popular = new FloatData(0, 0, 10000);
            // Any popularity change writes the record at once.
            popular.OnValueChange += OnValueChange;
        }

        /// <summary>
        /// Sets the countdown and state directly, with no cost and no check; DoBuild uses it to
        /// start a build.
        /// </summary>
        public void Change(BuildState state, int days)
        {
            this.days = days;
            this.state = state;
            Save(false);
        }

        public void Upgrade()
        {
            // The row for the current level holds the cost and duration of reaching the next
            // level; the level itself rises only when DayHandle ends the countdown. Nothing is
            // checked here, so the state, top-level and money checks live in CanUpgrade.
            StadiumLevel conf = ConfManager.Instance.StadiumLevels[ident][level];
            days = conf.next_days;
            state = BuildState.Upgrade;
            root.Attr.Money.Change(-conf.next_cost);
            Save(false);
        }

        /// <summary>
        /// Checks in order: busy (state not Normal), a next_level of 0 or less meaning the top
        /// level, then money; the first failure is returned.
        /// </summary>
        public ConfigType.ErrorCode CanUpgrade()
        {
            if (state != BuildState.Normal)
            {
                return ConfigType.ErrorCode.不能升级;
            }
            StadiumLevel conf = ConfManager.Instance.StadiumLevels[ident][level];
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
        /// Returns the ratio of the first StadiumCalcs band whose inclusive range [popular_dw,
        /// popular_up] holds the integer popularity, or 1 when none does; e.g. popularity 4500 in a
        /// band 4000..5999 with ratio 1.2 gives 1.2.
        /// </summary>
        public float PopularEffect()
        {
            int now = popular.Intv;
            foreach (StadiumCalc one in ConfManager.Instance.StadiumCalcs)
            {
                if (one.popular_dw <= now && one.popular_up >= now)
                {
                    return one.ratio;
                }
            }
            return 1;
        }

        /// <summary>
        /// Runs only when the key is not yet in storage; Save(true) writes the record as a new one.
        /// </summary>
        protected override void Create()
        {
            level = ConfManager.Instance.StadiumItems[ident].init_level;
            Save(true);
        }

        /// <summary>
        /// Counts down one day. On the day the count reaches 0 it finishes a build or upgrade by
        /// raising the level by one and telling the school. When days is already 0, nothing happens
        /// and nothing is saved. E.g. days 3 completes on the third day change.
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
                        root.DoStadiumBuild(ident);
                        break;
                    case BuildState.Upgrade:
                        state = BuildState.Normal;
                        ++level;
                        root.DoStadiumUpgrade(ident);
                        break;
                }
                // Runs at the end of every countdown, whatever the state.
                root.DoMoneyWarning();
            }
            // Each counted day is saved, so the remaining days survive a reload.
            Save(false);
        }

        private void OnValueChange(float old, float now)
        {
            Save(false);
        }

        /// <summary>
        /// Puts the fields back to the constructor's starting values.
        /// </summary>
        public override void Reset()
        {
            days = 0;
            level = 0;
            popular.Value = 0;
            state = BuildState.Normal;
        }

        protected override void Init(Hashtable table)
        {
            // The state is stored as an int and cast back to BuildState.
            int tmp = 0; float popu = 0f;
            DataParseTool.Parse(table, "ident", ref ident);
            DataParseTool.Parse(table, "days", ref days);
            DataParseTool.Parse(table, "level", ref level);
            DataParseTool.Parse(table, "popular", ref popu);
            popular.Value = popu;
            DataParseTool.Parse(table, "state", ref tmp);
            state = (BuildState)tmp;
        }

        protected override Hashtable Pack()
        {
            return new Hashtable()
            {
                {"ident", ident}, {"days", days}, {"level", level},
                {"popular", popular.Value}, {"state", (int)state}
            };
        }
    }

    /// <summary>
    /// The sports venues. While Open is 1 they earn a daily income, booked as last month's profit
    /// at each month change.
    /// </summary>
    public class StadiumMgr : StorageMgrEx<StadiumData>
    {
        /// <summary>
        /// 1 means the venues earn daily income; Create starts it at 0.
        /// </summary>
        private StorageInt open;
        /// <summary>
        /// Income summed over the current month.
        /// </summary>
        private StorageInt profit;
        /// <summary>
        /// Last month's income, copied from profit at each month change.
        /// </summary>
        private StorageInt lastfit;

        /// <summary>
        /// Sum of the score in each venue's current level row.
        /// </summary>
        public int Score
        {
            get
            {
                int score = 0;
                ConfManager conf = ConfManager.Instance;
                foreach (StadiumData one in datas.Values)
                {
                    if (conf.StadiumLevels[one.Ident].ContainsKey(one.Level))
                    {
                        score += conf.StadiumLevels[one.Ident][one.Level].score;
                    }
                }
                return score;
            }
        }

        public StorageInt Open
        {
            get { return open; }
        }

        public StadiumMgr(SchoolData school, string root) : base(school, root)
        {
            // Each counter has its own key, derived from the manager's key.
            open = new StorageInt(school, key + "_open");
            profit = new StorageInt(school, key + "_pro");
            lastfit = new StorageInt(school, key + "_lst");
        }

        /// <summary>
        /// Sum of keep_cost over the venues whose current level has a row.
        /// </summary>
        public int KeepCost()
        {
            int cost = 0;
            ConfManager conf = ConfManager.Instance;
            foreach (StadiumData one in datas.Values)
            {
                if (conf.StadiumLevels[one.Ident].ContainsKey(one.Level))
                {
                    cost += conf.StadiumLevels[one.Ident][one.Level].keep_cost;
                }
            }
            return cost;
        }

        public int GetLastfit()
        {
            return lastfit.Value;
        }

        /// <summary>
        /// Adds each matching venue's effect of the given type times its PopularEffect; a negative
        /// colg_lmt matches any college. E.g. effects 100 at ratio 0.8 and 50 at ratio 1 give 130.
        /// </summary>
        public float GetEffect(int colg, EffectType type)
        {
            float total = 0;
            StadiumLevel one;
            ConfManager conf = ConfManager.Instance;
            foreach (StadiumData itm in datas.Values)
            {
                if (conf.StadiumLevels[itm.Ident].ContainsKey(itm.Level))
                {
                    one = conf.StadiumLevels[itm.Ident][itm.Level];
                    if (one.colg_lmt < 0 || one.colg_lmt == colg)
                    {
                        total += one.GetEffect((int)type) * itm.PopularEffect();
                    }
                }
            }
            return total;
        }

        /// <summary>
        /// Sums associa_add over the venues whose current level names this id as associa_key.
        /// </summary>
        public int AssociaAdd(int id)
        {
            int add = 0;
            StadiumLevel one;
            ConfManager conf = ConfManager.Instance;
            foreach (StadiumData itm in datas.Values)
            {
                if (conf.StadiumLevels[itm.Ident].ContainsKey(itm.Level))
                {
                    one = conf.StadiumLevels[itm.Ident][itm.Level];
                    if (id == one.associa_key)
                    {
                        add += one.associa_add;
                    }
                }
            }
            return add;
        }

        /// <summary>
        /// On success, the new venue is saved in Build state for build_days, the build cost is
        /// taken, and the venue is stored under its id. On failure nothing changes and the error is
        /// returned.
        /// </summary>
        public ConfigType.ErrorCode DoBuild(int id)
        {
            ConfigType.ErrorCode error = CanBuild(id);
            if (error != ConfigType.ErrorCode.正确)
            {
                return error;
            }
            StadiumItem conf = ConfManager.Instance.StadiumItems[id];
            // Its key is the manager's key followed by the config id, the same key Load looks for.
            StadiumData one = new StadiumData(root, key + id, id);
            one.Change(BuildState.Build, conf.build_days);
            root.Attr.Money.Change(-conf.build_cost);
            datas[id] = one;
            return error;
        }

        /// <summary>
        /// Checks in order: already built, unknown config id, then money.
        /// </summary>
        public ConfigType.ErrorCode CanBuild(int id)
        {
            if (datas.ContainsKey(id))
            {
                return ConfigType.ErrorCode.已经创建了;
            }
            ConfManager conf = ConfManager.Instance;
            if (!conf.StadiumItems.ContainsKey(id))
            {
                return ConfigType.ErrorCode.没有该配置;
            }
            if (!root.Attr.Money.Check(-conf.StadiumItems[id].build_cost))
            {
                return ConfigType.ErrorCode.货币不够;
            }
            return ConfigType.ErrorCode.正确;
        }

        /// <summary>
        /// Only config ids whose key exists in storage are recreated, so each Init takes its load
        /// branch.
        /// </summary>
        protected override void Load()
        {
            open.Init();
            profit.Init();
            lastfit.Init();
            string skey;
            StadiumData one;
            foreach (StadiumItem conf in ConfManager.Instance.StadiumItems.Values)
            {
                skey = key + conf.id;
                if (root.StorageMgr.Contain(skey))
                {
                    one = new StadiumData(root, skey, conf.id);
                    datas[conf.id] = one;
                    one.Init();
                }
            }
        }

        /// <summary>
        /// Starts closed, with a venue for each config item marked have &gt; 0; each Init creates
        /// its record at init_level unless that key is already stored.
        /// </summary>
        protected override void Create()
        {
            open.Init(0);
            profit.Init();
            lastfit.Init();
            StadiumData one;
            foreach (StadiumItem conf in ConfManager.Instance.StadiumItems.Values)
            {
                if (conf.have > 0)
                {
                    one = new StadiumData(root, key + conf.id, conf.id);
                    datas[conf.id] = one;
                    one.Init();
                }
            }
        }

        /// <summary>
        /// On teaching days popularity grows by popular_point, raised by the associations'
        /// stadium bonus (1/10000); an open venue also earns income_dw to income_up, scaled by the
        /// school level's stadium_add.
        /// </summary>
        protected override void DayHandle()
        {
            if (root.Attr.Teach == TeachState.停课)
            {
                return;
            }
            ConfManager conf = ConfManager.Instance;
            // Income multiplier from the school's current level.
            float add = conf.SchoolLevels[root.Attr.Level.Value].stadium_add;
            StadiumLevel one;
            int income = 0;
            foreach (StadiumData itm in datas.Values)
            {
                if (!conf.StadiumLevels[itm.Ident].ContainsKey(itm.Level))
                {
                    continue;
                }
                one = conf.StadiumLevels[itm.Ident][itm.Level];
                // E.g. a popular_point of 50 with a StadiumAdd of 2000 adds 50 × 1.2 = 60.
                itm.Popular.Change(one.popular_point * (1 + root.AssociaMgr.StadiumAdd(itm.Ident) / 10000f));
                if (open.Value == 1)
                {
                    // Each venue's random draw is scaled and truncated to int on its own, e.g. a
                    // draw of 305 at add 1.5 gives 457.
                    income += (int)(CommonTool.Random(one.income_dw, one.income_up + 1) * add);
                }
            }
            // Profit is written only when some income was earned.
            if (income > 0)
            {
                profit.Value += income;
            }
        }

        /// <summary>
        /// Moves the finished month's income to lastfit and restarts the count; GetLastfit returns
        /// it until the next month change.
        /// </summary>
        protected override void MonthHandle()
        {
            lastfit.Value = profit.Value;
            profit.Value = 0;
        }
    }
}
