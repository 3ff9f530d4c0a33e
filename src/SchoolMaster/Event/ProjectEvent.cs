/*
 * Three popup handlers report that a project was paused, that it ended, or that it won an award.
 * Each loads its form text in OnInit. In OnHandle it reads the project id from the event args and
 * resolves the project's config and its college's config. It then builds a two-button popup
 * through the _popup_ctrl chain, which runs from StartShow to FinishShow. The first button calls
 * Finish. The second is labelled with the college name and opens that college's panel, with Finish
 * handed over as the panel's callback.
 */
using UnityEngine.Events;

using SchoolMaster.Conf;
using SchoolMaster.Data;
using SchoolMaster.Base;

//项目触发的事件
namespace SchoolMaster.Event
{
	public class ProjectPauseHandler : BasicHandler
	{
		public ProjectPauseHandler(StageManager stage):base(stage){}

		//窗体初始化
		protected override void OnInit()
		{
			_form_info = ConfManager.Instance.FormInfos["ProjectPause"];
		}

		//窗体处理回调
		protected override bool OnHandle()
		{
			ConfManager conf = ConfManager.Instance;

			// The id arg goes through ToString and then int.Parse, so any stored type whose text
			// is an integer is accepted; text that is not an integer throws.
			int proj_id = int.Parse (_event_info.args ["id"].ToString());
			var reason = (ProjectPause)_event_info.args ["reason"];

			ProjectItem proj_conf = conf.ProjectItem1s [proj_id];
			CollegeItem college_conf = conf.CollegeItems [proj_conf.college];
			// The description key is "ProjectPause" followed by the reason's integer value, so a
			// reason with value 2 looks up "ProjectPause2" and then localizes it.
			string desc = LanguageTool.Get (conf.GetShowDesc ("ProjectPause"+((int)reason).ToString()));

			// All config lookups come before base.OnHandle, so an unknown project or college id
			// throws before the base step runs.
			base.OnHandle ();
			// The format slots are: {0} the college name, {1} the project name, {2} the localized
			// pause reason.
			_popup_ctrl.StartShow().SetTitle(_form_info.title)
				.SetContent(string.Format (LanguageTool.Get(_form_info.content), LanguageTool.Get(college_conf.name),
				             LanguageTool.Get(proj_conf.name), desc))
				.AddButton(_form_info.first, Finish)
				.AddButton(college_conf.name, ()=>{ OnWatchClick( college_conf.id ); })
				.FinishShow();

			return true;
		}

		private void OnWatchClick( int id )
		{
			// Finish is passed as the panel's callback, so the event is finished from the college
			// panel and not from the popup.
			UIManage.nInstace.ShowCollegePanel (true, id, new UnityAction (Finish));
		}


	}

	public class ProjectOverHandler : BasicHandler
	{
		public ProjectOverHandler(StageManager stage):base(stage){}

		//窗体初始化
		protected override void OnInit()
		{
			_form_info = ConfManager.Instance.FormInfos["ProjectOver"];
		}

		//窗体处理回调
		protected override bool OnHandle()
		{
			ConfManager conf = ConfManager.Instance;

			int proj_id = int.Parse (_event_info.args ["id"].ToString());

			ProjectItem proj_conf = conf.ProjectItem1s [proj_id];
			CollegeItem college_conf = conf.CollegeItems [proj_conf.college];

			base.OnHandle ();

			// The format takes only two slots here: {0} the college name and {1} the project name.
			_popup_ctrl.StartShow().SetTitle(_form_info.title)
				.SetContent(string.Format (LanguageTool.Get(_form_info.content), LanguageTool.Get(college_conf.name), 
				LanguageTool.Get(proj_conf.name)))
				.AddButton(_form_info.first, Finish)
				.AddButton(college_conf.name, ()=>{ OnWatchClick( college_conf.id ); })
				.FinishShow();

			return true;
		}

		private void OnWatchClick( int id )
		{
			UIManage.nInstace.ShowCollegePanel (true, id, new UnityAction (Finish));
		}

	}

	public class ProjectPrizeHandler : BasicHandler
	{
		public ProjectPrizeHandler(StageManager stage)
			:base(stage){}

		//窗体初始化
		protected override void OnInit()
		{
			_form_info = ConfManager.Instance.FormInfos["ProjectPrize"];
		}

		//窗体处理回调
		protected override bool OnHandle()
		{
			ConfManager conf = ConfManager.Instance;

			// This event stores its project id under "proj_id", while the pause and over events
			// use "id".
			int proj_id = int.Parse (_event_info.args ["proj_id"].ToString());
			int awards_id = int.Parse (_event_info.args ["awards_id"].ToString());

			ProjectItem proj_conf = conf.ProjectItem1s [proj_id];
			CollegeItem college_conf = conf.CollegeItems [proj_conf.college];
			AwardsItem awards_conf = conf.AwardsItem1s [awards_id];

			// Runtime project data is fetched through the college manager, not from config,
			// because the popup needs the name of the project's master NPC.
			var proj_data = _main_info.CollegeMgr.GetData (college_conf.id).ProjectMgr.GetData (proj_id);

			base.OnHandle ();
			// The format slots are: {0} the master NPC name, {1} the project name, {2} the award
			// name.
			_popup_ctrl.StartShow().SetTitle(_form_info.title)
				.SetContent(string.Format (LanguageTool.Get(_form_info.content), LanguageTool.Get(proj_data.MasterNpc.Name), 
				LanguageTool.Get(proj_conf.name), LanguageTool.Get(awards_conf.name)))
				.AddButton(_form_info.first, Finish)
				.AddButton(college_conf.name, ()=>{ OnWatchClick( college_conf.id ); })
				.FinishShow();

			return true;
		}

		private void OnWatchClick( int id )
		{
			UIManage.nInstace.ShowCollegePanel (true, id, new UnityAction (Finish));
		}


	}
		
}
