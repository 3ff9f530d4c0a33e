/*
 * Announces that a library has been built. The event's id picks a LibraryItems entry, and its
 * localized name fills the form's content template. The first button finishes at once. The second
 * opens the venue panel and finishes through that panel's callback.
 */
using UnityEngine.Events;
using SchoolMaster.Conf;
using SchoolMaster.Data;
namespace SchoolMaster.Event
{
    public class LibraryBuildHandler : BasicHandler
    {
        public LibraryBuildHandler(StageManager stage) : base(stage)
        {

        }

        protected override void OnInit()
        {
            _form_info = ConfManager.Instance.FormInfos["LibraryBuild"];
        }

        protected override bool OnHandle()
        {
            ConfManager conf = ConfManager.Instance;

            // The id is stored as an object, so it is stringified and parsed. Text like "2" gives
            // library 2, and non-numeric text throws.
            int id = int.Parse(_event_info.args["id"].ToString());

            LibraryItem item = conf.LibraryItems[id];

            base.OnHandle();
            // {0} receives the localized library name, and the title and button labels are form
            // keys.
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
            // Finish is given to the venue panel as its callback, so the event ends when the panel
            // calls it.
            UIManage.nInstace.ShowVenuePanel(true, Finish);
        }
    }
}
