/*
 * The second teaching period mirrors the first. The start trigger sets Attr.Teach to 2 and queues
 * Teach2Start, whose popup shows the year range and student and teacher counts. The end trigger
 * queues Teach2End unless Teach equals TeachState.停课. The end popup's button opens the estimate
 * panel, whose callback resets Teach to 0 before Finish.
 */
using UnityEngine.Events;

using SchoolMaster.Nodes.Controls;
using SchoolMaster.Conf;
using SchoolMaster.Data;
using SchoolMaster.Base;


namespace SchoolMaster.Event
{
	public class Teach2StartHandler : BasicHandler
	{
		public Teach2StartHandler(StageManager stage):base(stage){}

		//窗体初始化
		protected override void OnInit()
		{
			_form_info = ConfManager.Instance.FormInfos["Teach2Start"];
		}

		//窗体处理回调
		protected override bool OnHandle()
		{
			// Syear feeds the year range: Syear 5 displays 5 and 6, followed by the student count
			// and then the teacher count.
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

	public class Teach2EndHandler : BasicHandler
	{
		public Teach2EndHandler(StageManager stage):base(stage){}

		//窗体初始化
		protected override void OnInit()
		{
			_form_info = ConfManager.Instance.FormInfos["Teach2End"];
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
				// The reset to 0 happens only in the estimate panel's callback, and it runs before
				// Finish.
				_main_info.Attr.Teach = 0;
				Finish();
			}));
		}
	}

	public class Teach2StartTrigger : BasicTrigger
	{
		public Teach2StartTrigger(StageManager stage):base(stage){}
		
		//触发处理
		protected override void OnWork()
		{
			// Writing 2 here is what lets Teach2EndTrigger queue its end event later, unless Teach
			// equals 停课 by then.
			_main_info.Attr.Teach = 2;
			EventInfo event_info = _event_mgr.AllocEvent();
			event_info.name = "Teach2Start";
			_event_mgr.AppendEvent( event_info );
		}
	}

	public class Teach2EndTrigger : BasicTrigger
	{
		public Teach2EndTrigger(StageManager stage):base(stage){}
		
		//触发处理
		protected override void OnWork()
		{
			// No end event is queued when Teach equals 停课.
			if (_main_info.Attr.Teach == TeachState.停课) return;
			EventInfo event_info = _event_mgr.AllocEvent();
			event_info.name = "Teach2End";
			_event_mgr.AppendEvent( event_info );
		}
	}

}
