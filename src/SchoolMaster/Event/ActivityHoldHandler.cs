/*
 * Resolves a queued "ActivityHold" event. It reads the activity id from the event args and asks
 * GovernMgr.ActivityHold whether the activity was held. It then shows a one-button popup whose
 * text depends on that result and on the activity kind. For a held activity of kind
 * ActivityType.校庆, GenerateDonate turns the quality of departed students across all colleges into
 * money, which is added to Attr.Money before the popup text is built. Each popup binds Finish to
 * its button, so the event ends only when the player dismisses it.
 */
using UnityEngine;
using SchoolMaster.Base;
using SchoolMaster.Conf;
using SchoolMaster.Data;

namespace SchoolMaster.Event
{
    public class ActivityHoldHandler : BasicHandler
    {
        public ActivityHoldHandler(StageManager stage) : base(stage) { }

        protected override void OnInit()
        {
            _form_info = ConfManager.Instance.FormInfos["ActivityHold"];
        }

        protected override bool OnHandle()
        {
            ConfManager confMgr = ConfManager.Instance;
            // ActivityHoldTrigger stores the id under "id". Parsing its string form accepts
            // whatever boxed integer type args holds.
            int id = int.Parse(_event_info.args["id"].ToString());
            ActivityItem item_conf = confMgr.ActivityItems[id];
            // ActivityHold is called once here, and its bool alone picks between the held and
            // not-held popups below.
            bool held = _main_info.GovernMgr.ActivityHold(item_conf);

            base.OnHandle();

            if (held)
            {
                // The cost table is indexed first by the current school level and then by activity
                // id. A level or id missing from either table throws before any popup is shown.
                ActivityCost cost_conf = confMgr.ActivityCosts[_main_info.Attr.Level.Value][id];
                ActivityType type = (ActivityType)item_conf.kind;
                switch (type)
                {
                    // The donation is credited to Money before the text is formatted, so the popup
                    // reports the amount actually added. Template arguments are {0} current year,
                    // {1} the activity cost and {2} the donation.
                    case ActivityType.校庆:
                        {
                            long donate = GenerateDonate(item_conf);
                            _main_info.Attr.Money.Change(donate);
                            int successive = _main_info.TimeMgr.CurrentYear;

                            _popup_ctrl.StartShow()
                                        .SetTitle(_form_info.title)
                                        .SetContent(string.Format(LanguageTool.Get(item_conf.hold_desc), successive, DescribeTool.ValueAddUnit(cost_conf.cost), DescribeTool.ValueAddUnit(donate)))
                                        .AddButton(_form_info.first, Finish)
                                        .FinishShow();
                        } break;
                    // The template gets the school year range and the cost. For example, Syear 3
                    // fills {0} and {1} with 3 and 4, and {2} with the cost.
                    case ActivityType.普通:
                        {
                            int syear = _main_info.Syear;
                            _popup_ctrl.StartShow()
                                        .SetTitle(_form_info.title)
                                        .SetContent(string.Format(LanguageTool.Get(item_conf.hold_desc), syear, syear + 1, DescribeTool.ValueAddUnit(cost_conf.cost)))
                                        .AddButton(_form_info.first, Finish)
                                        .FinishShow();
                        } break;
                }
            }
            else
            {
                _popup_ctrl.StartShow()
                            .SetTitle(_form_info.title)
                            .SetContent(item_conf.nhold_desc)
                            .AddButton(_form_info.first, Finish)
                            .FinishShow();
            }

            return true;
        }

        /// <summary>
        /// The donation is cost × donate_ratio. The ratio comes from a quality total summed over
        /// every college, every StudentKinds key that college holds, and every student with Depart
        /// &gt; 0, each adding Qualt × the ratio of their feel band. The total picks an
        /// ActivityCalc2 band, and the result is doubled on every 100th year and again on every
        /// 1000th year.
        /// </summary>
        long GenerateDonate(ActivityItem item_conf)
        {
            float size = 0f, ratio;
            ConfManager confMgr = ConfManager.Instance;

            foreach (CollegeData clg in _main_info.CollegeMgr.Datas.Values)
            {
                foreach (int kd in confMgr.StudentKinds.Keys)
                {
                    if (clg.StudentMgr.Datas.ContainsKey(kd))
                    {
                        foreach (StudentData std in clg.StudentMgr.Datas[kd].Values)
                        {
                            if (std.Depart > 0)
                            {
                                ratio = 0f;
                                // Bands are inclusive at both ends and the first matching one
                                // wins. A student whose Feel lies outside every band keeps ratio 0
                                // and adds nothing.
                                foreach (ActivityCalc1 ac_conf1 in confMgr.ActivityCalc1s)
                                {
                                    if (std.Attr.Feel >= ac_conf1.feel_dw && std.Attr.Feel <= ac_conf1.feel_up)
                                    {
                                        ratio = ac_conf1.qualt_ratio;
                                        break;
                                    }
                                }
                                size += std.Attr.Qualt * ratio;
                            }
                        }
                    }
                }
            }

            ratio = 0f;
            // The cast truncates toward zero, so a summed quality of 149.9 is looked up as 149.
            int qualt = (int)size;
            // Same first-match rule as the feel bands. A quality outside every band leaves ratio
            // 0, giving a donation of 0.
            foreach (ActivityCalc2 ac_conf2 in confMgr.ActivityCalc2s)
            {
                if (qualt >= ac_conf2.qualt_dw && qualt <= ac_conf2.qualt_up)
                {
                    ratio = ac_conf2.donate_ratio;
                    break;
                }
            }

            int successive = _main_info.TimeMgr.CurrentYear;
            ActivityCost cost_conf = confMgr.ActivityCosts[_main_info.Attr.Level.Value][item_conf.id];
            // Example: cost 10000 and donate_ratio 0.35 give 3500. The fractional part is dropped
            // by the long cast.
            long donate = (long)(cost_conf.cost * ratio);
            // Year 100 matches only this check and doubles once. Year 1000 or 2000 matches both
            // checks, so the donation is quadrupled.
            if (successive % 100 == 0)
            {
                donate *= 2;
            }
            if (successive % 1000 == 0)
            {
                donate *= 2;
            }
            return donate;
        }
    }
}
