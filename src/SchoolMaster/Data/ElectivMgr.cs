/*
 * Tracks a college's elective progress. On each teaching day points grow by a rate chosen from how
 * many electives are already unlocked. Once points reach the limit, one eligible locked elective
 * is picked at random and handed to the school to unlock. The point total is stored with this
 * record, while the unlocked set lives in its own StorageDict under a derived key.
 */
using System.Collections;
using System.Collections.Generic;
using SchoolMaster.Base;
using SchoolMaster.Conf;

namespace SchoolMaster.Data
{
    /// <summary>
    /// Elective courses of one college. Info maps each unlocked elective to its unlock date. On
    /// teaching days points grow by the elct_ratio of the band of electives already unlocked; at
    /// 10000 points a locked elective the college level allows is offered (DoElectivUnlock).
    /// </summary>
    public class ElectivMgr : StorageData
    {
        /// <summary>
        /// Points needed for one unlock; Progress is measured against this value.
        /// </summary>
        private const int Limit = 10000;

        private CollegeData colg;
        private StorageDict info;
        private int point;

        public StorageDict Info
        {
            get { return info; }
        }

        public int Score
        {
            get
            {
                int score = 0;
                ConfManager conf = ConfManager.Instance;
                foreach (int id in info.Datas.Keys)
                {
                    if (conf.ElectivItem1s.ContainsKey(id))
                    {
                        score += conf.ElectivItem1s[id].score;
                    }
                }
                return score;
            }
        }

        /// <summary>
        /// 解锁进度(百分比)
        /// </summary>
        public int Progress
        {
            // Integer percent: 2500 points shows 25.
            get { return point * 100 / Limit; }
        }

        public ElectivMgr(SchoolData school, string root, CollegeData colg) : base(school, root)
        {
            this.colg = colg;
            this.point = 0;
            info = new StorageDict(school, key + "_info");
        }

        protected override void Load()
        {
            base.Load();
            info.Init();
        }

        protected override void Create()
        {
            info.Init();
            Save(true);
        }

        protected override void DayHandle()
        {
            if (root.Attr.Teach == TeachState.停课)
            {
                return;
            }
            // With 3 unlocked electives and a band 1..5 of elct_ratio 400, points grow 400 a day,
            // so an unlock takes 25 teaching days. If no band matches, nothing is added.
            int count = info.Datas.Count;
            foreach (ElectivCalc1 calc in ConfManager.Instance.ElectivCalc1s)
            {
                if (calc.count_dw <= count && calc.count_up >= count)
                {
                    point += calc.elct_ratio;
                    break;
                }
            }
            if (point >= Limit)
            {
                List<int> ids = Locked();
                if (ids.Count > 0)
                {
                    // The surplus carries over to the next unlock.
                    point -= Limit;
                    root.DoElectivUnlock(ids[CommonTool.Random(0, ids.Count)]);
                }
                else
                {
                    // With nothing left to unlock, points stay capped at the limit, so progress
                    // holds at 100 until an elective becomes eligible.
                    point = Limit;
                }
            }
            Save(false);
        }

        /// <summary>
        /// Eligible means not yet in Info and level_lmt at most the college level. A college ident
        /// absent from ElectivItem2s has no eligible electives.
        /// </summary>
        private List<int> Locked()
        {
            List<int> ids = new List<int>();
            ConfManager conf = ConfManager.Instance;
            if (!conf.ElectivItem2s.ContainsKey(colg.Attr.Ident))
            {
                return ids;
            }
            foreach (ElectivItem item in conf.ElectivItem2s[colg.Attr.Ident].Values)
            {
                if (!info.Datas.ContainsKey(item.id) && item.level_lmt <= colg.Attr.Level.Value)
                {
                    ids.Add(item.id);
                }
            }
            return ids;
        }

        public override void Reset()
        {
            point = 0;
            info.Reset();
        }

        /// <summary>
        /// Only points are packed here; the unlocked set is saved through its own StorageDict.
        /// </summary>
        protected override void Init(Hashtable table)
        {
            DataParseTool.Parse(table, "point", ref point);
        }

        protected override Hashtable Pack()
        {
            return new Hashtable() { {"point", point} };
        }
    }
}
