/*
 * Models business fields. Each BusinessData is one field that may hold a shop (kind and name ids)
 * whose popularity drives profit, and BusinessMgr keeps the fields keyed by field number. Each
 * day, a field with a shop adds popularity × the school level's business_add to profit and shifts
 * its popularity by a random percentage. Each month, profit moves to lastfit and the refresh flag
 * is restored. The next field to open always has the id count + 1. RandomShop draws a kind and
 * name that no current shop uses where possible, and Create opens the free fields, giving some of
 * them a shop.
 */
using System.Collections.Generic;
using System.Collections;
using SchoolMaster.Base;
using SchoolMaster.Conf;

namespace SchoolMaster.Data
{
    public class BusinessData : StorageData
    {
        private int field;
        private int skind;
        private int sname;
        private int profit;
        /// <summary>
        /// 1 while a refresh is still allowed this month; DoRefresh clears it and MonthHandle
        /// restores it.
        /// </summary>
        private int lastfit;
        private int refresh;
        private FloatData popular;

        public int Field
        {
            get { return this.field; }
        }

        public int Skind
        {
            get { return skind; }
        }

        public int Sname
        {
            get { return sname; }
        }

        public int Profit
        {
            get { return profit; }
        }

        public int Lastfit
        {
            get { return lastfit; }
        }

        public FloatData Popular
        {
            get { return popular; }
        }

        public BusinessData(SchoolData school, string root, int field) : base(school, root)
        {
            this.field = field;
            skind = 0;
            sname = 0;
            profit = 0;
            lastfit = 0;
            refresh = 1;
            popular = new FloatData(0, 0, 10000);
            // Every popularity change saves the record.
            popular.OnValueChange += OnValueChange;
        }

        public bool HasShop()
        {
            return skind > 0;
        }

        public string ShopName()
        {
            ConfManager conf = ConfManager.Instance;
            // Builds the display name from the localised shop name followed by the localised kind.
            return LanguageTool.Get(conf.BusinessNames[sname].name) + LanguageTool.Get(conf.BusinessKinds[skind].name);
        }

        /// <summary>
        /// The popularity passed in replaces the current one outright; it is not added to it.
        /// </summary>
        public void AddShop(int kind, int name, int popular)
        {
            skind = kind;
            sname = name;
            this.popular.Value = popular;
            Save(false);
        }

        public void DelShop()
        {
            skind = 0;
            sname = 0;
            popular.Value = 0;
            Save(false);
        }

        public void DoRefresh()
        {
            refresh = 0;
            Save(false);
        }

        public bool CanRefresh()
        {
            return refresh != 0;
        }

        /// <summary>
        /// Only charges the find cost; choosing and placing a shop is left to RandomShop and
        /// AddShop.
        /// </summary>
        public ConfigType.ErrorCode DoFind()
        {
            ConfigType.ErrorCode error = CanFind();
            if (error != ConfigType.ErrorCode.正确)
            {
                return error;
            }
            int cost = FindCost();
            root.Attr.Money.Change(-cost);
            return error;
        }

        public ConfigType.ErrorCode CanFind()
        {
            int cost = FindCost();
            if (!root.Attr.Money.Check(-cost))
            {
                return ConfigType.ErrorCode.货币不够;
            }
            return ConfigType.ErrorCode.正确;
        }

        /// <summary>
        /// The cost depends only on the school's current level, through its business_find value.
        /// </summary>
        public int FindCost()
        {
            SchoolLevel level = ConfManager.Instance.SchoolLevels[root.Attr.Level.Value];
            return level.business_find;
        }

        protected override void DayHandle()
        {
            ConfManager conf = ConfManager.Instance;
            // Fields without a shop, and days when teaching is 停课, earn nothing and keep their
            // popularity unchanged.
            if (skind > 0 && root.Attr.Teach != TeachState.停课)
            {
                BusinessField bf = conf.BusinessFields[field];
                SchoolLevel level = conf.SchoolLevels[root.Attr.Level.Value];
                float add = level.business_add;
                // Example: popularity 200 with business_add 0.5 adds 100 to profit; the cast
                // truncates any fraction.
                profit += (int)(popular.Value * add);
                // The random draw is a percentage of the current popularity: popularity 200 with a
                // draw of 4 adds 8, and a negative draw lowers it.
                float delta = popular.Value * CommonTool.Random(bf.change_dw, bf.change_up) / 100;
                popular.Change(delta);
            }
        }

        protected override void MonthHandle()
        {
            // Runs whether or not the field has a shop, so lastfit always holds the previous
            // month's total.
            lastfit = profit;
            profit = 0;
            refresh = 1;
            Save(false);
        }

        private void OnValueChange(float old, float now)
        {
            Save(false);
        }

        /// <summary>
        /// The field number is kept, so the record stays bound to its slot.
        /// </summary>
        public override void Reset()
        {
            skind = 0;
            sname = 0;
            profit = 0;
            lastfit = 0;
            refresh = 1;
            popular.Value = 0;
        }

        protected override void Init(Hashtable table)
        {
            // Popularity is parsed into a local and then assigned, because it lives inside a
            // FloatData and not a plain field.
            float popu = 0;
            DataParseTool.Parse(table, "field", ref field);
            DataParseTool.Parse(table, "skind", ref skind);
            DataParseTool.Parse(table, "sname", ref sname);
            DataParseTool.Parse(table, "profit", ref profit);
            DataParseTool.Parse(table, "lastfit", ref lastfit);
            DataParseTool.Parse(table, "refresh", ref refresh);
            DataParseTool.Parse(table, "popular", ref popu);
            popular.Value = popu;
        }

        /// <summary>
        /// Keys must match the ones Init parses.
        /// </summary>
        protected override Hashtable Pack()
        {
            return new Hashtable()
            {
                {"field", field}, {"skind", skind}, {"sname", sname}, {"profit", profit},
                {"lastfit", lastfit}, {"refresh", refresh}, {"popular", popular.Value}
            };
        }
    }

    public class BusinessMgr : StorageMgrEx<BusinessData>
    {
        public BusinessMgr(SchoolData school, string root) : base(school, root)
        {
        }

        /// <summary>
        /// Upkeep comes from each open field's config, whether or not it holds a shop.
        /// </summary>
        public int KeepCost()
        {
            int cost = 0;
            ConfManager conf = ConfManager.Instance;
            foreach (BusinessData one in datas.Values)
            {
                cost += conf.BusinessFields[one.Field].keep_cost;
            }
            return cost;
        }

        /// <summary>
        /// Current month's profit summed over all fields; GetLastfit gives the previous month's
        /// total.
        /// </summary>
        public int GetProfit()
        {
            int total = 0;
            ConfManager conf = ConfManager.Instance;
            foreach (BusinessData one in datas.Values)
            {
                total += one.Profit;
            }
            return total;
        }

        public int GetLastfit()
        {
            int total = 0;
            ConfManager conf = ConfManager.Instance;
            foreach (BusinessData one in datas.Values)
            {
                total += one.Lastfit;
            }
            return total;
        }

        /// <summary>
        /// Opens the next field, for example id 4 when three are open, charges its open_cost and
        /// saves the storage keys so the new field is found on load.
        /// </summary>
        public ConfigType.ErrorCode DoExpend()
        {
            ConfigType.ErrorCode error = CanExpend();
            if (error != ConfigType.ErrorCode.正确)
            {
                return error;
            }
            int id = datas.Count + 1;
            BusinessField conf = ConfManager.Instance.BusinessFields[id];
            BusinessData one = new BusinessData(root, key + id, id);
            one.Init();
            datas[id] = one;
            root.Attr.Money.Change(-conf.open_cost);
            root.StorageMgr.SaveKeys();
            return error;
        }

        /// <summary>
        /// Runs out (达到上限) when no field config exists for id count + 1.
        /// </summary>
        public ConfigType.ErrorCode CanExpend()
        {
            int id = datas.Count + 1;
            ConfManager conf = ConfManager.Instance;
            if (!conf.BusinessFields.ContainsKey(id))
            {
                return ConfigType.ErrorCode.达到上限;
            }
            BusinessField one = conf.BusinessFields[id];
            if (!root.Attr.Money.Check(-one.open_cost))
            {
                return ConfigType.ErrorCode.货币不够;
            }
            return ConfigType.ErrorCode.正确;
        }

        /// <summary>
        /// Returns -1 when no further field can be opened.
        /// </summary>
        public long ExpendCost()
        {
            int id = datas.Count + 1;
            ConfManager conf = ConfManager.Instance;
            if (!conf.BusinessFields.ContainsKey(id))
            {
                return -1;
            }
            return conf.BusinessFields[id].open_cost;
        }

        /// <summary>
        /// All outputs are zeroed first, so a null return leaves kind, name and popular at 0.
        /// </summary>
        public string RandomShop(out int kind, out int name, out int popular)
        {
            kind = 0;
            name = 0;
            popular = 0;
            ConfManager conf = ConfManager.Instance;
            HashSet<int> exist_kinds = new HashSet<int>();
            HashSet<int> exist_names = new HashSet<int>();
            foreach (BusinessData one in datas.Values)
            {
                if (one.HasShop())
                {
                    exist_kinds.Add(one.Skind);
                    exist_names.Add(one.Sname);
                }
            }

            List<BusinessKind> kinds = new List<BusinessKind>();
            foreach (BusinessKind one in conf.BusinessKinds.Values)
            {
                if (!exist_kinds.Contains(one.kind))
                {
                    kinds.Add(one);
                }
            }
            // When every kind is already in use, it falls back to all kinds, so a kind may repeat;
            // names use the same fallback below.
            if (kinds.Count == 0)
            {
                kinds.AddRange(conf.BusinessKinds.Values);
                if (kinds.Count == 0)
                {
                    return null;
                }
            }

            List<BusinessName> names = new List<BusinessName>();
            foreach (BusinessName one in conf.BusinessNames.Values)
            {
                if (!exist_names.Contains(one.id))
                {
                    names.Add(one);
                }
            }
            if (names.Count == 0)
            {
                names.AddRange(conf.BusinessNames.Values);
                if (names.Count == 0)
                {
                    return null;
                }
            }

            int level = root.Attr.Level.Value;
            BusinessKind kind_one = kinds[CommonTool.Random(0, kinds.Count)];
            BusinessName name_one = names[CommonTool.Random(0, names.Count)];
            // The popularity range grows with school level: base_dw 10, level_dw 5, base_up 20,
            // level_up 10 at level 3 gives a draw between 25 and 50.
            int dw = kind_one.base_dw + kind_one.level_dw * level;
            int up = kind_one.base_up + kind_one.level_up * level;
            popular = CommonTool.Random(dw, up);
            name = name_one.id;
            kind = kind_one.kind;
            return  LanguageTool.Get(name_one.name) + LanguageTool.Get(kind_one.name);
        }

        protected override void Load()
        {
            string skey;
            BusinessData one;
            foreach (BusinessField conf in ConfManager.Instance.BusinessFields.Values)
            {
                skey = key + conf.field;
                if (root.StorageMgr.Contain(skey))
                {
                    one = new BusinessData(root, skey, conf.field);
                    datas[conf.field] = one;
                    one.Init();
                }
            }
        }

        /// <summary>
        /// Opens only the fields with open_cost 0. Those with init_shop get a random shop, with the
        /// config's init_popular in place of the drawn popularity.
        /// </summary>
        protected override void Create()
        {
            BusinessData one; int kind, name, popular;
            foreach (BusinessField conf in ConfManager.Instance.BusinessFields.Values)
            {
                if (conf.open_cost == 0)
                {
                    one = new BusinessData(root, key + conf.field, conf.field);
                    datas[conf.field] = one;
                    one.Init();
                    if (conf.init_shop > 0)
                    {
                        // RandomShop reads the fields already in datas, so shops placed earlier in
                        // this loop are avoided for later fields.
                        if (RandomShop(out kind, out name, out popular) != null)
                        {
                            one.AddShop(kind, name, conf.init_popular);
                        }
                    }
                }
            }
        }
    }
}
