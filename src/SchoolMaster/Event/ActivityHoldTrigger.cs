/*
 * Scans every configured activity for one that GovernMgr.CanHold allows and whose hold month and
 * day equal today. A due activity absent from Activity.Datas gets ActivityEffc(item, -1) and the
 * scan goes on. The first due activity that is in Datas is queued as an "ActivityHold" event
 * carrying its id, so at most one event is queued per call.
 */
using SchoolMaster.Base;
using SchoolMaster.Conf;
using SchoolMaster.Data;

namespace SchoolMaster.Event
{
    public class ActivityHoldTrigger : BasicTrigger
	{
        public ActivityHoldTrigger(StageManager stage) : base(stage) { }

        protected override void OnWork()
        {
			ActivityItem item_conf = null;
            ConfManager confMgr = ConfManager.Instance;
            int currm = _main_info.TimeMgr.CurrentMonth;
            int currd = _main_info.TimeMgr.CurrentDay;
            GovernMgr governMgr = _main_info.GovernMgr;

            foreach (ActivityItem item in confMgr.ActivityItems.Values)
            {
                if (governMgr.CanHold(item) && currm == item.hold_month && currd == item.hold_day)
                {
                    if (!governMgr.Activity.Datas.Contains(item.id))
                    {
                        _main_info.GovernMgr.ActivityEffc(item, -1);
                        // Skipping here means several unplanned due activities can each receive
                        // ActivityEffc in the same call.
                        continue;
                    }
                    item_conf = item;
                    break;
                }
            }

            // Nothing due today, or every due activity was absent from Datas.
            if (item_conf == null) { return; }

			EventInfo ef = _event_mgr.AllocEvent();
            ef.args["id"] = item_conf.id;
			ef.name = "ActivityHold";
			_event_mgr.AppendEvent(ef);
        }
	}
}
