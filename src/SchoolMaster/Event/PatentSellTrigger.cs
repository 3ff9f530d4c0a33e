/*
 * Picks one sellable patent unit when Patent.Value is 0 or below. It sums Ncount over every
 * college's PatentData and then picks in two stages. First it chooses a college weighted by that
 * college's count, then a level within it weighted by each level's count. The result is queued as
 * a "PatentSell" event carrying colg_id and patent_lv.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SchoolMaster.Base;
using SchoolMaster.Conf;
using SchoolMaster.Data;

namespace SchoolMaster.Event
{
    public class PatentSellTrigger : BasicTrigger
	{
        public PatentSellTrigger(StageManager stage) : base(stage) { }

        protected override void OnWork()
        {
            if (_main_info.Patent.Value > 0)
            {
                return;
            }

            int total = 0;
            ConfManager confMgr = ConfManager.Instance;

            int ncount;
            Dictionary<int, int> colgTotals = new Dictionary<int, int>();
            Dictionary<int, Dictionary<int, int>> colgPatents = new Dictionary<int, Dictionary<int, int>>();
            foreach (CollegeData clg_data in _main_info.CollegeMgr.Datas.Values)
            {
                // Every college gets entries, even with a zero count. A zero total is never
                // chosen, because the roll is never below 0 and subtracting 0 changes nothing.
                colgTotals[clg_data.Attr.Ident] = 0;
                colgPatents[clg_data.Attr.Ident] = new Dictionary<int, int>();
                foreach (PatentData pt_data in clg_data.PatentMgr.Datas.Values)
                {
                    ncount = pt_data.Ncount();
                    if (ncount > 0)
                    {
                        total += ncount;
                        colgTotals[clg_data.Attr.Ident] += ncount;
                        // Only levels with a positive count are recorded, so the second stage
                        // walks sellable levels only.
                        colgPatents[clg_data.Attr.Ident][pt_data.Level] = ncount;
                    }
                }
            }

            // No college has anything sellable, so no event is queued.
            if (total == 0)
            {
                return;
            }

            int colg_id = 0, patent_lv = 0;
            // Walks colleges subtracting each total until the roll falls inside one. Example:
            // totals A:3 and B:5 (total 8) with a roll of 4. The roll is not below 3, so it
            // becomes 1, which is below 5, and B is chosen.
            ncount = CommonTool.Random(0, total);
            foreach (KeyValuePair<int, int> kv in colgTotals)
            {
                if (ncount < kv.Value)
                {
                    // A fresh roll is drawn within the chosen college's total rather than reusing
                    // the remainder. The same subtract-and-compare walk then picks the level.
                    ncount = CommonTool.Random(0, kv.Value);
                    foreach (KeyValuePair<int, int> kv2 in colgPatents[kv.Key])
                    {
                        if (ncount < kv2.Value)
                        {
                            colg_id = kv.Key;
                            patent_lv = kv2.Key;
                            break;
                        }
                        ncount -= kv2.Value;
                    }
                    break;
                }
                ncount -= kv.Value;
            }

            EventInfo ef = _event_mgr.AllocEvent();
            ef.args["colg_id"] = colg_id;
            ef.args["patent_lv"] = patent_lv;
            ef.name = "PatentSell";
            _event_mgr.AppendEvent(ef);
        }
	}
}
