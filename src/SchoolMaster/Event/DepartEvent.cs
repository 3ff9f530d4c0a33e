/*
 * Triggers check the college manager and queue an EventInfo named after their kind; the handler
 * with the same name later builds its popup from FormInfos under that name. Departure figures are
 * read again from the college manager when the popup is shown. The report trigger stores the
 * reward band index and the money paid in the event's args for its handler. Concrete classes at
 * the end fix the kind and the name for each degree.
 */
using System;
using UnityEngine.Events;

using SchoolMaster.Conf;
using SchoolMaster.Data;
using SchoolMaster.Base;

//毕业相关触发和事件: 本科(1) 研究生(2) 博士(3) 的毕业与毕业生去向报告
namespace SchoolMaster.Event
{
	//毕业触发: 最后一个年级毕业, 有毕业生时排入事件
	public class DepartStuTrigger : BasicTrigger
	{
		int _kind;
		string _name;

		public DepartStuTrigger(StageManager stage, int kind, string name):base(stage)
		{
			_kind = kind;
			_name = name;
		}

		//触发处理
		protected override void OnWork()
		{
			CollegeMgr college_mgr = _main_info.CollegeMgr;
			// Graduation runs only when CanDepart allows it. The student change is announced
			// before the count check, so the school is updated even when no one left and no event
			// is queued.
			if (!college_mgr.CanDepart (_kind)) return;
			college_mgr.Graduate (_kind);
			_main_info.DoStudentChange ();
			if (college_mgr.GetDepartCount (_kind) == 0) return;
			EventInfo event_info = _event_mgr.AllocEvent();
			event_info.name = _name;
			_event_mgr.AppendEvent( event_info );
		}
	}

	//毕业事件: 显示毕业人数, 去向落实率, 就业率, 升学率, 平均工资; 按钮打开毕业面板
	public class DepartStuHandler : BasicHandler
	{
		StudentType _type;
		string _name;

		public DepartStuHandler(StageManager stage, StudentType type, string name):base(stage)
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
			int kind = (int)_type;
			CollegeMgr college_mgr = _main_info.CollegeMgr;

			base.OnHandle ();
			// The placeholders take, in order: the departure count, the three rates with two
			// decimals, then the average wage.
			_popup_ctrl.StartShow().SetTitle(_form_info.title)
				.SetContent(string.Format (LanguageTool.Get(_form_info.content), college_mgr.GetDepartCount (kind),
					college_mgr.GetDepartNfreeR (kind).ToString ("0.00"), college_mgr.GetDepartWorkR (kind).ToString ("0.00"),
					college_mgr.GetDepartUpR (kind).ToString ("0.00"), college_mgr.GetDepartAWage (kind)))
				.AddButton(_form_info.first, OnWatchClick)
				.FinishShow();

			return true;
		}

		private void OnWatchClick( )
		{
			// The event is finished through the callback handed to the graduation panel, not by
			// the button itself.
			UIManage.nInstace.ShowGraduationPanel (true, _type, new UnityAction (Finish));
		}
	}

	/// <summary>
	/// 毕业生去向报告触发: 去向落实率, 升学率, 平均工资各按学校等级的 [min,max] 折成 0-1 再取平均,
	/// 落在哪个奖励档就奖励 money*reward_ratio 的资金和 impact 的声望, 排入事件.
	/// </summary>
	public class DepartReportTrigger : BasicTrigger
	{
		int _kind;
		string _name;

		public DepartReportTrigger(StageManager stage, int kind, string name):base(stage)
		{
			_kind = kind;
			_name = name;
		}

		//触发处理
		protected override void OnWork()
		{
			CollegeMgr college_mgr = _main_info.CollegeMgr;
			if (college_mgr.GetDepartCount (_kind) == 0) return;

			ConfManager conf = ConfManager.Instance;
			DepartReport report = conf.DepartReports[_main_info.Attr.Level.Value][_kind];
			// Each figure is scaled to 0..1 between its min and max for the school level, and the
			// three are averaged. E.g. 0.7 in 0.5..0.9 gives 0.5, 0.35 in 0.1..0.3 clamps to 1,
			// and a wage of 4500 in 3000..6000 gives 0.5, so rate is 2/3.
			float rate = (Math.Clamp ((college_mgr.GetDepartNfreeR (_kind) - report.min_nfreer) / (report.max_nfreer - report.min_nfreer), 0f, 1f)
				+ Math.Clamp ((college_mgr.GetDepartUpR (_kind) - report.min_upr) / (report.max_upr - report.min_upr), 0f, 1f)
				+ Math.Clamp ((float)(college_mgr.GetDepartAWage (_kind) - report.min_avg) / (report.max_avg - report.min_avg), 0f, 1f)) / 3f;

			// The first band whose inclusive range holds the rate pays out; when none does, no
			// reward is given and no event is queued.
			for (int i = 0; i < conf.DepartRewards.Count; i++)
			{
				DepartReward reward = conf.DepartRewards[i];
				if (rate >= reward.rate_dw && rate <= reward.rate_up)
				{
					// Truncated toward zero, e.g. money 100000 at ratio 1.5 pays 150000.
					long money = (long)(report.money * reward.reward_ratio);
					_main_info.Attr.Money.Change (money);
					_main_info.Attr.Impact.Change (reward.impact);

					EventInfo event_info = _event_mgr.AllocEvent();
					// The band index and the amount paid go in args for the handler to show.
					event_info.args["id"] = i;
					event_info.args["money"] = money;
					event_info.name = _name;
					_event_mgr.AppendEvent( event_info );
					return;
				}
			}
		}
	}

	//毕业生去向报告事件: 显示三项数据和奖励
	public class DepartReportHandler : BasicHandler
	{
		int _kind;
		string _name;

		public DepartReportHandler(StageManager stage, int kind, string name):base(stage)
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
			CollegeMgr college_mgr = _main_info.CollegeMgr;
			// The id is parsed from text, so either an int or a string value reads back; money
			// must still be the long the trigger stored.
			DepartReward reward = ConfManager.Instance.DepartRewards[int.Parse(_event_info.args["id"].ToString())];
			long money = (long)_event_info.args["money"];

			base.OnHandle ();
			// The three rates are read again now rather than taken from the event; the reward line
			// follows on a new line.
			_popup_ctrl.StartShow().SetTitle(_form_info.title)
				.SetContent(string.Format (LanguageTool.Get(_form_info.content), college_mgr.GetDepartNfreeR (_kind).ToString ("0.00"),
					college_mgr.GetDepartUpR (_kind).ToString ("0.00"), college_mgr.GetDepartAWage (_kind))
					+ "\n" + string.Format (LanguageTool.Get(reward.desc), DescribeTool.ValueAddUnit(money), reward.impact))
				.AddButton(_form_info.first, Finish)
				.FinishShow();

			return true;
		}
	}

	/// <summary>
	/// The trigger and handler of each kind share a name, which is both the queued event's name and
	/// the FormInfos key.
	/// </summary>
	public class DepartBdStuTrigger : DepartStuTrigger
	{
		public DepartBdStuTrigger(StageManager stage):base(stage, 1, "DepartBdStu"){}
	}

	public class DepartMdStuTrigger : DepartStuTrigger
	{
		public DepartMdStuTrigger(StageManager stage):base(stage, 2, "DepartMdStu"){}
	}

	public class DepartDdStuTrigger : DepartStuTrigger
	{
		public DepartDdStuTrigger(StageManager stage):base(stage, 3, "DepartDdStu"){}
	}

	public class DepartBdStuHandler : DepartStuHandler
	{
		public DepartBdStuHandler(StageManager stage):base(stage, StudentType.本科, "DepartBdStu"){}
	}

	public class DepartMdStuHandler : DepartStuHandler
	{
		public DepartMdStuHandler(StageManager stage):base(stage, StudentType.研究生, "DepartMdStu"){}
	}

	public class DepartDdStuHandler : DepartStuHandler
	{
		public DepartDdStuHandler(StageManager stage):base(stage, StudentType.博士, "DepartDdStu"){}
	}

	public class DepartReport1Trigger : DepartReportTrigger
	{
		public DepartReport1Trigger(StageManager stage):base(stage, 1, "DepartReport1"){}
	}

	public class DepartReport2Trigger : DepartReportTrigger
	{
		public DepartReport2Trigger(StageManager stage):base(stage, 2, "DepartReport2"){}
	}

	public class DepartReport3Trigger : DepartReportTrigger
	{
		public DepartReport3Trigger(StageManager stage):base(stage, 3, "DepartReport3"){}
	}

	public class DepartReport1Handler : DepartReportHandler
	{
		public DepartReport1Handler(StageManager stage):base(stage, 1, "DepartReport1"){}
	}

	public class DepartReport2Handler : DepartReportHandler
	{
		public DepartReport2Handler(StageManager stage):base(stage, 2, "DepartReport2"){}
	}

	public class DepartReport3Handler : DepartReportHandler
	{
		public DepartReport3Handler(StageManager stage):base(stage, 3, "DepartReport3"){}
	}
}
