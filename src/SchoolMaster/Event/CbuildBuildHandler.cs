/*
 * Announces that a building belonging to a college was built. The event id picks a CbuildItem1s
 * entry, and that entry's college field picks the owning college. Both names go into the message.
 * The second button is labelled with the college name and opens that college's panel.
 */
using UnityEngine.Events;
using SchoolMaster.Conf;
using SchoolMaster.Data;
namespace SchoolMaster.Event
{
    public class CbuildBuildHandler : BasicHandler
    {
        public CbuildBuildHandler(StageManager stage) : base(stage)
        {

        }

        protected override void OnInit()
        {
            _form_info = ConfManager.Instance.FormInfos["CbuildBuild"];
        }

        protected override bool OnHandle()
        {
            ConfManager conf = ConfManager.Instance;

            // The id is parsed from text. The item's college field is then used as a second key,
            // so both entries must exist in config.
            int id = int.Parse(_event_info.args["id"].ToString());
            CbuildItem item = conf.CbuildItem1s[id];
            CollegeItem col = conf.CollegeItems[item.college];

            base.OnHandle();
            // The template takes two slots: {0} is the college name and {1} is the building name,
            // both localized.
            _popup_ctrl.StartShow()
                        .SetTitle(_form_info.title)
                        .SetContent(string.Format(LanguageTool.Get(_form_info.content), LanguageTool.Get(col.name), LanguageTool.Get(item.name)))
                        .AddButton(_form_info.first, Finish)
                        .AddButton(col.name, () =>
                        {
                            // The lambda captures col, so the button opens the panel for the
                            // college resolved in this call.
                            OnWatchClick(col.id);
                        })
                        .FinishShow();
            return true;
        }
        private void OnWatchClick(int id)
        {
            // The college panel is opened for the given id with Finish as its callback, so the
            // event ends when the panel calls back.
            UIManage.nInstace.ShowCollegePanel(true, id, Finish);
        }
    }
}
