/*
 * Builds the retirement notice from a dictionary that maps college ids to lists of retired
 * teachers. One pass over the dictionary counts the teachers and writes a per-college line of
 * names. The count fills the form's content, and the name lines are appended after it. A single
 * button finishes the event.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine.Events;
using SchoolMaster.Conf;
using SchoolMaster.Data;
namespace SchoolMaster.Event
{
    /// <summary>
    /// Popup announcing teachers who retired, grouped by college.
    /// </summary>
    public class TeacherRetHandler : BasicHandler
    {
        public TeacherRetHandler(StageManager stage) : base(stage)
        {

        }

        protected override void OnInit()
        {
            _form_info = ConfManager.Instance.FormInfos["TeacherRet"];
        }

        protected override bool OnHandle()
        {
            // Running total across every college's list, used as {0} in the content template.
            int total = 0;
            ConfManager conf = ConfManager.Instance;

            // The "dict" argument must be a Dictionary<int, List<TeacherNpc>>, because the as-cast
            // gives null for any other type.
            var dict = _event_info.args["dict"] as Dictionary<int, List<TeacherNpc>>;
            StringBuilder sb = new StringBuilder();
            foreach (var item in dict)
            {
                // Adds this college's list length, so {3: [A, B], 5: [C]} gives a total of 3.
                total += item.Value.Count;

                // The key is a college id used to look up the localized college name for the line
                // prefix.
                CollegeItem college_item = conf.CollegeItems[item.Key];
                // Each college gets its own line starting with a newline. The example above gives
                // "\nX:A B \nY:C ", where X and Y are the college names, with a trailing space
                // after every name.
                sb.Append("\n");
                sb.Append(LanguageTool.Get(college_item.name));
                sb.Append(":");

                foreach (var npc in item.Value)
                {
                    sb.Append(LanguageTool.Get(npc.Name));
                    sb.Append(" ");
                }


            }

            // The header is formatted with the total, and the college lines follow it directly. An
            // empty dictionary gives a total of 0 and no lines.
            base.OnHandle();
            _popup_ctrl.StartShow()
                        .SetTitle(_form_info.title)
                        .SetContent(string.Format(LanguageTool.Get(_form_info.content), total) + sb.ToString())
                        .AddButton(_form_info.first, Finish)
                        .FinishShow();
            return true;
        }
    }
}
