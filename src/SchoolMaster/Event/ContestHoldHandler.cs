/*
 * Resolves a queued "ContestHold" event. GovernMgr.ContestHold returns a result code for the
 * contest named by the event id. That code selects the ContestBack entry whose desc template is
 * filled from config names and values and shown in a one-button popup that finishes the event. All
 * config lookups happen before base.OnHandle, so a missing id or result key throws before any
 * popup.
 */
using UnityEngine;
using SchoolMaster.Base;
using SchoolMaster.Conf;
using SchoolMaster.Data;

namespace SchoolMaster.Event
{
    public class ContestHoldHandler : BasicHandler
    {
        public ContestHoldHandler(StageManager stage) : base(stage) { }

        protected override void OnInit()
        {
            _form_info = ConfManager.Instance.FormInfos["ContestHold"];
        }

        protected override bool OnHandle()
        {
            string content = string.Empty;
            int syear = _main_info.Syear;
            ConfManager confMgr = ConfManager.Instance;
            int id = int.Parse(_event_info.args["id"].ToString());
            ContestItem item_conf = confMgr.ContestItems[id];
            // The result code also indexes ContestBacks[id], so every code ContestHold can return
            // needs an entry there.
            int result = _main_info.GovernMgr.ContestHold(item_conf);
            ContestBack comp_conf = confMgr.ContestBacks[id][result];
            AssociaItem associ_conf = confMgr.AssociaItems[id];
            ContestCost cost_conf = confMgr.ContestCosts[_main_info.Attr.Level.Value][id];

            base.OnHandle();
            // Each code passes a different argument list, so each desc template must use matching
            // placeholders. For -1 these are the contest name, association name and popularity.
            // Code 0 puts the school year range first, and 1 also adds money and impact. Mathf.Abs
            // shows magnitudes, so a popularity of -5 appears as 5.
            switch (result)
            {
                case -1:
                    content = string.Format(LanguageTool.Get(comp_conf.desc), LanguageTool.Get(item_conf.name), LanguageTool.Get(associ_conf.name), Mathf.Abs(comp_conf.popular));
                    break;
                case 0:
                    content = string.Format(LanguageTool.Get(comp_conf.desc), syear, syear + 1, LanguageTool.Get(item_conf.name), LanguageTool.Get(associ_conf.name), Mathf.Abs(comp_conf.popular));
                    break;
                case 1:
                    content = string.Format(LanguageTool.Get(comp_conf.desc), syear, syear + 1, LanguageTool.Get(item_conf.name), DescribeTool.ValueAddUnit(comp_conf.money), LanguageTool.Get(associ_conf.name), Mathf.Abs(comp_conf.popular), Mathf.Abs(comp_conf.impact));
                    break;
                default:

                    break;
            }

            _popup_ctrl.StartShow().SetTitle(_form_info.title).SetContent(content)
                                    .AddButton(_form_info.first, Finish)
                                    .FinishShow();

            return true;
        }
	}
}
