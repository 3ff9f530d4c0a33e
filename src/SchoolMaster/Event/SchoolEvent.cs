/*
 * Three triggers queue events for a school upgrade, college upgrades and teacher retirements. Each
 * one queues only when its check reports something.
 */
using System.Collections.Generic;
using UnityEngine.Events;

using SchoolMaster.Nodes.Controls;
using SchoolMaster.Conf;
using SchoolMaster.Data;
using SchoolMaster.Base;


namespace SchoolMaster.Event
{
	//升学校触发
	public class SchoolUpgTrigger : BasicTrigger
	{
		public SchoolUpgTrigger(StageManager stage):base(stage){}
		
		//触发处理
		protected override void OnWork()
		{
			// HandleUpg returning false means nothing is queued; the queued event carries no args.
			if (!_main_info.HandleUpg ()) return;
			EventInfo event_info = _event_mgr.AllocEvent();
			event_info.name = "SchoolUpg";
			_event_mgr.AppendEvent( event_info );
		}
	}

	//升学院触发
	public class CollegeUpgTrigger : BasicTrigger
	{
		public CollegeUpgTrigger(StageManager stage):base(stage){}
		
		//触发处理
		protected override void OnWork()
		{
			List<int> list = _main_info.CollegeMgr.HandleUpg ();
			// Upgrades are gathered into one event holding the whole int list under "list", not
			// one event per entry.
			if (list.Count == 0) return;
			EventInfo event_info = _event_mgr.AllocEvent();
			event_info.args["list"] = list;
			event_info.name = "CollegeUpg";
			_event_mgr.AppendEvent( event_info );
		}
	}

	//教师退休触发
	public class TeacherRetTrigger : BasicTrigger
	{
		public TeacherRetTrigger(StageManager stage):base(stage){}
		
		//触发处理
		protected override void OnWork()
		{
			// The retirement result maps int keys to lists of TeacherNpc and is queued under
			// "dict" only when it is non-empty.
			Dictionary< int, List<TeacherNpc> > dict = _main_info.CollegeMgr.HandleRet ();
			if (dict.Count == 0) return;
			EventInfo event_info = _event_mgr.AllocEvent();
			event_info.args["dict"] = dict;
			event_info.name = "TeacherRet";
			_event_mgr.AppendEvent( event_info );
		}
	}

}
