/*
 * Builds one popup listing several college upgrades. The event supplies a list of college ids, and
 * each is turned into a line naming the college and its current level. The lines are appended
 * under the form's localized content. A single button finishes the event.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine.Events;
using SchoolMaster.Conf;
using SchoolMaster.Data;

namespace SchoolMaster.Event
{
    public class CollegeUpgHandler : BasicHandler
    {
        public CollegeUpgHandler(StageManager stage) : base(stage)
        {

        }

        protected override void OnInit()
        {
            _form_info = ConfManager.Instance.FormInfos["CollegeUpg"];
        }
        protected override bool OnHandle()
        {
            ConfManager conf = ConfManager.Instance;
            // The "list" argument must be a List<int>, because the as-cast gives null for any
            // other type.
            List<int> upg_list = _event_info.args["list"] as List<int>;
            // The per-line template comes from a show-description entry, not from the form info,
            // and is localized once before the loop.
            string fmt = LanguageTool.Get(conf.GetShowDesc("CollegeUpgDesc"));

            // The builder starts with the localized header, so each college line below is added
            // after it.
            StringBuilder sb = new StringBuilder(LanguageTool.Get(_form_info.content));

            foreach (var item in upg_list)
            {
                CollegeData data = _main_info.CollegeMgr.GetData(item);
                CollegeItem college_item = conf.CollegeItems[item];
                // The level shown is the college's current runtime level, used as the key into
                // CollegeLevels to get its display name.
                CollegeLevel cur_level = conf.CollegeLevels[data.Attr.Level.Value];
                // Each line begins with a newline. Ids 2 and 5 give the header, then "\n<line for
                // 2>", then "\n<line for 5>". An empty list leaves only the header.
                sb.Append("\n");
                sb.Append(string.Format(fmt, LanguageTool.Get(college_item.name), LanguageTool.Get(cur_level.name)));
            }

            base.OnHandle();
            _popup_ctrl.StartShow()
                        .SetTitle(_form_info.title)
                        .SetContent(sb.ToString())
                        .AddButton(_form_info.first, Finish)
                        .FinishShow();
            return true;
        }
    }
}
