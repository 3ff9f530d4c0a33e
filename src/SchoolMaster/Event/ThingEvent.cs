/*
 * Picks and plays a random campus event. The trigger returns while the Thing counter is positive;
 * otherwise it collects every ThingItem whose conditions all hold, draws one, resets the counter
 * to a random cooldown, records the item and queues its id. The handler shows one button per
 * option group for that id. A click draws a weighted outcome, applies its effects to the school or
 * the colleges, and reopens the popup with the outcome text.
 */
using System.Collections.Generic;

using SchoolMaster.Conf;
using SchoolMaster.Data;
using SchoolMaster.Base;

//校园随机事件的触发和事件
namespace SchoolMaster.Event
{
	/// <summary>
	/// 随机事件触发: 冷却结束后, 从条件都满足 (thing_cond 的值在 [min,max] 内) 的事件里随机选一个,
	/// 记录并重置冷却, 排入事件.
	/// </summary>
	public class ThingCalcTrigger : BasicTrigger
	{
		public ThingCalcTrigger(StageManager stage):base(stage){}

		//触发处理
		protected override void OnWork()
		{
			if (_main_info.Thing.Value > 0) return;

			ConfManager conf = ConfManager.Instance;
			List<int> list = new List<int>();
			foreach (ThingItem item in conf.ThingItems.Values)
			{
				bool pass = true;
				// An item with no ThingConds entry has no conditions and always passes. Bounds are
				// inclusive, so min 5 and max 10 accept both 5 and 10.
				if (conf.ThingConds.ContainsKey (item.id))
				{
					foreach (ThingCond cond in conf.ThingConds[item.id])
					{
						long value = _main_info.CondValue (cond);
						if (value < cond.min || value > cond.max)
						{
							pass = false;
							break;
						}
					}
				}
				if (pass) list.Add (item.id);
			}
			if (list.Count == 0) return;

			// The list index relies on an exclusive upper bound, which is why the cooldown adds 1
			// to ThingCDTimeMax: with 3 and 5 the cooldown is 3, 4 or 5.
			int id = list[CommonTool.Random (0, list.Count)];
			_main_info.Thing.Value = CommonTool.Random (conf.GetConstInt ("ThingCDTimeMin"), conf.GetConstInt ("ThingCDTimeMax") + 1);
			_main_info.RecordMgr.Thing.Append (id, 1);

			EventInfo event_info = _event_mgr.AllocEvent();
			event_info.args["id"] = id;
			event_info.name = "ThingCalc";
			_event_mgr.AppendEvent( event_info );
		}
	}

	/// <summary>
	/// 随机事件: 每个选项一个按钮; 选中后按权重抽一个结果, 施加其效果 (type1 为 0 是学校, 1 是各学院),
	/// 再显示结果, 确认后结束.
	/// </summary>
	public class ThingCalcHandler : BasicHandler
	{
		public ThingCalcHandler(StageManager stage):base(stage){}

		//窗体初始化
		protected override void OnInit()
		{
			_form_info = ConfManager.Instance.FormInfos["ThingCalc"];
		}

		//窗体处理回调
		protected override bool OnHandle()
		{
			int id = int.Parse(_event_info.args["id"].ToString());
			ThingItem item_conf = ConfManager.Instance.ThingItems[id];
			Dictionary<int, List<ThingBack>> backs = ConfManager.Instance.ThingBack2s[id];

			base.OnHandle ();
			PopupControl popup = _popup_ctrl.StartShow().SetTitle(_form_info.title)
				.SetContent(LanguageTool.Get(item_conf.name) + "\n" + LanguageTool.Get(item_conf.desc));
			foreach (KeyValuePair<int, List<ThingBack>> kv in backs)
			{
				List<ThingBack> list = kv.Value;
				popup.AddButton(list[0].name, () => { OnOptionClick(item_conf, list); });
			}
			popup.FinishShow();

			return true;
		}

		private void OnOptionClick(ThingItem item_conf, List<ThingBack> list)
		{
			// Weighted draw: with weights 1 and 3 the total is 4. Roll 0 picks the first outcome;
			// rolls 1 to 3 become 0 to 2 after subtracting 1 and pick the second.
			int total = 0;
			foreach (ThingBack back in list) total += back.weight;
			ThingBack result = list[0];
			int roll = CommonTool.Random (0, total);
			foreach (ThingBack back in list)
			{
				if (roll < back.weight)
				{
					result = back;
					break;
				}
				roll -= back.weight;
			}

			if (ConfManager.Instance.ThingEffcs.ContainsKey (result.bid))
			{
				foreach (ThingEffc effc in ConfManager.Instance.ThingEffcs[result.bid])
				{
					// type1 0 applies to the school with type2 and type3. Any other value goes to
					// the colleges, with type2 cast to Value1_IDType and type3 unused.
					if (effc.type1 == 0)
						_main_info.AddEffect (effc.type2, effc.type3, effc.operate, effc.value);
					else
						_main_info.CollegeMgr.AddEffect ((Value1_IDType)effc.type2, effc.operate, effc.value);
				}
			}

			_popup_ctrl.StartShow().SetTitle(_form_info.title)
				.SetContent(LanguageTool.Get(item_conf.name) + "\n" + LanguageTool.Get(result.desc))
				.AddButton(_form_info.first, Finish)
				.FinishShow();
		}
	}
}
