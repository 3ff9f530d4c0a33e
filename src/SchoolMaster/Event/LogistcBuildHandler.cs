/*
 * Announces a logistics building being built. The event id picks a LogistcItems entry, and its
 * name fills the form's content. The first button finishes right away. The second opens the admin
 * panel, whose callback finishes the event.
 */
using UnityEngine.Events;
using SchoolMaster.Conf;
using SchoolMaster.Data;
namespace SchoolMaster.Event
{
    public class LogistcBuildHandler : BasicHandler
    {
        public LogistcBuildHandler(StageManager stage) : base(stage)
        {

        }

        protected override void OnInit()
        {
            _form_info = ConfManager.Instance.FormInfos["LogistcBuild"];
        }

        protected override bool OnHandle()
        {
            ConfManager conf = ConfManager.Instance;

            // The id is turned from object to text and parsed. Non-numeric input throws before the
            // popup is built.
            int id = int.Parse(_event_info.args["id"].ToString());

            LogistcItem item = conf.LogistcItems[id];

            base.OnHandle();
            // {0} in the localized template becomes the localized item name. For example, "{0}
            // complete" gives "<name> complete".
            _popup_ctrl.StartShow()
                        .SetTitle(_form_info.title)
                        .SetContent(string.Format(LanguageTool.Get(_form_info.content), LanguageTool.Get(item.name)))
                        .AddButton(_form_info.first, Finish)
                        .AddButton(_form_info.second, OnWatchClick)
                        .FinishShow();
            return true;
        }
        private void OnWatchClick()
        {
            // Finish is passed as the admin panel's callback, so the event ends when that panel
            // calls it.
            UIManage.nInstace.ShowAdminPanel(true, Finish);
        }
    }
}
