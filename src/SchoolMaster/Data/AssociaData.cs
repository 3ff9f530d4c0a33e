/*
 * Keeps one student association's saved state and runs its daily build countdown. Init and Pack
 * move ident, days, level, popularity and state through a Hashtable. The support flag lives in a
 * separate StorageInt under the key plus "_sup", which Load and Create set up alongside the main
 * record. Build and upgrade follow one path: Change or Upgrade sets a day count and a state,
 * DayHandle counts it down, and at zero it raises the level by one and tells the school. The
 * finished countdown and both support methods raise the school's money warning.
 */
using System.Collections;
using SchoolMaster.Base;
using SchoolMaster.Conf;

namespace SchoolMaster.Data
{
    /// <summary>
    /// One student association: an ident, a level, a build timer, popularity from 0 to 10000 and
    /// a support flag. A new association starts at level 1; one being built reaches level 1 when
    /// its countdown ends. The school pays the upkeep of clubs it built or supports.
    /// </summary>
    public class AssociaData : StorageData
    {
        private int ident;
        private int days;
        private int level;
        private FloatData popular;
        private BuildState state;
        /// <summary>
        /// This flag is stored apart from the Pack record, so Load reads it through support.Init
        /// rather than through Init(table).
        /// </summary>
        private StorageInt support;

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

        public StorageInt Support
        {
            get { return support; }
        }

        /// <summary>
        /// Returns 0 when the current level has no row in the level table, or when the item's
        /// active value is at most 0 and support is 0. Otherwise it returns that level's keep_cost.
        /// So with active at 0, turning support on moves upkeep from 0 to keep_cost.
        /// </summary>
        public int KeepCost
        {
            get
            {
                ConfManager conf = ConfManager.Instance;
                if (!conf.AssociaLevels[ident].ContainsKey(level))
                {
                    return 0;
                }
                if (conf.AssociaItems[ident].active <= 0 && support.Value == 0)
                {
                    return 0;
                }
                return conf.AssociaLevels[ident][level].keep_cost;
            }
        }

        public AssociaData(SchoolData school, string root, int ident) : base(school, root)
        {
            this.ident = ident;
            days = 0;
            level = 0;
            state = BuildState.Normal;
            popular = new FloatData(0, 0, 10000);
            // The suffix keeps the flag's storage key distinct from this record's own key.
            support = new StorageInt(school, key + "_sup");
            // Popularity changes are saved at once through OnValueChange, while days, level and
            // state are saved by the methods that change them.
            popular.OnValueChange += OnValueChange;
        }

        public void Change(BuildState state, int days)
        {
            this.days = days;
            this.state = state;
            Save(false);
        }

        /// <summary>
        /// Reads the row for the current level, whose next_days and next_cost describe the step up.
        /// At level 2, for example, it charges that row's next_cost now, and the level becomes 3
        /// only when DayHandle ends the countdown. It checks nothing itself, so callers run
        /// CanUpgrade first.
        /// </summary>
        public void Upgrade()
        {
            AssociaLevel conf = ConfManager.Instance.AssociaLevels[ident][level];
            days = conf.next_days;
            state = BuildState.Upgrade;
            root.Attr.Money.Change(-conf.next_cost);
            Save(false);
        }

        /// <summary>
        /// The checks run in order: a countdown in progress, then no next level, then money.
        /// Money.Check is passed the negative cost that Upgrade would apply.
        /// </summary>
        public ConfigType.ErrorCode CanUpgrade()
        {
            if (state != BuildState.Normal)
            {
                return ConfigType.ErrorCode.不能升级;
            }
            AssociaLevel conf = ConfManager.Instance.AssociaLevels[ident][level];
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
        /// Support is refused at the highest level, and when the money cannot cover a month of
        /// upkeep.
        /// </summary>
        public ConfigType.ErrorCode CanSupport()
        {
            AssociaLevel conf = ConfManager.Instance.AssociaLevels[ident][level];
            // Here the top level is detected by a negative next_cost, whereas CanUpgrade tests
            // next_level.
            if (conf.next_cost < 0)
            {
                return ConfigType.ErrorCode.已最高等级;
            }
            if (!root.Attr.Money.Check(-conf.keep_cost))
            {
                return ConfigType.ErrorCode.货币不够;
            }
            return ConfigType.ErrorCode.正确;
        }

        public void DoSupport()
        {
            // Support changes KeepCost, so the school's money warning is raised right after.
            support.Value = 1;
            root.DoMoneyWarning();
        }

        public void NotSupport()
        {
            support.Value = 0;
            root.DoMoneyWarning();
        }

        protected override void Load()
        {
            base.Load();
            support.Init();
        }

        /// <summary>
        /// A fresh association starts at level 1 with support off and is saved at once.
        /// </summary>
        protected override void Create()
        {
            level = 1;
            support.Init(0);
            Save(true);
        }

        /// <summary>
        /// Does nothing while days is 0 or less. Otherwise one day passes. When the count reaches
        /// 0, Build and Upgrade both end in Normal with the level raised by one and the matching
        /// school event; other states simply stop counting. The money warning follows in every
        /// case, and the record is saved on each counting day.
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
                        root.DoAssociaBuild(ident);
                        break;
                    case BuildState.Upgrade:
                        state = BuildState.Normal;
                        ++level;
                        root.DoAssociaUpgrade(ident);
                        break;
                }
                root.DoMoneyWarning();
            }
            Save(false);
        }

        private void OnValueChange(float old, float now)
        {
            Save(false);
        }

        public override void Reset()
        {
            days = 0;
            level = 0;
            popular.Value = 0;
            state = BuildState.Normal;
            support.Reset();
        }

        protected override void Init(Hashtable table)
        {
            // tmp and popu are locals because state is stored as an int and popularity must go
            // through the FloatData setter rather than replacing the object.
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
}
