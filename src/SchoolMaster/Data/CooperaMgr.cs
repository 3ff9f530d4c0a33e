/*
 * Owns one CooperaData per cooperation kind listed in CooperaKinds and provides school-wide views
 * of them: the summed score, a kind's count-based effect from the matching CooperaCalc table, and
 * a guarded way to add points.
 */
using SchoolMaster.Conf;

namespace SchoolMaster.Data
{
    public class CooperaMgr : StorageMgrEx<CooperaData>
    {
        public int Score
        {
            get
            {
                int ret = 0;

                foreach (CooperaData item in datas.Values)
                {
                    ret += item.Score;
                }

                return ret;
            }
        }

        public CooperaMgr(SchoolData school, string root)
            : base(school, root) { }

        /// <summary>
        /// Maps the number of unlocked partners of a kind to the first config row whose
        /// count_dw..count_up range contains it. Highsch returns that row's level, while Univsch
        /// and Company return its ratio. Without a matching row, Highsch gives 0 and the other two
        /// give 1; any other kind gives 0. For example, 4 partners in a 3..5 row return that row's
        /// value.
        /// </summary>
        public float CountEffect(int kind)
        {
            ConfManager conf = ConfManager.Instance;
            // Reads the count through the school's CooperaMgr rather than through this instance's
            // datas.
            int count = root.CooperaMgr.GetData(kind).Count;
            CooperaType type = (CooperaType)kind;

            switch (type)
            {
                case CooperaType.Highsch:
                    {
                        foreach (CooperaCalc1 item in conf.CooperaCalc1s)
                        {
                            if (count >= item.count_dw && count <= item.count_up)
                            {
                                return item.level;
                            }
                        }

                        return 0;
                    }
                case CooperaType.Univsch:
                    {
                        foreach (CooperaCalc2 item in conf.CooperaCalc2s)
                        {
                            if (count >= item.count_dw && count <= item.count_up)
                            {
                                return item.ratio;
                            }
                        }

                        return 1;
                    }
                case CooperaType.Company:
                    {
                        foreach (CooperaCalc3 item in conf.CooperaCalc3s)
                        {
                            if (count >= item.count_dw && count <= item.count_up)
                            {
                                return item.ratio;
                            }
                        }

                        return 1;
                    }
            }

            return 0;
        }

        public void HandlePoint(int kind, int point)
        {
            // Zero or negative points are ignored, and a kind without data is skipped.
            if (point <= 0) return;

            CooperaData data = GetData(kind);

            if (data != null)
            {
                data.HandlePoint(point);
            }
        }

        /// <summary>
        /// Load and Create both build a CooperaData for every configured kind, stored under the
        /// manager's key plus the kind and registered by kind in datas.
        /// </summary>
        protected override void Load()
        {
            CooperaData data;

            foreach (CooperaKind item in ConfManager.Instance.CooperaKinds.Values)
            {
                data = new CooperaData(root, key + item.kind, item.kind);
                datas[item.kind] = data;

                data.Init();
            }
        }

        protected override void Create()
        {
            CooperaData data;

            foreach (CooperaKind item in ConfManager.Instance.CooperaKinds.Values)
            {
                data = new CooperaData(root, key + item.kind, item.kind);
                datas[item.kind] = data;

                data.Init();
            }
        }
    }
}
