/*
 * The trigger queues a "StbonusGive" event with no args, and the handler shows a one-button popup
 * that opens the scholarship panel with Finish as the callback.
 */
using UnityEngine.Events;

using SchoolMaster.Nodes.Controls;
using SchoolMaster.Conf;
using SchoolMaster.Data;
using SchoolMaster.Base;

//发放奖学金的触发和事件
namespace SchoolMaster.Event
{
	public class StbonusGiveHandler : BasicHandler
	{
		public StbonusGiveHandler(StageManager stage):base(stage){}

		//窗体初始化
		protected override void OnInit()
		{
			_form_info = ConfManager.Instance.FormInfos["StbonusGive"];
		}

		//窗体处理回调
		protected override bool OnHandle()
		{
			base.OnHandle ();
			_popup_ctrl.StartShow()
				.SetTitle(_form_info.title)
				.SetContent(_form_info.content)
				.AddButton(_form_info.first, ShowDetails)
				.FinishShow();
			return true;
		}

		public void ShowDetails()
		{
			// Finish is passed as the scholarship panel's callback, so the event completes from
			// that panel.
			UIManage.nInstace.ShowScholarshipPanel (true, new UnityAction (Finish));
		}
	}

	//发放奖学金触发
	public class StbonusGiveTrigger : BasicTrigger
	{
		public StbonusGiveTrigger(StageManager stage):base(stage){}
		
		//触发处理
		protected override void OnWork()
		{
			// Unlike the other triggers, this one has no check: every OnWork queues the event.
			EventInfo event_info = _event_mgr.AllocEvent();
			event_info.name = "StbonusGive";
			_event_mgr.AppendEvent( event_info );
		}
	}

}
