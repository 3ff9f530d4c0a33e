/*
 * Gives each trigger the school data and the event manager of the stage it is built with.
 */
using SchoolMaster.Base;
using SchoolMaster.Data;

namespace SchoolMaster.Event
{
	/// <summary>
	/// 触发器基类: 子类在 OnWork 里判断条件, 排入事件
	/// </summary>
	public abstract class BasicTrigger : EventTrigger<SchoolData>
	{
		protected SchoolData _main_info;

		protected EventManager _event_mgr;

		public BasicTrigger(StageManager stage)
		{
			_main_info = stage.School;
			_event_mgr = stage.EventMgr;
		}
	}
}
