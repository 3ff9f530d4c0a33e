/*
 * Three triggers and three handlers cover student promotion, student demotion and teacher
 * promotion. Each trigger asks CollegeMgr for a dictionary of int-keyed int dictionaries. It
 * queues nothing when that dictionary is empty; otherwise it allocates an event, stores the
 * dictionary under "datas", names the event and appends it. The event name matches the form key
 * that the corresponding handler loads. Each handler shows a one-button popup whose button opens a
 * detail panel with the stored data and Finish as the callback. Both student cases share
 * StudentPromotionPanel, which tells them apart by ShowType.
 */
using System.Collections.Generic;
using UnityEngine.Events;

using SchoolMaster.Nodes.Controls;
using SchoolMaster.Conf;
using SchoolMaster.Data;
using SchoolMaster.Base;

//师生晋级相关触发和事件
namespace SchoolMaster.Event
{
	public class StudentGrowHandler : BasicHandler
	{
		public StudentGrowHandler(StageManager stage):base(stage){}

		//窗体初始化
		protected override void OnInit()
		{
			_form_info = ConfManager.Instance.FormInfos["StudentGrow"];
		}

		//窗体处理回调
		protected override bool OnHandle()
		{
			base.OnHandle ();
			// The title and content go to the popup unformatted, without the string.Format step
			// the project handlers use.
			_popup_ctrl.StartShow()
				.SetTitle(_form_info.title)
				.SetContent(_form_info.content)
				.AddButton(_form_info.first, ShowDetails)
				.FinishShow();
			return true;
		}

		public void ShowDetails()
		{
			// The `as` cast yields null if "datas" holds any other type, and that null is passed
			// to the panel unchanged.
			Dictionary< int, Dictionary<int,int> > datas = _event_info.args ["datas"] as Dictionary< int, Dictionary<int,int> >;

			// ShowType.学生晋级 selects the promotion mode of the shared student panel.
			UIManage.nInstace.ShowStudentPromotionPanel (true, datas,
				new UnityAction (Finish),StudentPromotionPanel.ShowType.学生晋级);
		}
	}

	public class StudentDownHandler : BasicHandler
	{
		public StudentDownHandler(StageManager stage):base(stage){}

		//窗体初始化
		protected override void OnInit()
		{
			_form_info = ConfManager.Instance.FormInfos["StudentDown"];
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
			Dictionary< int, Dictionary<int,int> > datas = _event_info.args ["datas"] as Dictionary< int, Dictionary<int,int> >;

			// The student panel is the same one, switched by ShowType.学生降级.
			UIManage.nInstace.ShowStudentPromotionPanel (true, datas,
				new UnityAction (Finish),StudentPromotionPanel.ShowType.学生降级);
		}
	}

	public class TeacherGrowHandler : BasicHandler
	{
		public TeacherGrowHandler(StageManager stage):base(stage){}

		//窗体初始化
		protected override void OnInit()
		{
			_form_info = ConfManager.Instance.FormInfos["TeacherGrow"];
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
			Dictionary< int, Dictionary<int,int> > datas = _event_info.args ["datas"] as Dictionary< int, Dictionary<int,int> >;

			// The teacher panel takes no ShowType argument.
			UIManage.nInstace.ShowTeacherPromotionPanel (true, datas,
				new UnityAction (Finish));
		}
	}

	public class StudentGrowTrigger : BasicTrigger
	{
		public StudentGrowTrigger(StageManager stage):base(stage){}
		
		//触发处理
		protected override void OnWork()
		{
			Dictionary< int, Dictionary<int,int> > dict = _main_info.CollegeMgr.StudentGrow ();
			// An empty result means no event is queued, so no popup appears for this check.
			if (dict.Count == 0) return;
			// The event is allocated from _event_mgr, filled in, and only then appended; the
			// handler reads "datas" back under the same key.
			EventInfo event_info = _event_mgr.AllocEvent();
			event_info.args["datas"] = dict;
			event_info.name = "StudentGrow";
			_event_mgr.AppendEvent( event_info );
		}
	}

	public class StudentDownTrigger : BasicTrigger
	{
		public StudentDownTrigger(StageManager stage):base(stage){}
		
		//触发处理
		protected override void OnWork()
		{
			// StudentDown returns the same nested shape as StudentGrow, so StudentDownHandler
			// reads it from "datas" in the same way.
			Dictionary< int, Dictionary<int,int> > dict = _main_info.CollegeMgr.StudentDown ();
			if (dict.Count == 0) return;
			EventInfo event_info = _event_mgr.AllocEvent();
			event_info.args["datas"] = dict;
			event_info.name = "StudentDown";
			_event_mgr.AppendEvent( event_info );
		}
	}

	public class TeacherGrowTrigger : BasicTrigger
	{
		public TeacherGrowTrigger(StageManager stage):base(stage){}
		
		//触发处理
		protected override void OnWork()
		{
			// TeacherGrow's result is queued under the name "TeacherGrow", which is the form key
			// TeacherGrowHandler loads.
			Dictionary< int, Dictionary<int,int> > dict = _main_info.CollegeMgr.TeacherGrow ();
			if (dict.Count == 0) return;
			EventInfo event_info = _event_mgr.AllocEvent();
			event_info.args["datas"] = dict;
			event_info.name = "TeacherGrow";
			_event_mgr.AppendEvent( event_info );
		}
	}
}
