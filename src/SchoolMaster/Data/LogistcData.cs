/*
 * Holds one logistics building's level, countdown days and build state, and saves itself when they
 * change. Each DayHandle call first grants cooperation points for the current level through the
 * cooperation manager. It then advances any build or upgrade countdown and raises the level by one
 * when the countdown ends. Upgrade requests pass through CanUpgrade before Upgrade charges the
 * cost and starts the countdown. Init and Pack use the same four save keys.
 */
namespace SchoolMaster.Data
{
    using System.Collections;
    using Conf;

    /// <summary>
    /// ＊　脚本功能：建筑后勤数据
    /// </summary>
    public class LogistcData : StorageData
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
        public BuildState State { get { return state; } }

        public LogistcData(SchoolData school, string root, int ident) : base(school, root)
        {
            this.ident = ident;
            days = 0;
            level = 0;
            state = BuildState.Normal;
        }


        /// <summary>
        /// 条件值
        /// </summary>
        public int CondValue(Value8_IDType type)
        {
            // Level is the only condition value. Every other type gives 0.
            switch (type)
            {
                case Value8_IDType.等级:
                    return level;
            }

            return 0;
        }


        /// <summary>
        /// 添加效果
        /// </summary>
        public void AddEffect(Value8_IDType type, int operate, int value)
        {
            switch (type)
            {
                case Value8_IDType.等级:
                    // Upgrades happen only for the 升级 operation when CanUpgrade succeeds. Other
                    // types and operations do nothing.
                    if (operate == (int)OperateType.升级 && CanUpgrade() == ConfigType.ErrorCode.正确)
                        Upgrade();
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
            Save(false);
        }


        /// <summary>
        /// 升级
        /// </summary>
        public void Upgrade()
        {
            // The current level's row supplies the countdown and the cost for reaching the next
            // level.
            var conf = ConfManager.Instance.LogistcLevels[ident][level];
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

            var conf = ConfManager.Instance.LogistcLevels[ident][level];
            // A next_level of zero or below means the building is already at its top level.
            if (conf.next_level <= 0)
                return ConfigType.ErrorCode.已最高等级;

            if (!root.Attr.Money.Check(-conf.next_cost))
                return ConfigType.ErrorCode.货币不够;

            return ConfigType.ErrorCode.正确;
        }


        /// <summary>
        /// 创建
        /// </summary>
        protected override void Create()
        {
            var item = ConfManager.Instance.LogistcItems[ident];
            // The starting level comes from the item config, and Create saves with the true flag.
            level = item.init_level;
            Save(true);
        }


        /// <summary>
        /// 天处理(月初处理)
        /// </summary>
        protected override void DayHandle()
        {
            var config = ConfManager.Instance;
            // Points are granted before the countdown's early return, so they come in on every
            // call, even while the building is idle or upgrading.
            if (config.LogistcLevels[ident].ContainsKey(level))
            {
                var conf = config.LogistcItems[ident];
                // The item's coopera value picks the target, and the level row sets the points
                // given each day.
                root.CooperaMgr.HandlePoint(conf.coopera, config.LogistcLevels[ident][level].per_point);
            }

            // With no countdown running, nothing more happens and nothing is saved.
            if (days <= 0) return;
            days--;

            if (days == 0)
            {
                switch (state)
                {
                    case BuildState.Build:
                        state = BuildState.Normal;
                        // Completing a build or an upgrade adds exactly one level and then
                        // notifies the school through a different callback for each case.
                        level++;
                        root.DoLogistcBuild(ident);
                        break;

                    case BuildState.Upgrade:
                        state = BuildState.Normal;
                        level++;
                        root.DoLogistcUpgrade(ident);
                        break;
                }

                // The money warning runs whenever a countdown reaches zero.
                root.DoMoneyWarning();
            }

            Save(false);
        }


        private void OnValueChange(int old, int now)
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
            state = BuildState.Normal;
        }


        /// <summary>
        /// 读档时初始化
        /// </summary>
        protected override void Init(Hashtable table)
        {
            // The state is parsed as an int and then cast to BuildState, matching the int written
            // by Pack.
            int stateInt = 0;
            DataParseTool.Parse(table, "ident", ref ident);
            DataParseTool.Parse(table, "days", ref days);
            DataParseTool.Parse(table, "level", ref level);
            DataParseTool.Parse(table, "state", ref stateInt);
            state = (BuildState)stateInt;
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
                {"state", (int)state},
            };
        }
    }
}
