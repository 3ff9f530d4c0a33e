/*
 * Queues an argument-free "ActivityPlan" event every time the trigger works, with no condition of
 * its own.
 */
using SchoolMaster.Base;
using SchoolMaster.Conf;
using SchoolMaster.Data;

namespace SchoolMaster.Event
{
    public class ActivityPlanTrigger : BasicTrigger
	{
        public ActivityPlanTrigger(StageManager stage) : base(stage) { }

        protected override void OnWork()
        {
			EventInfo ef = _event_mgr.AllocEvent();
			ef.name = "ActivityPlan";
			_event_mgr.AppendEvent(ef);
        }
	}
}
