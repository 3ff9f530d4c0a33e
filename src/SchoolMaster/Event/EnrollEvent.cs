/*
 * Runs the enrollment cycle as trigger and handler pairs. Each trigger checks CollegeMgr.CanEnroll
 * for its kind, and may first run a college step: StudentAdm, SignWork on every college, or
 * StudentReg plus DoStudentChange. It then queues an event under its name, and the handler for
 * that name builds a popup from FormInfos under the same string. Trigger subclasses fix kind 1, 2
 * or 3, and handler subclasses fix the matching StudentType. The plan, admission and report
 * handlers give Finish to a UI panel as its close callback, so the event stays open until that
 * panel reports back. The undergraduate publicity handler instead spends school money and passes a
 * random effect to CollegeMgr.EnrollPub.
 */
using System.Collections.Generic;
using UnityEngine.Events;

using SchoolMaster.Conf;
using SchoolMaster.Data;
using SchoolMaster.Base;

//招生相关触发和事件: 本科(1) 研究生(2) 博士(3) 的招生计划, 宣传, 考试, 录取, 报到
namespace SchoolMaster.Event
{
	//招生计划, 宣传, 考试触发: 有学院能招这类学生时排入事件
	public class EnrollTrigger : BasicTrigger
	{
		/// <summary>
		/// Enrollment kind number handed to CollegeMgr; the Bd, Md and Dd subclasses below pass 1,
		/// 2 and 3.
		/// </summary>
		protected int _kind;
		string _name;

		public EnrollTrigger(StageManager stage, int kind, string name):base(stage)
		{
			_kind = kind;
			_name = name;
		}

		//触发处理
		protected override void OnWork()
		{
			// When no college can enroll this kind, the trigger queues nothing, so the handler for
			// this name does not run this time.
			if (!_main_info.CollegeMgr.CanEnroll (_kind)) return;
			// Only the name is set; these enrollment events carry no args, and their handlers read
			// counts straight from CollegeMgr.
			EventInfo event_info = _event_mgr.AllocEvent();
			event_info.name = _name;
			_event_mgr.AppendEvent( event_info );
		}
	}

	//招生计划事件: 按钮打开招生面板, 面板关闭后事件结束
	public class EnrollPlanHandler : BasicHandler
	{
		StudentType _type;
		string _name;

		public EnrollPlanHandler(StageManager stage, StudentType type, string name):base(stage)
		{
			_type = type;
			_name = name;
		}

		//窗体初始化
		protected override void OnInit()
		{
			_form_info = ConfManager.Instance.FormInfos[_name];
		}

		//窗体处理回调
		protected override bool OnHandle()
		{
			// The plan covers next school year's intake: with Syear 6 the content is formatted
			// with 7 and 8.
			int start_year = _main_info.Syear + 1; //新生入学的学年

			base.OnHandle ();
			_popup_ctrl.StartShow().SetTitle(_form_info.title)
				.SetContent(string.Format (LanguageTool.Get(_form_info.content), start_year, start_year+1))
				.AddButton(_form_info.first, OnWatchClick)
				.FinishShow();

			return true;
		}

		private void OnWatchClick( )
		{
			// Finish is the panel's close callback rather than the button action, so the event
			// ends only when the enrollment panel calls it.
			UIManage.nInstace.ShowEnrollmentPanel (true, _type, new UnityAction (Finish));
		}
	}

	//招生录取触发: 各学院按计划录取后排入事件
	public class EnrollAdmTrigger : EnrollTrigger
	{
		public EnrollAdmTrigger(StageManager stage, int kind, string name):base(stage, kind, name){}

		//触发处理
		protected override void OnWork()
		{
			// Admission runs first, then base.OnWork repeats the CanEnroll check and queues the
			// event, so the plan, sign-up and real counts EnrollAdmHandler reads already include
			// this StudentAdm call.
			if (_main_info.CollegeMgr.CanEnroll (_kind)) _main_info.CollegeMgr.StudentAdm (_kind);
			base.OnWork ();
		}
	}

	//招生录取事件: 显示计划, 报名, 录取人数; 按钮打开录取详情面板
	public class EnrollAdmHandler : BasicHandler
	{
		StudentType _type;
		string _name;

		public EnrollAdmHandler(StageManager stage, StudentType type, string name):base(stage)
		{
			_type = type;
			_name = name;
		}

		//窗体初始化
		protected override void OnInit()
		{
			_form_info = ConfManager.Instance.FormInfos[_name];
		}

		//窗体处理回调
		protected override bool OnHandle()
		{
			// The StudentType is cast to int and used as the kind number for the three CollegeMgr
			// getters.
			int kind = (int)_type;
			CollegeMgr college_mgr = _main_info.CollegeMgr;

			base.OnHandle ();
			// The localized content takes the plan, sign-up and real admission counts as arguments
			// 0, 1 and 2.
			_popup_ctrl.StartShow().SetTitle(_form_info.title)
				.SetContent(string.Format (LanguageTool.Get(_form_info.content), college_mgr.GetEnrollPlan (kind),
					college_mgr.GetEnrollSign (kind), college_mgr.GetEnrollReal (kind)))
				.AddButton(_form_info.first, OnWatchClick)
				.FinishShow();

			return true;
		}

		private void OnWatchClick( )
		{
			UIManage.nInstace.ShowDetailsPanel (true, _type, new UnityAction (Finish));
		}
	}

	//入学考试触发: 各学院按计划算出报名人数后排入事件
	public class EnrollTestTrigger : EnrollTrigger
	{
		public EnrollTestTrigger(StageManager stage, int kind, string name):base(stage, kind, name){}

		//触发处理
		protected override void OnWork()
		{
			// Every college's enrollment data for this kind runs SignWork before the event is
			// queued, so EnrollTestHandler's GetEnrollSign reads the values after that step.
			if (_main_info.CollegeMgr.CanEnroll (_kind))
				foreach (CollegeData item in _main_info.CollegeMgr.Datas.Values) item.EnrollMgr.GetData (_kind).SignWork ();
			base.OnWork ();
		}
	}

	//入学考试事件: 显示报名人数
	public class EnrollTestHandler : BasicHandler
	{
		int _kind;
		string _name;

		public EnrollTestHandler(StageManager stage, int kind, string name):base(stage)
		{
			_kind = kind;
			_name = name;
		}

		//窗体初始化
		protected override void OnInit()
		{
			_form_info = ConfManager.Instance.FormInfos[_name];
		}

		//窗体处理回调
		protected override bool OnHandle()
		{
			base.OnHandle ();
			_popup_ctrl.StartShow().SetTitle(_form_info.title)
				.SetContent(string.Format (LanguageTool.Get(_form_info.content), _main_info.CollegeMgr.GetEnrollSign (_kind)))
				.AddButton(_form_info.first, Finish)
				.FinishShow();

			return true;
		}
	}

	/// <summary>
	/// These trigger subclasses only fix the kind and the event name (Bd 1, Md 2, Dd 3). Each name
	/// must equal the one its handler subclass uses as the FormInfos key.
	/// </summary>
	public class EnrollBdPlanTrigger : EnrollTrigger
	{
		public EnrollBdPlanTrigger(StageManager stage):base(stage, 1, "EnrollBdPlan"){}
	}

	public class EnrollMdPlanTrigger : EnrollTrigger
	{
		public EnrollMdPlanTrigger(StageManager stage):base(stage, 2, "EnrollMdPlan"){}
	}

	public class EnrollDdPlanTrigger : EnrollTrigger
	{
		public EnrollDdPlanTrigger(StageManager stage):base(stage, 3, "EnrollDdPlan"){}
	}

	public class EnrollBdPlanHandler : EnrollPlanHandler
	{
		public EnrollBdPlanHandler(StageManager stage):base(stage, StudentType.本科, "EnrollBdPlan"){}
	}

	public class EnrollMdPlanHandler : EnrollPlanHandler
	{
		public EnrollMdPlanHandler(StageManager stage):base(stage, StudentType.研究生, "EnrollMdPlan"){}
	}

	public class EnrollDdPlanHandler : EnrollPlanHandler
	{
		public EnrollDdPlanHandler(StageManager stage):base(stage, StudentType.博士, "EnrollDdPlan"){}
	}

	/// <summary>
	/// The entrance-exam trigger and handler pairs here cover kinds 2 and 3.
	/// </summary>
	public class EnrollMdTestTrigger : EnrollTestTrigger
	{
		public EnrollMdTestTrigger(StageManager stage):base(stage, 2, "EnrollMdTest"){}
	}

	public class EnrollDdTestTrigger : EnrollTestTrigger
	{
		public EnrollDdTestTrigger(StageManager stage):base(stage, 3, "EnrollDdTest"){}
	}

	public class EnrollMdTestHandler : EnrollTestHandler
	{
		public EnrollMdTestHandler(StageManager stage):base(stage, 2, "EnrollMdTest"){}
	}

	public class EnrollDdTestHandler : EnrollTestHandler
	{
		public EnrollDdTestHandler(StageManager stage):base(stage, 3, "EnrollDdTest"){}
	}

	public class EnrollBdAdmTrigger : EnrollAdmTrigger
	{
		public EnrollBdAdmTrigger(StageManager stage):base(stage, 1, "EnrollBdAdm"){}
	}

	public class EnrollMdAdmTrigger : EnrollAdmTrigger
	{
		public EnrollMdAdmTrigger(StageManager stage):base(stage, 2, "EnrollMdAdm"){}
	}

	public class EnrollDdAdmTrigger : EnrollAdmTrigger
	{
		public EnrollDdAdmTrigger(StageManager stage):base(stage, 3, "EnrollDdAdm"){}
	}

	public class EnrollBdAdmHandler : EnrollAdmHandler
	{
		public EnrollBdAdmHandler(StageManager stage):base(stage, StudentType.本科, "EnrollBdAdm"){}
	}

	public class EnrollMdAdmHandler : EnrollAdmHandler
	{
		public EnrollMdAdmHandler(StageManager stage):base(stage, StudentType.研究生, "EnrollMdAdm"){}
	}

	public class EnrollDdAdmHandler : EnrollAdmHandler
	{
		public EnrollDdAdmHandler(StageManager stage):base(stage, StudentType.博士, "EnrollDdAdm"){}
	}

	//本科招生宣传触发
	public class EnrollBdPubTrigger : EnrollTrigger
	{
		/// <summary>
		/// Uses plain EnrollTrigger, so publicity is offered only when some college can enroll kind
		/// 1.
		/// </summary>
		public EnrollBdPubTrigger(StageManager stage):base(stage, 1, "EnrollBdPub"){}
	}

	/// <summary>
	/// 本科招生宣传: 按学校等级列出宣传方式, 每种一个按钮; 选中的付费后按 [min,max] 随机效果
	/// 记到各学院本科招生, 第一个按钮不做宣传.
	/// </summary>
	public class EnrollBdPubHandler : BasicHandler
	{
		public EnrollBdPubHandler(StageManager stage):base(stage){}

		//窗体初始化
		protected override void OnInit()
		{
			_form_info = ConfManager.Instance.FormInfos["EnrollBdPub"];
		}

		//窗体处理回调
		protected override bool OnHandle()
		{
			// Options come from the table for the school's current level. Each option adds one
			// content line, with its cost passed through ValueAddUnit into the option's
			// description format.
			Dictionary<int, EnrollBdPub> pubs = ConfManager.Instance.EnrollBdPubs[_main_info.Attr.Level.Value];
			string content = LanguageTool.Get(_form_info.content);
			foreach (EnrollBdPub pub in pubs.Values)
			{
				content += "\n" + LanguageTool.Get(pub.name) + ": " + string.Format(LanguageTool.Get(pub.desc), DescribeTool.ValueAddUnit(pub.cost));
			}

			base.OnHandle ();
			// The form's first button calls Finish directly, closing the event with no purchase.
			PopupControl popup = _popup_ctrl.StartShow().SetTitle(_form_info.title)
				.SetContent(content)
				.AddButton(_form_info.first, Finish);
			foreach (EnrollBdPub pub in pubs.Values)
			{
				// Each button's lambda captures its own option, so a click charges and applies
				// that option.
				EnrollBdPub conf = pub;
				popup.AddButton(conf.name, () => { OnPubClick(conf); });
			}
			popup.FinishShow();

			return true;
		}

		private void OnPubClick(EnrollBdPub conf)
		{
			// If Money.Check refuses the negative change, the insufficient-money error is shown
			// and Finish is not called, so this click does not end the event.
			if (!_main_info.Attr.Money.Check(-conf.cost))
			{
				ConfigType.ShowErorrCode(ConfigType.ErrorCode.货币不够);
				return;
			}
			_main_info.Attr.Money.Change(-conf.cost);
			// Money is charged first. Then kind 1, the option id and a random amount from
			// CommonTool.Random(min, max) go to EnrollPub before the event ends.
			_main_info.CollegeMgr.EnrollPub(1, conf.id, CommonTool.Random(conf.min, conf.max));
			Finish();
		}
	}

	//新生报到触发: 各学院录取的学生入学
	public class EnrollReportTrigger : BasicTrigger
	{
		public EnrollReportTrigger(StageManager stage):base(stage){}

		//触发处理
		protected override void OnWork()
		{
			// Gated on kind 1 only. When it passes, StudentReg and DoStudentChange run before the
			// event is queued, so EnrollReportHandler's GetStuCount reads the count after
			// registration.
			if (!_main_info.CollegeMgr.CanEnroll (1)) return;
			_main_info.CollegeMgr.StudentReg ();
			_main_info.DoStudentChange ();
			EventInfo event_info = _event_mgr.AllocEvent();
			event_info.name = "EnrollReport";
			_event_mgr.AppendEvent( event_info );
		}
	}

	//新生报到事件: 按钮打开报到面板
	public class EnrollReportHandler : BasicHandler
	{
		public EnrollReportHandler(StageManager stage):base(stage){}

		//窗体初始化
		protected override void OnInit()
		{
			_form_info = ConfManager.Instance.FormInfos["EnrollReport"];
		}

		//窗体处理回调
		protected override bool OnHandle()
		{
			// Uses Syear as is, unlike the plan popup: with Syear 6 the content shows 6 and 7.
			int start_year = _main_info.Syear;

			base.OnHandle ();
			_popup_ctrl.StartShow().SetTitle(_form_info.title)
				.SetContent(string.Format (LanguageTool.Get(_form_info.content), start_year, start_year+1,
					_main_info.CollegeMgr.GetStuCount ()))
				.AddButton(_form_info.first, OnWatchClick)
				.FinishShow();

			return true;
		}

		private void OnWatchClick( )
		{
			UIManage.nInstace.ShowReportPanel (true, new UnityAction (Finish));
		}
	}
}
