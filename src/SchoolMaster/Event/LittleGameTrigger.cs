/*
 * Queues an argument-free "LittleGame" event every time the trigger works.
 */
using SchoolMaster.Base;
using SchoolMaster.Conf;
using SchoolMaster.Data;

namespace SchoolMaster.Event
{
    public class LittleGameTrigger : BasicTrigger
	{
        public LittleGameTrigger(StageManager stage) : base(stage) { }

        protected override void OnWork()
        {
            EventInfo ef = _event_mgr.AllocEvent();
            ef.name = "LittleGame";
            _event_mgr.AppendEvent(ef);
        }
	}
}
