/*
 * Offers one patent from the college and level named in the event args. PatentData.Nrandom picks
 * the project, and a negative result makes OnHandle return false before base.OnHandle and before
 * any popup. The popup has close, donate and empower buttons; each ends in CloseHandler, which
 * sets a random cooldown in Patent.Value and finishes. PatentSellTrigger queues nothing while
 * Patent.Value is above zero.
 */
using System;
using UnityEngine;
using SchoolMaster.Base;
using SchoolMaster.Conf;
using SchoolMaster.Data;

namespace SchoolMaster.Event
{
    public class PatentSellHandler : BasicHandler
    {
        public PatentSellHandler(StageManager stage) : base(stage) { }

        protected override void OnInit()
        {
            _form_info = ConfManager.Instance.FormInfos["PatentSell"];
        }

        protected override bool OnHandle()
        {
            ConfManager confMgr = ConfManager.Instance;
            int colg_id = int.Parse(_event_info.args["colg_id"].ToString());
            int patent_lv = int.Parse(_event_info.args["patent_lv"].ToString());
            CollegeItem colg_conf = confMgr.CollegeItems[colg_id];
            PatentLevel pt_conf = confMgr.PatentLevels[patent_lv];
            PatentData pt_data = _main_info.CollegeMgr.GetData(colg_id).PatentMgr.GetData(patent_lv);
            int project_id = pt_data.Nrandom();
            // Returning false here skips base.OnHandle and the popup entirely, so nothing is shown
            // and no cooldown is set.
            if (project_id < 0) { return false; }
            ProjectItem proj_conf = confMgr.ProjectItem1s[project_id];

            base.OnHandle();
            // The template receives the college name, patent level name and project name, then the
            // level's donation repute and Cfeel values, and finally the empower fee.
            _popup_ctrl.StartShow()
                        .SetTitle(_form_info.title)
                        .SetContent(string.Format(LanguageTool.Get(_form_info.content), 
                                                  LanguageTool.Get(colg_conf.name), 
                                                  LanguageTool.Get(pt_conf.name),
                                                  LanguageTool.Get(proj_conf.name),
                                                  pt_conf.donate_repute,
                                                  pt_conf.donate_cfeel,
                                                  DescribeTool.ValueAddUnit(pt_conf.empower_fee)))
                        .AddButton(_form_info.first, CloseHandler)
                        .AddButton(_form_info.second, () =>
                        {
                            // The lambda captures the PatentData and project chosen when the popup
                            // was built, so the button acts on exactly that project.
                            OnDonateClick(pt_data, project_id);
                        })
                        .AddButton(_form_info.third, () =>
                        {
                            OnEmpowerClick(pt_data, project_id);
                        })
                        .FinishShow();

            return true;
        }

        void OnDonateClick(PatentData data, int project_id)
        {
            data.Donate(project_id);
            CloseHandler();
		}

		void OnEmpowerClick(PatentData data, int project_id)
        {
            data.Empower(project_id);
            CloseHandler();
		}

        void CloseHandler()
        {
            ConfManager confMgr = ConfManager.Instance;
            // The close button sets the cooldown too, so declining a patent also delays the next
            // offer. Example: min 5 and max 10 draw Random(5, 11).
            _main_info.Patent.Value = CommonTool.Random(confMgr.GetConstInt("PatentCDTimeMin"), confMgr.GetConstInt("PatentCDTimeMax") + 1);
            Finish();
        }
    }
}
