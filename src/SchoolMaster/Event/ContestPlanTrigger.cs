using SchoolMaster.Base;
using SchoolMaster.Conf;
using SchoolMaster.Data;

namespace SchoolMaster.Event
{
    /// <summary>
    /// Queues one "Contest" event if any contest can be joined. break stops duplicate events.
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
					ef.name = "Contest";
					_event_mgr.AppendEvent(ef);
					break;
                }
            }
        }
	}
}
