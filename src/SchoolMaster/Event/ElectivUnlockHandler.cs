/*
 * Asks whether to unlock an elective course for a college. OnHandle resolves the elective and its
 * college for the message and buttons. OnAgreeClick repeats the lookup to record the unlock time
 * in that college's elective info. Agree and decline both finish the event, while the
 * college-named button only opens the college panel.
 */
using UnityEngine.Events;
using SchoolMaster.Conf;
using SchoolMaster.Data;
namespace SchoolMaster.Event
{
    public class ElectivUnlockHandler : BasicHandler
    {
        public ElectivUnlockHandler(StageManager stage) : base(stage)
        {

        }
        protected override void OnInit()
        {
            _form_info = ConfManager.Instance.FormInfos["ElectivUnlock"];
        }
        protected override bool OnHandle()
        {
            ConfManager conf = ConfManager.Instance;
            // The id is parsed from the args' text. item.college then keys CollegeItems, so a
            // missing entry in either table throws.
            int id = int.Parse(_event_info.args["id"].ToString());

            ElectivItem item = conf.ElectivItem1s[id];
            CollegeItem college = conf.CollegeItems[item.college];

            base.OnHandle();
            // {0} is the localized college name and {1} the localized elective name. The buttons
            // in order are agree, decline, and view college.
            _popup_ctrl.StartShow()
                        .SetTitle(_form_info.title)
                        .SetContent(string.Format(LanguageTool.Get(_form_info.content), LanguageTool.Get(college.name), LanguageTool.Get(item.name)))
                        .AddButton(_form_info.first, OnAgreeClick)
                        .AddButton(_form_info.second, Finish)
                        .AddButton(college.name, () =>
                        {
                            // Captures college from this call, so the button shows the panel for
                            // the elective's own college.
                            OnWatchClick(college.id);
                        })
                        .FinishShow();
            return true;
        }

        private void OnAgreeClick()
        {
            // The elective is resolved again from the stored "id" arg instead of being kept from
            // OnHandle, so the arg must still be present.
            ConfManager conf = ConfManager.Instance;

            int id = int.Parse(_event_info.args["id"].ToString());
            ElectivItem item = conf.ElectivItem1s[id];
            // This uses the runtime college data from CollegeMgr, not the config entry, because
            // the unlock is written into live state.
            var college = _main_info.CollegeMgr.GetData(item.college);
            // The elective's entry is updated with the current game time, and only then does
            // Finish close the event.
            college.ElectivMgr.Info.Update(id, _main_info.TimeMgr.CurrentTime);
            Finish();
        }
        private void OnWatchClick(int id)
        {
            // No completion callback is passed here, unlike the other college-panel openers in
            // these handlers.
            UIManage.nInstace.ShowCollegePanel(true, id);
        }
    }
}
