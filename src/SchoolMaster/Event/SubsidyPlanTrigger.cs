/*
 * Queues an argument-free "SubsidyPlan" event each time the trigger works, except when CurrentYear
 * equals 1. The first year therefore never gets a subsidy plan.
 */
using SchoolMaster.Base;
using SchoolMaster.Conf;
using SchoolMaster.Data;

namespace SchoolMaster.Event
{
    public class SubsidyPlanTrigger : BasicTrigger
	{
        public SubsidyPlanTrigger(StageManager stage) : base(stage) { }

        protected override void OnWork()
        {
            int successive = _main_info.TimeMgr.CurrentYear;
			if (successive == 1)
            {
                return;
            }

			EventInfo ef = _event_mgr.AllocEvent();
			ef.name = "SubsidyPlan";
			_event_mgr.AppendEvent(ef);
        }
	}
}
