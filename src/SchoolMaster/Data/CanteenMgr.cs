/*
 * Models the school's canteens. CanteenData is one canteen, self-run or leased by CanteenIdent,
 * with a level, a build or upgrade countdown, a meal price held in profit, a popularity and tenant
 * shops mapped to their rents. CanteenMgr holds the canteens, an overall build tracker and the
 * monthly income totals. A change to a canteen's profit value resets its popularity from the
 * CanteenRates row for that value. A popularity change reruns HandleShop, which adds or evicts
 * tenants in steps of CanteenShopPopular. Each day the manager raises the leased canteen's
 * popularity and shares meal income between the canteens by popularity, and each canteen counts
 * down its pending build or upgrade.
 */
using System.Collections.Generic;
using System.Collections;
using SchoolMaster.Base;
using SchoolMaster.Conf;

namespace SchoolMaster.Data
{
    public class CanteenData : StorageData
    {
        private int ident;
        /// <summary>
        /// Days left on the current build or upgrade; 0 means nothing is pending.
        /// </summary>
        private int days;
        private int level;
        /// <summary>
        /// Meal price level, used as the key into CanteenRates; it starts at 1.
        /// </summary>
        private IntData profit;
        private FloatData popular;
        private BuildState state;
        /// <summary>
        /// Tenant shop id mapped to the rent fixed when that shop entered; MonthRent sums these
        /// values.
        /// </summary>
        private Dictionary<int, int> shops;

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

        public IntData Profit
        {
            get { return profit; }
        }

        public FloatData Popular
        {
            get { return popular; }
        }

        public BuildState State
        {
            get { return state; }
        }

        public Dictionary<int, int> Shops
        {
            get { return shops; }
        }

        public int ShopCount
        {
            get { return shops.Count; }
        }

        public int TotalRent
        {
            get
            {
                int cost = 0;
                foreach (int itm in shops.Values)
                {
                    cost += itm;
                }
                return cost;
            }
        }

        public CanteenData(SchoolData school, string root, int ident) : base(school, root)
        {
            this.ident = ident;
            days = 0;
            level = 0;
            state = BuildState.Normal;
            profit = new IntData(1, 0, int.MaxValue);
            popular = new FloatData(0, 0, 10000);
            shops = new Dictionary<int, int>();
            profit.OnValueChange += OnValueChange;
            popular.OnValueChange += OnValueChange;
        }

        /// <summary>
        /// Maps a condition type to the canteen's current value, with popularity in integer form;
        /// any other type gives 0.
        /// </summary>
        public int CondValue(Value2_IDType type)
        {
            switch (type)
            {
                case Value2_IDType.等级:
                    return level;
                case Value2_IDType.人气:
                    return popular.Intv;
                case Value2_IDType.餐标:
                    return profit.Value;
                case Value2_IDType.商家数量:
                    return ShopCount;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// For 等级, 等于 triggers one upgrade if CanUpgrade allows it, and value is ignored. For
        /// popularity and price, 乘 and 除 change nothing. Other types are ignored.
        /// </summary>
        public void AddEffect(Value2_IDType type, int operate, int value)
        {
            OperateType op = (OperateType)operate;
            switch (type)
            {
                case Value2_IDType.等级:
                    if (op == OperateType.等于)
                    {
                        if (CanUpgrade() == ConfigType.ErrorCode.正确) {
                            Upgrade();
                        }
                    }
                    break;
                case Value2_IDType.人气:
                    switch (op)
                    {
                        case OperateType.乘:
                            break;
                        case OperateType.除:
                            break;
                        case OperateType.加:
                            popular.Change(value);
                            break;
                        case OperateType.减:
                            popular.Change(-value);
                            break;
                        case OperateType.等于:
                            popular.Update(value);
                            break;
                    }
                    break;
                case Value2_IDType.餐标:
                    switch (op)
                    {
                        case OperateType.乘:
                            break;
                        case OperateType.除:
                            break;
                        case OperateType.加:
                            profit.Change(value);
                            break;
                        case OperateType.减:
                            profit.Change(-value);
                            break;
                        case OperateType.等于:
                            profit.Update(value);
                            break;
                    }
                    break;
            }
        }

        public void Change(BuildState state, int days)
        {
            this.days = days;
            this.state = state;
            Save(false);
        }

        /// <summary>
        /// Performs no checks itself, so callers should first pass CanUpgrade, as AddEffect does.
        /// The level rises only when DayHandle finishes the countdown.
        /// </summary>
        public void Upgrade()
        {
            CanteenLevel conf = ConfManager.Instance.CanteenLevels[ident][level];
            days = conf.next_days;
            state = BuildState.Upgrade;
            root.Attr.Money.Change(-conf.next_cost);
            Save(false);
        }

        /// <summary>
        /// Removing a tenant also lowers popularity by one step.
        /// </summary>
        public void DelShop(int id)
        {
            if (!shops.ContainsKey(id))
            {
                return;
            }
            int step = ConfManager.Instance.GetConstInt("CanteenShopPopular");
            shops.Remove(id);
            popular.Change(-step);
        }

        /// <summary>
        /// Refuses while a build or upgrade is pending; next_level &lt;= 0 marks the highest level.
        /// </summary>
        public ConfigType.ErrorCode CanUpgrade()
        {
            if (state != BuildState.Normal)
            {
                return ConfigType.ErrorCode.不能升级;
            }
            CanteenLevel conf = ConfManager.Instance.CanteenLevels[ident][level];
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
        /// Works as a band. With step 100 and 2 shops, a new shop enters at popularity 300 or more,
        /// and one leaves below 100. Between those values nothing changes, so small swings do not
        /// churn tenants.
        /// </summary>
        public void HandleShop()
        {
            ConfManager conf = ConfManager.Instance;
            int count = ShopCount;
            int now = popular.Intv;
            int step = conf.GetConstInt("CanteenShopPopular");
            if (now >= (count + 1) * step)
            {
                List<CanteenShop> list = new List<CanteenShop>();
                foreach (CanteenShop conf_shop in conf.CanteenShops.Values)
                {
                    // Only shops allowed at the canteen's current level and not yet present can
                    // enter.
                    if (conf_shop.level_lmt <= level && !shops.ContainsKey(conf_shop.id))
                    {
                        list.Add(conf_shop);
                    }
                }
                if (list.Count > 0)
                {
                    CanteenShop one = list[CommonTool.Random(0, list.Count)];
                    SchoolLevel sl = conf.SchoolLevels[root.Attr.Level.Value];
                    float add = sl.canteen_add;
                    // Rent is drawn from rent_dw to rent_up inclusive and scaled by the school
                    // level's canteen_add: a draw of 50 with 1.2 gives 60.
                    shops[one.id] = (int)(CommonTool.Random(one.rent_dw, one.rent_up + 1) * add);
                    root.DoCanteenEnter(one.id);
                }
            }
            else if (now < (count - 1) * step)
            {
                List<int> list = new List<int>(shops.Keys);
                if (list.Count > 0)
                {
                    int rand = list[CommonTool.Random(0, list.Count)];
                    shops.Remove(rand);
                    root.DoCanteenLeave(rand);
                }
            }
        }

        /// <summary>
        /// For the self-run canteen, the multiplier comes from the rate row for the current price.
        /// For the leased canteen, it comes from the first CanteenCalc band whose range contains
        /// the popularity. With no matching row or band, and for any other ident, it is 1.
        /// </summary>
        public float PopularEffect()
        {
            ConfManager conf = ConfManager.Instance;
            CanteenIdent ident = (CanteenIdent)this.ident;
            switch (ident)
            {
                case CanteenIdent.自营食堂:
                    if (!conf.CanteenRates.ContainsKey(profit.Value))
                    {
                        return 1;
                    }
                    return conf.CanteenRates[profit.Value].effect_ratio;
                case CanteenIdent.招商食堂:
                    int now = popular.Intv;
                    foreach (CanteenCalc one in conf.CanteenCalcs)
                    {
                        if (one.popular_dw <= now && one.popular_up >= now)
                        {
                            return one.ratio;
                        }
                    }
                    return 1;
                default:
                    return 1;
            }
        }

        protected override void Create()
        {
            ConfManager conf = ConfManager.Instance;
            CanteenItem item = conf.CanteenItems[ident];
            if (ident == (int)CanteenIdent.自营食堂)
            {
                // Only the self-run canteen starts with a configured price and the popularity that
                // price maps to.
                profit.Value = conf.GetConstInt("CanteenInitProfit");
                popular.Value = conf.CanteenRates[profit.Value].popular;
            }
            level = item.init_level;
            Save(true);
        }

        /// <summary>
        /// Does nothing unless a countdown is running. When it reaches zero, a finished build or
        /// upgrade raises the level by one. Only an upgrade notifies the school through
        /// DoCanteenUpgrade, and the money warning runs after either.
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
                        break;
                    case BuildState.Upgrade:
                        state = BuildState.Normal;
                        ++level;
                        root.DoCanteenUpgrade(ident);
                        break;
                }
                root.DoMoneyWarning();
            }
            Save(false);
        }

        /// <summary>
        /// A price change replaces popularity with the value tied to that price in CanteenRates.
        /// </summary>
        private void OnValueChange(int old, int now)
        {
            ConfManager conf = ConfManager.Instance;
            popular.Value = conf.CanteenRates[now].popular;
            Save(false);
        }

        /// <summary>
        /// A popularity change may add or evict a tenant before the record is saved.
        /// </summary>
        private void OnValueChange(float old, float now)
        {
            HandleShop();
            Save(false);
        }

        public override void Reset()
        {
            days = 0;
            level = 0;
            // The price returns to 1, the same starting value as in the constructor.
            profit.Value = 1;
            popular.Value = 0;
            state = BuildState.Normal;
            shops.Clear();
        }

        protected override void Init(Hashtable table)
        {
            // tmp is reused for the price and then for the state.
            int tmp = 0; float popu = 0f;
            DataParseTool.Parse(table, "ident", ref ident);
            DataParseTool.Parse(table, "days", ref days);
            DataParseTool.Parse(table, "level", ref level);
            DataParseTool.Parse(table, "profit", ref tmp);
            profit.Value = tmp;
            DataParseTool.Parse(table, "popular", ref popu);
            popular.Value = popu;
            DataParseTool.Parse(table, "state", ref tmp);
            state = (BuildState)tmp;
            DataParseTool.Parse(table, "shops", shops);
        }

        protected override Hashtable Pack()
        {
            return new Hashtable()
            {
                {"ident", ident}, {"days", days}, {"level", level}, {"profit", profit.Value},
                {"popular", popular.Value}, {"state", (int)state}, {"shops", DataCodeTool.Encode(shops)}
            };
        }
    }

    public class CanteenMgr : StorageMgrEx<CanteenData>
    {
        /// <summary>
        /// Meal income earned so far this month; MonthHandle moves it to lastfit.
        /// </summary>
        private StorageInt profit;
        private StorageInt lastfit;
        private StorageBuild build;

        /// <summary>
        /// Sum of the configured score of each canteen's current level; a canteen with no row for
        /// its level adds nothing.
        /// </summary>
        public int Score
        {
            get
            {
                int score = 0;
                ConfManager conf = ConfManager.Instance;
                foreach (CanteenData one in datas.Values)
                {
                    if (conf.CanteenLevels[one.Ident].ContainsKey(one.Level))
                    {
                        score += conf.CanteenLevels[one.Ident][one.Level].score;
                    }
                }
                return score;
            }
        }

        public StorageBuild Build
        {
            get { return build; }
        }

        public CanteenMgr(SchoolData school, string root) : base(school, root)
        {
            profit = new StorageInt(school, key + "_pro");
            lastfit = new StorageInt(school, key + "_lst");
            build = new StorageBuild(school, key + "_bud", 201);
            build.OnStateChange += OnStateChange;
        }

        public int KeepCost()
        {
            int cost = 0;
            ConfManager conf = ConfManager.Instance;
            foreach (CanteenData one in datas.Values)
            {
                if (conf.CanteenLevels[one.Ident].ContainsKey(one.Level))
                {
                    cost += conf.CanteenLevels[one.Ident][one.Level].keep_cost;
                }
            }
            return cost;
        }

        /// <summary>
        /// Total rent of all tenant shops across every canteen.
        /// </summary>
        public int MonthRent()
        {
            int cost = 0;
            ConfManager conf = ConfManager.Instance;
            foreach (CanteenData itm in datas.Values)
            {
                cost += itm.TotalRent;
            }
            return cost;
        }

        public int GetProfit()
        {
            return profit.Value;
        }

        public int GetLastfit()
        {
            return lastfit.Value;
        }

        /// <summary>
        /// Each canteen's level effect is scaled by its PopularEffect: an effect of 50 with a ratio
        /// of 1.2 adds 60. A colg_lmt below zero applies to every college.
        /// </summary>
        public float GetEffect(int colg, EffectType type)
        {
            float total = 0;
            CanteenLevel one;
            ConfManager conf = ConfManager.Instance;
            foreach (CanteenData itm in datas.Values)
            {
                if (conf.CanteenLevels[itm.Ident].ContainsKey(itm.Level))
                {
                    one = conf.CanteenLevels[itm.Ident][itm.Level];
                    if (one.colg_lmt < 0 || one.colg_lmt == colg)
                    {
                        total += one.GetEffect((int)type) * itm.PopularEffect();
                    }
                }
            }
            return total;
        }

        protected override void Load()
        {
            // The stored values are initialised before the canteens are rebuilt from the keys that
            // exist.
            build.Init();
            profit.Init();
            lastfit.Init();
            string skey;
            CanteenData one;
            foreach (CanteenItem conf in ConfManager.Instance.CanteenItems.Values)
            {
                skey = key + conf.id;
                if (root.StorageMgr.Contain(skey))
                {
                    one = new CanteenData(root, skey, conf.id);
                    datas[conf.id] = one;
                    one.Init();
                }
            }
        }

        protected override void Create()
        {
            build.Init();
            profit.Init();
            lastfit.Init();
            // If the build is not yet Normal, the canteens are created later by OnStateChange.
            if (build.State == BuildState.Normal)
            {
                InitData();
            }
        }

        protected override void DayHandle()
        {
            // Works on both the self-run and the leased canteen at once. Nothing happens while
            // teaching is 停课.
            if (root.Attr.Teach != TeachState.停课)
            {
                ConfManager conf = ConfManager.Instance;
                CanteenData own = GetData((int)CanteenIdent.自营食堂), leased = GetData((int)CanteenIdent.招商食堂);
                CanteenRate r1 = conf.CanteenRates[own.Profit.Value];
                CanteenLevel r2 = conf.CanteenLevels[leased.Ident][leased.Level];
                // The leased canteen gains popular_point from the self-run price row, raised by
                // its level's popular_ratio in ten-thousandths: 20 with a ratio of 2500 gives 25.
                leased.Popular.Change(r1.popular_point * (1 + r2.popular_ratio / 10000f));
                if (conf.CanteenRates.ContainsKey(own.Profit.Value))
                {
                    int count = root.CollegeMgr.GetStuCount() + root.CollegeMgr.GetTchCount();
                    float ratio = own.Popular.Intv + leased.Popular.Intv;
                    // Income is head count × the price row's profit: 1000 people at 3 gives 3000.
                    int add = count * r1.profit;
                    // Below a combined popularity of 10000, the self-run share is its popularity /
                    // 10000: 4000 gives 3000 × 0.4 = 1200. From 10000 up, the share is relative:
                    // 8000 against 4000 gives 2000.
                    if (ratio < 10000)
                    {
                        add = (int)((own.Popular.Intv / 10000f) * add);
                    }
                    else
                    {
                        add = (int)((own.Popular.Intv / ratio) * add);
                    }
                    profit.Value += add;
                }
            }
        }

        protected override void MonthHandle()
        {
            // The month's income becomes last month's figure, and the counter restarts at 0.
            lastfit.Value = profit.Value;
            profit.Value = 0;
        }

        /// <summary>
        /// Creates a canteen for every config item with have &gt; 0, replacing any canteen with the
        /// same id.
        /// </summary>
        private void InitData()
        {
            CanteenData one;
            foreach (CanteenItem conf in ConfManager.Instance.CanteenItems.Values)
            {
                if (conf.have > 0)
                {
                    one = new CanteenData(root, key + conf.id, conf.id);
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
