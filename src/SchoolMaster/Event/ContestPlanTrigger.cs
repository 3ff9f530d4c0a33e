using SchoolMaster.Base;
using SchoolMaster.Conf;
using SchoolMaster.Data;

namespace SchoolMaster.Event
{
    /// <summary>
    /// Queues one "ContestPlan" event if any contest can be joined. break stops duplicate events.
    /// </summary>
    public class ContestPlanTrigger : BasicTrigger
	{
        public ContestPlanTrigger(StageManager stage) : base(stage) { }

        protected override void OnWork()
        {
            GovernMgr govern = _main_info.GovernMgr;
			foreach (ContestItem item in ConfManager.Instance.ContestItems.Values)
            {
                if (govern.CanJoin(item))
                {
					EventInfo ef = _event_mgr.AllocEvent();
					ef.name = "ContestPlan";
					_event_mgr.AppendEvent(ef);
					break;
                }
            }
        }
	}
}
