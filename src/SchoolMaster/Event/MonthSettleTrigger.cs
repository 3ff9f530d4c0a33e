/*
 * Queues an argument-free "MonthSettle" event only once the current time is strictly past the
 * GameStartTime constant. At or before that time, no settlement is queued.
 */
using SchoolMaster.Conf;
using SchoolMaster.Base;
using SchoolMaster.Data;

namespace SchoolMaster.Event
{
	public class MonthSettleTrigger : BasicTrigger
	{
		public MonthSettleTrigger(StageManager stage) : base(stage) { }

		protected override void OnWork()
		{
			if (ConfManager.Instance.GetConstInt("GameStartTime") >= _main_info.TimeMgr.CurrentTime)
            {
                return;
            }

			EventInfo ef = _event_mgr.AllocEvent();
			ef.name = "MonthSettle";
			_event_mgr.AppendEvent(ef);
        }
    }
}
