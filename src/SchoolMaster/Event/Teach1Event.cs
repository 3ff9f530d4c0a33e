/*
 * The first teaching period's start and end work through shared state. The start trigger sets
 * Attr.Teach to 1 and queues Teach1Start. The end trigger queues Teach1End unless Teach equals
 * TeachState.停课. The end popup's button opens the estimate panel, whose callback sets Teach to 0
 * and then calls Finish.
 */
using UnityEngine.Events;

using SchoolMaster.Nodes.Controls;
using SchoolMaster.Conf;
using SchoolMaster.Data;
using SchoolMaster.Base;


namespace SchoolMaster.Event
{
	public class Teach1StartHandler : BasicHandler
	{
		public Teach1StartHandler(StageManager stage):base(stage){}

		//窗体初始化
		protected override void OnInit()
		{
			_form_info = ConfManager.Instance.FormInfos["Teach1Start"];
		}

		//窗体处理回调
		protected override bool OnHandle()
		{
			// The year range shows Syear and Syear+1; for example, Syear 5 displays 5 and 6.
			int start_year = _main_info.Syear;

			base.OnHandle ();
			_popup_ctrl.StartShow().SetTitle(_form_info.title)
				.SetContent(string.Format (LanguageTool.Get(_form_info.content), start_year, start_year+1,
					_main_info.CollegeMgr.GetStuCount (), _main_info.CollegeMgr.GetTchCount ()))
				.AddButton(_form_info.first, Finish)
				.FinishShow();

			return true;
		}
	}

	public class Teach1EndHandler : BasicHandler
	{
		public Teach1EndHandler(StageManager stage):base(stage){}

		//窗体初始化
		protected override void OnInit()
		{
			_form_info = ConfManager.Instance.FormInfos["Teach1End"];
		}

		//窗体处理回调
		protected override bool OnHandle()
		{
			int start_year = _main_info.Syear;

			base.OnHandle ();
			_popup_ctrl.StartShow().SetTitle(_form_info.title)
				.SetContent(string.Format (LanguageTool.Get(_form_info.content), start_year, start_year+1))
				.AddButton(_form_info.first, OnWatchClick)
				.FinishShow();

			return true;
		}

		private void OnWatchClick( )
		{
			UIManage.nInstace.ShowEstimatePanel (true, new UnityAction(() => {
				// Teach is reset before Finish and only when the estimate panel invokes its
				// callback; closing the popup itself does not reset it.
				_main_info.Attr.Teach = 0;
				Finish();
			}));
		}
	}

	public class Teach1StartTrigger : BasicTrigger
	{
		public Teach1StartTrigger(StageManager stage):base(stage){}
		
		//触发处理
		protected override void OnWork()
		{
			// Teach changes when the event is queued, before its popup is shown.
			_main_info.Attr.Teach = 1;
			EventInfo event_info = _event_mgr.AllocEvent();
			event_info.name = "Teach1Start";
			_event_mgr.AppendEvent( event_info );
		}
	}

	public class Teach1EndTrigger : BasicTrigger
	{
		public Teach1EndTrigger(StageManager stage):base(stage){}
		
		//触发处理
		protected override void OnWork()
		{
			// The end event is skipped when Teach equals 停课.
			if (_main_info.Attr.Teach == TeachState.停课) return;
			EventInfo event_info = _event_mgr.AllocEvent();
			event_info.name = "Teach1End";
			_event_mgr.AppendEvent( event_info );
		}
	}

}
