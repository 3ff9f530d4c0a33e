/*
 * Tracks standing warnings in WarningMgr.Info, a map from warning kind to fine level. The appear
 * trigger adds a kind at level 0 and queues a notice when Exist reports the problem and the kind
 * is not yet stored. For every stored kind, the punish trigger removes the kind once Exist is
 * false; otherwise it raises the level, charges that level's fine and queues a notice carrying
 * kind and level. Both handlers only display config text and end on the first button.
 */
using System.Collections.Generic;

using SchoolMaster.Conf;
using SchoolMaster.Data;
using SchoolMaster.Base;

//警告和罚款的触发和事件
namespace SchoolMaster.Event
{
	/// <summary>
	/// 警告触发: 对每种警告 (1 学院教师不足, 2 资金不足以支付预计开支), 问题出现且还没有警告时,
	/// 记下警告 (罚款等级 0), 排入事件.
	/// </summary>
	public class WarnAppearTrigger : BasicTrigger
	{
		public WarnAppearTrigger(StageManager stage):base(stage){}

		//问题是否存在
		public static bool Exist(SchoolData school, int kind)
		{
			// Only kinds 1 and 2 can exist. Any other configured kind returns false, so it never
			// warns, and a stored entry for it is dropped by the punish trigger.
			switch (kind)
			{
				case 1: return !school.CollegeMgr.TeacherEnough ();
				case 2: return school.ExpectFee () > school.Attr.Money.Value;
			}
			return false;
		}

		//触发处理
		protected override void OnWork()
		{
			StorageDict info = _main_info.WarningMgr.Info;
			foreach (WarningKind conf in ConfManager.Instance.WarningKinds.Values)
			{
				if (info.Datas.ContainsKey (conf.kind) || !Exist (_main_info, conf.kind)) continue;
				info.Update (conf.kind, 0);

				EventInfo event_info = _event_mgr.AllocEvent();
				event_info.args["id"] = conf.kind;
				event_info.name = "WarnAppear";
				_event_mgr.AppendEvent( event_info );
			}
		}
	}

	public class WarnAppearHandler : BasicHandler
	{
		public WarnAppearHandler(StageManager stage):base(stage){}

		//窗体初始化
		protected override void OnInit()
		{
			_form_info = ConfManager.Instance.FormInfos["WarnAppear"];
		}

		//窗体处理回调
		protected override bool OnHandle()
		{
			WarningKind conf = ConfManager.Instance.WarningKinds[int.Parse(_event_info.args["id"].ToString())];

			base.OnHandle ();
			_popup_ctrl.StartShow().SetTitle(_form_info.title)
				.SetContent(string.Format (LanguageTool.Get(_form_info.content), LanguageTool.Get(conf.name), LanguageTool.Get(conf.desc)))
				.AddButton(_form_info.first, Finish)
				.FinishShow();

			return true;
		}
	}

	/// <summary>
	/// 罚款触发: 已警告的问题解决了就撤销警告; 没解决的罚款等级加一 (到最高级为止),
	/// 按 warning_fine 扣钱, 排入事件.
	/// </summary>
	public class WarnPunishTrigger : BasicTrigger
	{
		public WarnPunishTrigger(StageManager stage):base(stage){}

		//触发处理
		protected override void OnWork()
		{
			StorageDict info = _main_info.WarningMgr.Info;
			// Keys are copied first because the loop removes and updates entries of the same map.
			foreach (int kind in new List<int> (info.Datas.Keys))
			{
				if (!WarnAppearTrigger.Exist (_main_info, kind))
				{
					info.Remove (kind);
					continue;
				}
				Dictionary<int, WarningFine> fines = ConfManager.Instance.WarningFines[kind];
				// The level rises by one while WarningFines has that level, and otherwise stays.
				// With fines 1 to 3, a stored 0 becomes 1, and a stored 3 stays 3 and is charged
				// at level 3 again.
				int level = info.Get (kind) + 1;
				if (!fines.ContainsKey (level)) level = info.Get (kind);
				info.Update (kind, level);
				_main_info.Attr.Money.Change (-fines[level].money);

				EventInfo event_info = _event_mgr.AllocEvent();
				event_info.args["id"] = kind;
				// The level goes into args so the handler shows the fine that was actually
				// charged.
				event_info.args["level"] = level;
				event_info.name = "WarnPunish";
				_event_mgr.AppendEvent( event_info );
			}
		}
	}

	public class WarnPunishHandler : BasicHandler
	{
		public WarnPunishHandler(StageManager stage):base(stage){}

		//窗体初始化
		protected override void OnInit()
		{
			_form_info = ConfManager.Instance.FormInfos["WarnPunish"];
		}

		//窗体处理回调
		protected override bool OnHandle()
		{
			int kind = int.Parse(_event_info.args["id"].ToString());
			int level = int.Parse(_event_info.args["level"].ToString());
			WarningKind conf = ConfManager.Instance.WarningKinds[kind];
			WarningFine fine = ConfManager.Instance.WarningFines[kind][level];

			base.OnHandle ();
			_popup_ctrl.StartShow().SetTitle(_form_info.title)
				.SetContent(string.Format (LanguageTool.Get(_form_info.content), LanguageTool.Get(conf.name), level,
					DescribeTool.ValueAddUnit(fine.money)))
				.AddButton(_form_info.first, Finish)
				.FinishShow();

			return true;
		}
	}
}
