/*
 * Holds one library building's level, countdown days, build state, book count and popularity, and
 * saves itself when they change. Upgrades pass through CanUpgrade before Upgrade charges the
 * next-level cost and starts a countdown. DayHandle then counts down and raises the level by one
 * when the countdown ends. The book count and popularity each select a band in a config table
 * (BookEffect, PopularEffect), and LibraryMgr uses those results for popularity growth and effect
 * strength. Init and Pack use the same six save keys.
 */
namespace SchoolMaster.Data
{
    using System.Collections;
    using Base;
    using Conf;


    /// <summary>
    /// ＊　脚本功能：图书馆数据
    /// </summary>
    public class LibraryData : StorageData
    {
        /// <summary>
        /// 建筑主键
        /// </summary>
        private int ident;

        /// <summary>
        /// 升级天数
        /// </summary>
        private int days;

        /// <summary>
        /// 建筑等级
        /// </summary>
        private int level;
        /// <summary>
        /// The books and popular values are not plain fields, and their change events are wired to
        /// Save in the constructor.
        /// </summary>
        private IntData books;
        private FloatData popular;
        private BuildState state;

        /// <summary>
        /// 建筑主键
        /// </summary>
        public int Ident { get { return ident; } }

        /// <summary>
        /// 升级天数
        /// </summary>
        public int Days { get { return days; } }

        /// <summary>
        /// 建筑等级
        /// </summary>
        public int Level { get { return level; } }
        public IntData Books { get { return books; } }
        public FloatData Popular { get { return popular; } }
        public BuildState State { get { return state; } }

        public LibraryData(SchoolData school, string root, int ident) : base(school, root)
        {
            this.ident = ident;
            days = 0;
            level = 0;
            state = BuildState.Normal;
            // A new instance starts at level 0 in the Normal state with no books and no
            // popularity, until Create or Init fills it in.
            books = new IntData(0, 0, int.MaxValue);
            popular = new FloatData(0f, 0f, 10000f);
            // Changes reported through OnValueChange by either value are saved at once through the
            // two overloads below.
            books.OnValueChange += OnValueChange;
            popular.OnValueChange += OnValueChange;
        }

        /// <summary>
        /// 条件值
        /// </summary>
        public int CondValue(Value4_IDType type)
        {
            switch (type)
            {
                case Value4_IDType.等级: return level;
                // Popularity is reported through its Intv form, the same integer view that
                // PopularEffect uses for band lookup.
                case Value4_IDType.人气: return popular.Intv;
                case Value4_IDType.藏书: return books.Value;
                default: return 0;
            }
        }

        /// <summary>
        /// 添加效果
        /// </summary>
        public void AddEffect(Value4_IDType type, int operate, int value)
        {
            switch (type)
            {
                case Value4_IDType.等级:
                    // A level effect only ever upgrades, and only when CanUpgrade reports success.
                    // Otherwise it is ignored without any result.
                    if (operate == (int)OperateType.升级 && CanUpgrade() == ConfigType.ErrorCode.正确)
                        Upgrade();
                    break;

                case Value4_IDType.人气:
                    switch (operate)
                    {
                        // Multiply and divide are accepted but ignored for popularity and books.
                        // Only add, subtract and set change the value.
                        case (int)OperateType.乘: break;
                        case (int)OperateType.除: break;
                        case (int)OperateType.加: popular.Change(value); break;
                        case (int)OperateType.减: popular.Change(-value); break;
                        case (int)OperateType.等于: popular.Update(value); break;
                    }
                    break;

                case Value4_IDType.藏书:
                    switch (operate)
                    {
                        case (int)OperateType.乘: break;
                        case (int)OperateType.除: break;
                        case (int)OperateType.加: books.Change(value); break;
                        case (int)OperateType.减: books.Change(-value); break;
                        case (int)OperateType.等于: books.Update(value); break;
                    }
                    break;
            }
        }


        /// <summary>
        /// 状态改变
        /// </summary>
        public void Change(BuildState state, int days)
        {
            this.days = days;
            this.state = state;
            // Saves without the flag that Create passes to Save.
            Save(false);
        }


        /// <summary>
        /// 升级
        /// </summary>
        public void Upgrade()
        {
            // The current level's row holds the countdown and cost for reaching the next level.
            var conf = ConfManager.Instance.LibraryLevels[ident][level];
            days = conf.next_days;
            state = BuildState.Upgrade;
            root.Attr.Money.Change(-conf.next_cost);
            Save(false);
        }


        /// <summary>
        /// 判断是否能升级
        /// </summary>
        public ConfigType.ErrorCode CanUpgrade()
        {
            if (state != BuildState.Normal)
                return ConfigType.ErrorCode.不能升级;

            var conf = ConfManager.Instance.LibraryLevels[ident][level];
            // A next_level of zero or below marks the current level as the top one.
            if (conf.next_level <= 0)
                return ConfigType.ErrorCode.已最高等级;

            // The money check comes last, so a building that is busy or at the top level reports
            // that instead of a lack of money.
            if (!root.Attr.Money.Check(-conf.next_cost))
                return ConfigType.ErrorCode.货币不够;

            return ConfigType.ErrorCode.正确;
        }


        /// <summary>
        /// 图书效果
        /// </summary>
        public int BookEffect()
        {
            int value = books.Value;
            // Returns popular_ratio from the first band whose inclusive range holds the book
            // count. With bands 0–99 and 100–499, a count of 100 matches the second band. If no
            // band matches, it returns 0.
            foreach (var conf in ConfManager.Instance.LibraryCalc1s)
            {
                if (conf.book_dw <= value && conf.book_up >= value)
                    return conf.popular_ratio;
            }

            return 0;
        }


        /// <summary>
        /// 人气效果
        /// </summary>
        public float PopularEffect()
        {
            int value = popular.Intv;
            foreach (var conf in ConfManager.Instance.LibraryCalc2s)
            {
                if (conf.popular_dw <= value && conf.popular_up >= value)
                    return conf.ratio;
            }

            // With no matching band the multiplier is 1, which leaves LibraryMgr.GetEffect
            // unscaled.
            return 1f;
        }


        /// <summary>
        /// 创建
        /// </summary>
        protected override void Create()
        {
            var item = ConfManager.Instance.LibraryItems[ident];
            // Starting level and book count come from the library's item config.
            level = item.init_level;
            books.Value = item.init_books;
            Save(true);
        }


        /// <summary>
        /// 天处理(月初处理)
        /// </summary>
        protected override void DayHandle()
        {
            // An idle building returns early and does not save.
            if (days <= 0) return;
            days--;

            if (days == 0)
            {
                switch (state)
                {
                    case BuildState.Build:
                        state = BuildState.Normal;
                        // Finishing a build or an upgrade raises the level by exactly one and then
                        // notifies the school through a different callback for each case.
                        level++;
                        root.DoLibraryBuild(ident);
                        break;

                    case BuildState.Upgrade:
                        state = BuildState.Normal;
                        level++;
                        root.DoLibraryUpgrade(ident);
                        break;
                }

                // The money warning runs whenever a countdown reaches zero, whatever the state
                // was.
                root.DoMoneyWarning();
            }

            Save(false);
        }


        private void OnValueChange(int old, int now)
        {
            Save(false);
        }


        private void OnValueChange(float old, float now)
        {
            Save(false);
        }


        /// <summary>
        /// 重置
        /// </summary>
        public override void Reset()
        {
            days = 0;
            level = 0;
            books.Value = 0;
            popular.Value = 0;
            state = BuildState.Normal;
        }


        /// <summary>
        /// 读档时初始化
        /// </summary>
        protected override void Init(Hashtable table)
        {
            // tmp is used for both books and state. Each use parses into it and is read at once,
            // before the next use.
            int tmp = 0;
            float popularFloat = 0f;
            DataParseTool.Parse(table, "ident", ref ident);
            DataParseTool.Parse(table, "days", ref days);
            DataParseTool.Parse(table, "level", ref level);
            DataParseTool.Parse(table, "books", ref tmp);
            books.Value = tmp;

            DataParseTool.Parse(table, "popular", ref popularFloat);
            popular.Value = popularFloat;

            DataParseTool.Parse(table, "state", ref tmp);
            state = (BuildState)tmp;
        }


        /// <summary>
        /// 转换成存档数据
        /// </summary>
        protected override Hashtable Pack()
        {
            // These keys must match the ones read in Init.
            return new Hashtable()
            {
                {"ident", ident},
                {"days", days},
                {"level", level},
                {"books", books.Value},
                {"popular", popular.Value},
                {"state", (int)state},
            };
        }
    }
}
