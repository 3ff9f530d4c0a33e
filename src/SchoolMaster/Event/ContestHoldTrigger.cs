/*
 * Queues one "ContestHold" event for the first configured contest that meets four conditions:
 * GovernMgr.CanJoin allows it, its hold month and day equal today, and its id is in Contest.Datas.
 * The event carries that contest's id. If no contest matches, nothing is queued.
 */
using SchoolMaster.Base;
using SchoolMaster.Conf;
using SchoolMaster.Data;

namespace SchoolMaster.Event
{
    public class ContestHoldTrigger : BasicTrigger
	{
        public ContestHoldTrigger(StageManager stage) : base(stage) { }

        protected override void OnWork()
        {
			ContestItem item_conf = null;
            ConfManager confMgr = ConfManager.Instance;
            int currm = _main_info.TimeMgr.CurrentMonth;
            int currd = _main_info.TimeMgr.CurrentDay;
            GovernMgr governMgr = _main_info.GovernMgr;

            foreach (ContestItem item in confMgr.ContestItems.Values)
            {
                if (governMgr.CanJoin(item) && currm == item.hold_month && currd == item.hold_day && governMgr.Contest.Datas.Contains(item.id))
                {
                    item_conf = item;
                    break;
                }
            }

			// No contest is both joinable, due today and present in Contest.Datas.
			if (item_conf == null) { return; }

			EventInfo ef = _event_mgr.AllocEvent();
			ef.args["id"] = item_conf.id;
			ef.name = "ContestHold";
            _event_mgr.AppendEvent(ef);
        }
	}
}
