/*
 * Base for event handlers: the constructor caches the stage's school and popup control, Init runs
 * OnInit to load form settings, and Handle stores the event and returns OnHandle's result, true by
 * default.
 */
using SchoolMaster.Base;
using SchoolMaster.Conf;
using SchoolMaster.Data;

namespace SchoolMaster.Event
{
	/// <summary>
	/// 事件处理器基类: OnInit 读取窗体配置, OnHandle 显示弹窗 (返回 false 表示不显示), Finish 结束事件
	/// </summary>
	public abstract class BasicHandler
	{
		protected StageManager _stage_mgr;

		protected SchoolData _main_info;

		protected EventInfo _event_info;

		protected FormInfo _form_info;

		protected PopupControl _popup_ctrl;

		public BasicHandler(StageManager stage)
		{
			_stage_mgr = stage;
			_main_info = stage.School;
			_popup_ctrl = stage.PopupControl;
		}

		public void Init()
		{
			OnInit();
		}

		public bool Handle(EventInfo event_info)
		{
			_event_info = event_info;
			return OnHandle();
		}

		//窗体初始化
		protected virtual void OnInit() {}

		//窗体处理回调
		protected virtual bool OnHandle()
		{
			return true;
		}

		//结束事件: 关闭弹窗, 显示下一个事件
		protected void Finish()
		{
			// Relies on the event stored by Handle, so Handle must run before Finish.
			_stage_mgr.EventMgr.Finish(_event_info);
		}
	}
}
