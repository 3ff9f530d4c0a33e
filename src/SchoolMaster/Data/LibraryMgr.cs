/*
 * Owns a school's library buildings, keyed by config ID, and sums their score, upkeep, effect
 * bonuses and association bonuses from per-level config rows. Libraries appear only once the
 * manager's build record reaches the Normal state, either at Create or later through
 * OnStateChange, and InitData then creates the libraries configured as present from the start.
 * DoBuild adds more, each stored under the manager key plus its ID. Load checks for that same key
 * to rebuild saved libraries. DayHandle buys books automatically and grows popularity on two
 * configured days.
 */
namespace SchoolMaster.Data
{
    using Base;
    using Conf;


    /// <summary>
    /// ＊　脚本功能：图书馆管理器
    /// </summary>
    public class LibraryMgr : StorageMgrEx<LibraryData>
    {
        /// <summary>
        /// A value above zero turns on automatic book buying in DayHandle. InitData resets it to 0.
        /// </summary>
        private StorageInt auto;
        private StorageBuild build;

        public int Score
        {
            get
            {
                var result = 0;
                var config = ConfManager.Instance;
                foreach (var data in datas.Values)
                {
                    // A library whose level has no config row, such as one still at level 0, adds
                    // no score.
                    if (config.LibraryLevels[data.Ident].ContainsKey(data.Level))
                        result += config.LibraryLevels[data.Ident][data.Level].score;
                }

                return result;
            }
        }
        public StorageInt Auto { get { return auto; } }
        public StorageBuild Build { get { return build; } }

        public LibraryMgr(SchoolData school, string root) : base(school, root)
        {
            auto = new StorageInt(school, key + "_auto");
            // The build record uses the library rule ID, and its state changes trigger
            // OnStateChange.
            build = new StorageBuild(school, key + "_bud", (int)RuleIDType.图书馆);
            build.OnStateChange += OnStateChange;
        }


        /// <summary>
        /// 总维护费
        /// </summary>
        public int KeepCost()
        {
            // Total upkeep for all libraries. Levels missing from config cost nothing.
            var result = 0;
            var config = ConfManager.Instance;
            foreach (var data in datas.Values)
            {
                if (config.LibraryLevels[data.Ident].ContainsKey(data.Level))
                    result += config.LibraryLevels[data.Ident][data.Level].keep_cost;
            }

            return result;
        }


        /// <summary>
        /// 获取功能效果
        /// </summary>
        public float GetEffect(int colg, EffectType type)
        {
            float result = 0f;
            LibraryLevel conf;
            var config = ConfManager.Instance;
            foreach (var data in datas.Values)
            {
                if (config.LibraryLevels[data.Ident].ContainsKey(data.Level))
                {
                    conf = config.LibraryLevels[data.Ident][data.Level];
                    // Each matching effect is scaled by that library's popularity multiplier. An
                    // effect of 10 with a ratio of 1.5 adds 15.
                    if (conf.colg_lmt < 0 || conf.colg_lmt == colg)
                        result += conf.GetEffect((int)type) * data.PopularEffect();
                }
            }

            return result;
        }


        /// <summary>
        /// 联合会加成
        /// </summary>
        /// <param name="id">联合会ID</param>
        /// <returns>万分比(加11100就是加1.11)</returns>
        public int AssociaAdd(int id)
        {
            int result = 0;
            LibraryLevel conf;
            var config = ConfManager.Instance;
            foreach (var data in datas.Values)
            {
                if (config.LibraryLevels[data.Ident].ContainsKey(data.Level))
                {
                    conf = config.LibraryLevels[data.Ident][data.Level];
                    // Bonuses are in ten-thousandths and add up: two matching libraries giving
                    // 1000 and 500 return 1500, which is +0.15.
                    if (id == conf.associa_key)
                        result += conf.associa_add;
                }
            }

            return result;
        }


        /// <summary>
        /// 尝试创建
        /// 一个建筑同一时刻只能创建一个
        /// </summary>
        public ConfigType.ErrorCode DoBuild(int id)
        {
            var result = CanBuild(id);
            if (result != ConfigType.ErrorCode.正确) return result;

            // 需求
            var item = ConfManager.Instance.LibraryItems[id];
            // The key is the manager key plus the ID, which is the same key Load checks, so the
            // new library is found again after saving.
            var data = new LibraryData(root, key + id.ToString(), id);
            // Change saves the new record in the Build state with the configured countdown, and
            // DayHandle of the record takes it from there.
            data.Change(BuildState.Build, item.build_days);
            root.Attr.Money.Change(-item.build_cost);
            datas[id] = data;

            return result;
        }


        /// <summary>
        /// 判断创建
        /// </summary>
        public ConfigType.ErrorCode CanBuild(int id)
        {
            // Only one library per config ID can exist, whether it is finished or still being
            // built.
            if (datas.ContainsKey(id))
                return ConfigType.ErrorCode.已经创建了;

            var config = ConfManager.Instance;
            if (!config.LibraryItems.ContainsKey(id))
                return ConfigType.ErrorCode.没有该配置;

            // 需求
            var item = config.LibraryItems[id];
            if (!root.Attr.Money.Check(-item.build_cost))
                return ConfigType.ErrorCode.货币不够;

            return ConfigType.ErrorCode.正确;
        }


        /// <summary>
        /// 加载
        /// </summary>
        protected override void Load()
        {
            auto.Init();
            build.Init();
            string confKey;
            LibraryData data;
            foreach (var item in ConfManager.Instance.LibraryItems.Values)
            {
                confKey = key + item.id.ToString();
                // Only libraries that have a stored entry are recreated.
                if (!root.StorageMgr.Contain(confKey))
                    continue;

                data = new LibraryData(root, confKey, item.id);
                datas[item.id] = data;
                data.Init();
            }
        }


        /// <summary>
        /// 创建
        /// </summary>
        protected override void Create()
        {
            build.Init();
            // Libraries are seeded only when the build record is already Normal. Otherwise
            // OnStateChange seeds them once it becomes Normal.
            if (build.State == BuildState.Normal)
                InitData();
        }


        /// <summary>
        /// 天处理(月初处理)
        /// </summary>
        protected override void DayHandle()
        {
            var config = ConfManager.Instance;
            var day = root.TimeMgr.CurrentDay;
            // Book buying and popularity growth are an if/else pair, so with auto on, a popularity
            // day equal to the book day gets no popularity growth.
            if (auto.Value > 0 && day == config.GetConstInt("LibraryBookDay"))
            {
                int allnum = 0;
                int allcost = 0;
                int curnum, curcost;
                LibraryLevel conf;
                foreach (var data in datas.Values)
                {
                    if (config.LibraryLevels[data.Ident].ContainsKey(data.Level))
                    {
                        conf = config.LibraryLevels[data.Ident][data.Level];
                        // max_buy + 1 is passed as the upper argument, and the cost is that count
                        // times the item's book price.
                        curnum = CommonTool.Random(conf.min_buy, conf.max_buy + 1);
                        curcost = curnum * config.LibraryItems[data.Ident].book_price;
                        // The check uses the running total plus this library's cost, and the first
                        // library that cannot be afforded stops the purchase for it and for every
                        // later library.
                        if (!root.Attr.Money.Check(-allcost - curcost))
                            break;

                        allnum += curnum;
                        allcost += curcost;
                        // Books are added at once, but the money is charged in one sum after the
                        // loop.
                        data.Books.Change(curnum);
                    }
                }

                // Money is taken and a prompt is shown only when at least one book was bought.
                if (allnum > 0)
                {
                    root.Attr.Money.Change(-allcost);
                    string notify = string.Format(DescribeTool.GetShowDesc("LibraryBookNotify"), allnum, allcost);
                    root.DoSchoolPrompt(notify);
                }
            }
            else if (root.Attr.Teach != TeachState.停课 && day == config.GetConstInt("LibraryPopularDay"))
            {
                LibraryLevel conf;
                foreach (var data in datas.Values)
                {
                    if (config.LibraryLevels[data.Ident].ContainsKey(data.Level))
                    {
                        conf = config.LibraryLevels[data.Ident][data.Level];
                        // Association and book bonuses are in ten-thousandths and the total is
                        // multiplied by 30. Example: popular_point 2 with bonuses 1000 + 500 gives
                        // 2 × 1.15 × 30 = 69.
                        float curaddpoi = conf.popular_point * (1f + (root.AssociaMgr.LibraryAdd(conf.id) +
                            data.BookEffect()) / 10000f) * 30f;
                        data.Popular.Change(curaddpoi);
                    }
                }
            }
        }


        /// <summary>
        /// 初始化数据
        /// </summary>
        private void InitData()
        {
            // Seeding also turns automatic buying off.
            auto.Init(0);
            LibraryData data;
            foreach (var item in ConfManager.Instance.LibraryItems.Values)
            {
                if (item.have > 0)
                {
                    data = new LibraryData(root, key + item.id.ToString(), item.id);
                    datas[item.id] = data;
                    data.Init();
                }
            }
        }


        // 状态改变
        private void OnStateChange(BuildState info)
        {
            // Reacts only when the build record becomes Normal, and then creates the starting
            // libraries.
            if (build.State == BuildState.Normal)
                InitData();
        }
    }
}
