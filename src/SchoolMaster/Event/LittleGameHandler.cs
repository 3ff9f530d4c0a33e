/*
 * Offers the mini-game list through a two-button popup. The first button opens the game list panel
 * and finishes the event at once. The second finishes without opening anything.
 */
using UnityEngine;
using SchoolMaster.Conf;
using SchoolMaster.Base;
using SchoolMaster.Data;

namespace SchoolMaster.Event
{
    public class LittleGameHandler : BasicHandler
    {
        public LittleGameHandler(StageManager stage) : base(stage) { }

        protected override void OnInit()
        {
            _form_info = ConfManager.Instance.FormInfos["LittleGame"];
        }

        protected override bool OnHandle()
        {
            int syear = _main_info.Syear;

            base.OnHandle();
            _popup_ctrl.StartShow()
                        .SetTitle(_form_info.title)
                        .SetContent(_form_info.content)
                        .AddButton(_form_info.first, OnTryClick)
						.AddButton(_form_info.second, Finish)
						.FinishShow();

            return true;
        }

        void OnTryClick()
        {
            UIManage.nInstace.ShowGameListPanel(true);
			// Finish runs right after the panel is shown, so the event ends regardless of what the
			// player does in the game list.
			Finish();
        }
	}
}
