/*
 * Announces a newly built college along with its teacher count. The id is read from the event
 * args, the college's runtime data comes from CollegeMgr, and its config comes from CollegeItems.
 * The popup has a single button, which opens the college panel and finishes the event only through
 * that panel's callback.
 */
using UnityEngine.Events;
using SchoolMaster.Conf;
using SchoolMaster.Data;

namespace SchoolMaster.Event
{
    public class CollegeBuildHandler : BasicHandler
    {
        public CollegeBuildHandler(StageManager stage) : base(stage)
        {

        }

        protected override void OnInit()
        {
            _form_info = ConfManager.Instance.FormInfos["CollegeBuild"];
        }
        protected override bool OnHandle()
        {
            ConfManager conf = ConfManager.Instance;

            // The id is parsed from the args' text. The same value keys both the runtime college
            // data and the config entry.
            int col_id = int.Parse(_event_info.args["id"].ToString());

            CollegeData data = _main_info.CollegeMgr.GetData(col_id);
            CollegeItem col_item = conf.CollegeItems[col_id];

            base.OnHandle();
            // {0} takes the localized college name and {1} the current teacher count. For example,
            // "{0} opened with {1} teachers" becomes "... with 3 teachers" when TeacherMgr reports
            // 3.
            _popup_ctrl.StartShow()
                        .SetTitle(_form_info.title)
                        .SetContent(string.Format(LanguageTool.Get(_form_info.content), LanguageTool.Get(col_item.name), data.TeacherMgr.GetCount()))
                        .AddButton(_form_info.first, () =>
                        {
                            // This is the only button, so the shown code reaches Finish only
                            // through the panel's callback.
                            OnWatchClick(col_id);
                        })
                        .FinishShow();
            return true;
        }

        private void OnWatchClick(int id)
        {
            UIManage.nInstace.ShowCollegePanel(true, id, Finish);
        }
    }
}
