/*
 * Owns a school's logistics buildings, keyed by config ID, and sums score, upkeep and effect
 * values from each building's current level row. There is no build-record gate here: Create makes
 * every building marked as present from the start. DoBuild adds others once CanBuild passes,
 * storing each under the manager key plus its ID. Load recreates only the buildings whose storage
 * key exists.
 */
namespace SchoolMaster.Data
{
    using Conf;

    /// <summary>
    /// ＊　脚本功能：建筑后勤管理器
    /// </summary>
    public class LogistcMgr : StorageMgrEx<LogistcData>
    {
        public int Score
        {
            get
            {
                var result = 0;
                var config = ConfManager.Instance;
                foreach (var data in datas.Values)
                {
                    // Buildings whose level has no config row add no score.
                    if (config.LogistcLevels[data.Ident].ContainsKey(data.Level))
                        result += config.LogistcLevels[data.Ident][data.Level].score;
                }

                return result;
            }
        }

        public LogistcMgr(SchoolData school, string root) : base(school, root)
        {
        }


        /// <summary>
        /// 总维护费
        /// </summary>
        public int KeepCost()
        {
            var result = 0;
            var config = ConfManager.Instance;
            foreach (var data in datas.Values)
            {
                if (config.LogistcLevels[data.Ident].ContainsKey(data.Level))
                    result += config.LogistcLevels[data.Ident][data.Level].keep_cost;
            }

            return result;
        }


        /// <summary>
        /// 获取功能效果
        /// </summary>
        public float GetEffect(int colg, EffectType type)
        {
            float result = 0f;
            LogistcLevel conf;
            var config = ConfManager.Instance;
            foreach (var data in datas.Values)
            {
                if (config.LogistcLevels[data.Ident].ContainsKey(data.Level))
                {
                    conf = config.LogistcLevels[data.Ident][data.Level];
                    // A negative colg_lmt applies to every colg value. Unlike the library manager,
                    // effects are not scaled by any multiplier.
                    if (conf.colg_lmt < 0 || conf.colg_lmt == colg)
                        result += conf.GetEffect((int)type);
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
            var item = ConfManager.Instance.LogistcItems[id];
            // This key format matches the one Load checks, so a built building is restored from
            // its save.
            var data = new LogistcData(root, key + id.ToString(), id);
            // Change saves the record in the Build state, and the building's own DayHandle counts
            // the build time down.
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
            // Each config ID can exist once, whether finished or still being built.
            if (datas.ContainsKey(id))
                return ConfigType.ErrorCode.已经创建了;

            var config = ConfManager.Instance;
            if (!config.LogistcItems.ContainsKey(id))
                return ConfigType.ErrorCode.没有该配置;

            // 需求
            var item = config.LogistcItems[id];
            if (!root.Attr.Money.Check(-item.build_cost))
                return ConfigType.ErrorCode.货币不够;

            return ConfigType.ErrorCode.正确;
        }


        /// <summary>
        /// 加载
        /// </summary>
        protected override void Load()
        {
            string confKey;
            LogistcData data;
            foreach (var item in ConfManager.Instance.LogistcItems.Values)
            {
                confKey = key + item.id.ToString();
                // IDs with no stored entry are skipped, so buildings never built stay absent.
                if (!root.StorageMgr.Contain(confKey))
                    continue;

                data = new LogistcData(root, confKey, item.id);
                datas[item.id] = data;
                data.Init();
            }
        }


        /// <summary>
        /// 创建
        /// </summary>
        protected override void Create()
        {
            LogistcData data;
            foreach (var item in ConfManager.Instance.LogistcItems.Values)
            {
                // Only items whose have value is above zero exist in a new school.
                if (item.have > 0)
                {
                    data = new LogistcData(root, key + item.id.ToString(), item.id);
                    datas[item.id] = data;
                    data.Init();
                }
            }
        }
    }
}
