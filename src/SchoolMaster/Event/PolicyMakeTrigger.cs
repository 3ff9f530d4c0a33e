/*
 * Queues an argument-free "PolicyMake" event every time the trigger works.
 */
using SchoolMaster.Base;
using SchoolMaster.Conf;
using SchoolMaster.Data;

namespace SchoolMaster.Event
{
    public class PolicyMakeTrigger : BasicTrigger
	{
        public PolicyMakeTrigger(StageManager stage) : base(stage) { }

        protected override void OnWork()
        {
			EventInfo ef = _event_mgr.AllocEvent();
            ef.name = "PolicyMake";
            _event_mgr.AppendEvent(ef);
        }
	}
}
