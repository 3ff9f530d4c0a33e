/*
 * Models dormitories as stored records whose level and bed count change through timed works. A
 * caller checks CanUpgrade or CanExpend, then Upgrade or Expend pays the cost at once and starts a
 * day countdown. DayHandle counts that down and, on reaching zero, raises the level or adds the
 * beds and notifies the school. DormtryMgr holds one DormtryData per dormitory ident: it creates
 * those the config marks as owned or loads those already in storage. It sums score, per-bed upkeep
 * and effects over them, where each dormitory's effect combines its level's values with an
 * occupancy band.
 */
using System;
using System.Collections;
using SchoolMaster.Base;
using SchoolMaster.Conf;

namespace SchoolMaster.Data
{
    /// <summary>
    /// A dormitory with an ident, a level and a number of beds. Upgrade and expansion are priced
    /// and timed per bed (next_days and expend_days are fractions of a day per bed).
    /// </summary>
    public class DormtryData : StorageData
    {
        /// <summary>
        /// Config key into DormtryItems and DormtryLevels; Reset does not clear it.
        /// </summary>
        private int ident;
        /// <summary>
        /// Days left on the running work; zero means no work is counting down.
        /// </summary>
        private int days;
        private int level;
        /// <summary>
        /// Current bed count; upgrade cost and time scale with it.
        /// </summary>
        private int capacity;
        /// <summary>
        /// Beds pending from a running expansion, added to capacity when the expansion completes.
        /// </summary>
        private int expend;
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

        public int Capacity
        {
            get { return capacity; }
        }

        public BuildState State
        {
            get { return state; }
        }

        public DormtryData(SchoolData school, string root, int ident) : base(school, root)
        {
            this.ident = ident;
            days = 0;
            level = 0;
            capacity = 0;
            expend = 0;
            state = BuildState.Normal;
        }

        /// <summary>
        /// Cost and time come from the current level's row and scale with the bed count. Days is
        /// rounded up, so next_days 0.05 with 50 beds gives 2.5, stored as 3 days. Money is taken
        /// now, not on completion, so callers pass CanUpgrade first.
        /// </summary>
        public void Upgrade()
        {
            DormtryLevel conf = ConfManager.Instance.DormtryLevels[ident][level];
            days = (int)Math.Ceiling(conf.next_days * capacity);
            state = BuildState.Upgrade;
            root.Attr.Money.Change(-conf.next_cost * capacity);
            Save(false);
        }

        /// <summary>
        /// Checks run in order: a running work, then a top level (next_level ≤ 0), then money, so
        /// the first failing rule is the one reported. The cost product is formed in long before
        /// the money check.
        /// </summary>
        public ConfigType.ErrorCode CanUpgrade()
        {
            if (state != BuildState.Normal)
            {
                return ConfigType.ErrorCode.不能升级;
            }
            DormtryLevel conf = ConfManager.Instance.DormtryLevels[ident][level];
            if (conf.next_level <= 0)
            {
                return ConfigType.ErrorCode.已最高等级;
            }
            if (!root.Attr.Money.Check(-(long)conf.next_cost * capacity))
            {
                return ConfigType.ErrorCode.货币不够;
            }
            return ConfigType.ErrorCode.正确;
        }

        /// <summary>
        /// 扩建 count 个床位
        /// </summary>
        public void Expend(int count)
        {
            // Time and cost scale with the added beds, not the current capacity: expend_days 0.1
            // for 25 beds gives ceil(2.5) = 3 days.
            DormtryLevel conf = ConfManager.Instance.DormtryLevels[ident][level];
            days = (int)Math.Ceiling(conf.expend_days * count);
            expend = count;
            state = BuildState.Expend;
            root.Attr.Money.Change(-conf.expend_cost * count);
            Save(false);
        }

        public ConfigType.ErrorCode CanExpend(int count)
        {
            if (state != BuildState.Normal)
            {
                return ConfigType.ErrorCode.不能扩容;
            }
            // The count must lie in 1..expend_limit of this dormitory's item.
            if (count <= 0 || count > ConfManager.Instance.DormtryItems[ident].expend_limit)
            {
                return ConfigType.ErrorCode.扩建数量不对;
            }
            DormtryLevel conf = ConfManager.Instance.DormtryLevels[ident][level];
            if (!root.Attr.Money.Check(-(long)conf.expend_cost * count))
            {
                return ConfigType.ErrorCode.货币不够;
            }
            return ConfigType.ErrorCode.正确;
        }

        /// <summary>
        /// A new dormitory starts at the item's init_level and init_capacity.
        /// </summary>
        protected override void Create()
        {
            DormtryItem item = ConfManager.Instance.DormtryItems[ident];
            level = item.init_level;
            capacity = item.init_capacity;
            Save(true);
        }

        /// <summary>
        /// Decrements before testing, so a work with days 1 completes on the next daily call. With
        /// no work running it returns without saving.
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
                    case BuildState.Upgrade:
                        state = BuildState.Normal;
                        ++level;
                        root.DoDormtryUpgrade(ident);
                        break;
                    case BuildState.Expend:
                        state = BuildState.Normal;
                        capacity += expend;
                        expend = 0;
                        root.DoDormtryExpend(ident);
                        break;
                }
                // Runs on the completion of any work, whichever state it was in.
                root.DoMoneyWarning();
            }
            Save(false);
        }

        /// <summary>
        /// Clears the level and beds but keeps ident, and does not save.
        /// </summary>
        public override void Reset()
        {
            days = 0;
            level = 0;
            capacity = 0;
            expend = 0;
            state = BuildState.Normal;
        }

        protected override void Init(Hashtable table)
        {
            int tmp = 0;
            DataParseTool.Parse(table, "ident", ref ident);
            DataParseTool.Parse(table, "days", ref days);
            DataParseTool.Parse(table, "level", ref level);
            DataParseTool.Parse(table, "capacity", ref capacity);
            DataParseTool.Parse(table, "expend", ref expend);
            // State is stored as its int value and cast back.
            DataParseTool.Parse(table, "state", ref tmp);
            state = (BuildState)tmp;
        }

        protected override Hashtable Pack()
        {
            return new Hashtable()
            {
                {"ident", ident}, {"days", days}, {"level", level}, {"capacity", capacity},
                {"expend", expend}, {"state", (int)state}
            };
        }
    }

    /// <summary>
    /// The dormitories: dormitory 1 houses the students, the others the teachers. Upkeep is per
    /// bed, and occupancy (people per bed) adds the effects of DormtryCalc1 (students) or
    /// DormtryCalc2 (teachers).
    /// </summary>
    public class DormtryMgr : StorageMgrEx<DormtryData>
    {
        /// <summary>
        /// Levels missing from the ident's level table add nothing.
        /// </summary>
        public int Score
        {
            get
            {
                int score = 0;
                ConfManager conf = ConfManager.Instance;
                foreach (DormtryData one in datas.Values)
                {
                    if (conf.DormtryLevels[one.Ident].ContainsKey(one.Level))
                    {
                        score += conf.DormtryLevels[one.Ident][one.Level].score;
                    }
                }
                return score;
            }
        }

        public DormtryMgr(SchoolData school, string root) : base(school, root)
        {
        }

        /// <summary>
        /// Upkeep is the level's keep_cost times the beds: 3 per bed with 200 beds costs 600.
        /// </summary>
        public int KeepCost()
        {
            int cost = 0;
            ConfManager conf = ConfManager.Instance;
            foreach (DormtryData one in datas.Values)
            {
                if (conf.DormtryLevels[one.Ident].ContainsKey(one.Level))
                {
                    cost += conf.DormtryLevels[one.Ident][one.Level].keep_cost * one.Capacity;
                }
            }
            return cost;
        }

        /// <summary>
        /// Each dormitory adds its level effect when the level is limited to no college (colg_lmt
        /// &lt; 0) or to this one. It then adds an occupancy effect from the first band containing
        /// its people per bed; bands are inclusive at both ends.
        /// </summary>
        public float GetEffect(int colg, EffectType type)
        {
            float total = 0;
            float ratio;
            DormtryLevel one;
            ConfManager conf = ConfManager.Instance;
            foreach (DormtryData itm in datas.Values)
            {
                if (conf.DormtryLevels[itm.Ident].ContainsKey(itm.Level))
                {
                    one = conf.DormtryLevels[itm.Ident][itm.Level];
                    if (one.colg_lmt < 0 || one.colg_lmt == colg)
                    {
                        total += one.GetEffect((int)type);
                    }
                }
                // A dormitory with no beds still gives its level effect but skips occupancy, which
                // would divide by zero.
                if (itm.Capacity <= 0)
                {
                    continue;
                }
                if (itm.Ident == 1)
                {
                    // 600 students in 500 beds gives ratio 1.2, matched to the DormtryCalc1 row
                    // whose ratio_dw ≤ 1.2 ≤ ratio_up; only the first matching row counts.
                    ratio = (float)root.CollegeMgr.GetStuCount() / itm.Capacity;
                    foreach (DormtryCalc1 calc in conf.DormtryCalc1s)
                    {
                        if (calc.ratio_dw <= ratio && calc.ratio_up >= ratio)
                        {
                            total += calc.GetEffect((int)type);
                            break;
                        }
                    }
                }
                else
                {
                    // Each teacher dormitory divides the whole teacher count by its own beds.
                    ratio = (float)root.CollegeMgr.GetTchCount() / itm.Capacity;
                    foreach (DormtryCalc2 calc in conf.DormtryCalc2s)
                    {
                        if (calc.ratio_dw <= ratio && calc.ratio_up >= ratio)
                        {
                            total += calc.GetEffect((int)type);
                            break;
                        }
                    }
                }
            }
            return total;
        }

        /// <summary>
        /// Only dormitories with a record under key plus ident are rebuilt; the others stay absent.
        /// </summary>
        protected override void Load()
        {
            string skey;
            DormtryData one;
            foreach (DormtryItem conf in ConfManager.Instance.DormtryItems.Values)
            {
                skey = key + conf.id;
                if (root.StorageMgr.Contain(skey))
                {
                    one = new DormtryData(root, skey, conf.id);
                    datas[conf.id] = one;
                    one.Init();
                }
            }
        }

        /// <summary>
        /// A fresh school gets only the dormitories whose item has have &gt; 0.
        /// </summary>
        protected override void Create()
        {
            DormtryData one;
            foreach (DormtryItem conf in ConfManager.Instance.DormtryItems.Values)
            {
                if (conf.have > 0)
                {
                    one = new DormtryData(root, key + conf.id, conf.id);
                    datas[conf.id] = one;
                    one.Init();
                }
            }
        }
    }
}
