/*
 * Builds the monthly settlement popup from profit = income − expend. The buttons offered depend on
 * four things: whether Sponsor.Value is 0, whether Money + profit would go below zero, whether
 * GovernMgr.GetRefund() is positive, and whether the largest sponsorship could still cover the
 * gap. Settling adds profit to Money and finishes. The loan and sponsorship paths call OnHandle
 * again afterwards so the popup is rebuilt from fresh numbers. The break button stops the stage
 * and reloads the "main" scene without finishing the event.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using SchoolMaster.Base;
using SchoolMaster.Conf;
using SchoolMaster.Data;

namespace SchoolMaster.Event
{
    public class MonthSettleHandler : BasicHandler
    {
        public MonthSettleHandler(StageManager stage)
            : base(stage)
        {
        }

        protected override void OnInit()
        {
            _form_info = ConfManager.Instance.FormInfos["MonthSettle"];
        }

        protected override bool OnHandle()
        {
            ConfManager confMgr = ConfManager.Instance;
            // Income and expend are read once per OnHandle call. The settle lambdas capture this
            // profit, so the amount settled is the one displayed.
            long expend = _main_info.GetExpend();
            long income = _main_info.GetIncome();
            long profit = income - expend;
            SchoolLevel level_conf = confMgr.SchoolLevels[_main_info.Attr.Level.Value];

            base.OnHandle();

            // OnAdsCallback sets Sponsor.Value to 1, so only while it is 0 can the sponsorship tip
            // and sponsor button appear.
            if (_main_info.Sponsor.Value == 0)
            {
                // The tip shows the sponsorship range for the current level: sponsor_money[0] as
                // minimum and sponsor_money[1] as maximum.
                string scontent = string.Format(DescribeTool.GetShowDesc("SponsorTipDesc"), DescribeTool.ValueAddUnit(level_conf.sponsor_money[0]), DescribeTool.ValueAddUnit(level_conf.sponsor_money[1]));
                // When settling would leave Money negative, no settle button is offered. The
                // player can only break, view the sheet, sponsor, or take a loan when no refund is
                // pending.
                if (_main_info.Attr.Money.Value + profit < 0)
                {
                    string uscontent = DescribeTool.GetShowDesc("UnableSettleDesc");
                    // With a positive refund amount the loan button is withheld and UnableLoanDesc
                    // is appended instead.
                    if (_main_info.GovernMgr.GetRefund() > 0)
                    {
                        string ulcontent = DescribeTool.GetShowDesc("UnableLoanDesc");

                        // If even the maximum sponsorship cannot cover the gap, the sponsor button
                        // is dropped. Example: Money 1000, profit −5000 and max 3000 give 1000 −
                        // 5000 + 3000 = −1000, which is below 0, so no sponsor button.
                        if (_main_info.Attr.Money.Value + profit + level_conf.sponsor_money[1] < 0)
                        {
                            _popup_ctrl.StartShow()
                                        .SetTitle(_form_info.title)
                                        .SetContent(string.Format(LanguageTool.Get(_form_info.content), DescribeTool.ValueAddUnit(income), DescribeTool.ValueAddUnit(expend), DescribeTool.ValueAddUnit(profit)) + "\n" + uscontent + "\n" + ulcontent)
                                        .AddButton(_form_info.fourth, OnBreakClick)
                                        .AddButton(_form_info.second, OnSheetClick)
                                        .FinishShow();
                        }
                        else
                        {
                            _popup_ctrl.StartShow()
                                        .SetTitle(_form_info.title)
                                        .SetContent(string.Format(LanguageTool.Get(_form_info.content), DescribeTool.ValueAddUnit(income), DescribeTool.ValueAddUnit(expend), DescribeTool.ValueAddUnit(profit)) + "\n" + scontent + "\n" + uscontent + "\n" + ulcontent)
                                        .AddButton(_form_info.fourth, OnBreakClick)
                                        .AddButton(_form_info.second, OnSheetClick)
                                        .AddButton(_form_info.third, OnSponsorClick)
                                        .FinishShow();
                        }
                    }
                    else
                    {
                        if (_main_info.Attr.Money.Value + profit + level_conf.sponsor_money[1] < 0)
                        {
                            _popup_ctrl.StartShow()
                                        .SetTitle(_form_info.title)
                                        .SetContent(string.Format(LanguageTool.Get(_form_info.content), DescribeTool.ValueAddUnit(income), DescribeTool.ValueAddUnit(expend), DescribeTool.ValueAddUnit(profit)) + "\n" + uscontent)
                                        .AddButton(_form_info.fourth, OnBreakClick)
                                        .AddButton(_form_info.fifth, OnLoanClick)
                                        .AddButton(_form_info.second, OnSheetClick)
                                        .FinishShow();
                        }
                        else
                        {
                            _popup_ctrl.StartShow()
                                        .SetTitle(_form_info.title)
                                        .SetContent(string.Format(LanguageTool.Get(_form_info.content), DescribeTool.ValueAddUnit(income), DescribeTool.ValueAddUnit(expend), DescribeTool.ValueAddUnit(profit)) + "\n" + scontent + "\n" + uscontent)
                                        .AddButton(_form_info.fourth, OnBreakClick)
                                        .AddButton(_form_info.fifth, OnLoanClick)
                                        .AddButton(_form_info.second, OnSheetClick)
                                        .AddButton(_form_info.third, OnSponsorClick)
                                        .FinishShow();
                        }
                    }
                }
                else
                {
                    // Money can absorb this month's profit here, so settling is offered alongside
                    // the sheet and sponsorship.
                    _popup_ctrl.StartShow()
                                .SetTitle(_form_info.title)
                                .SetContent(string.Format(LanguageTool.Get(_form_info.content), DescribeTool.ValueAddUnit(income), DescribeTool.ValueAddUnit(expend), DescribeTool.ValueAddUnit(profit)) + "\n" + scontent)
                                .AddButton(_form_info.first, () =>
                                {
                                    OnSettleClick(profit);
                                })
                                .AddButton(_form_info.second, OnSheetClick)
                                .AddButton(_form_info.third, OnSponsorClick)
                                .FinishShow();
                }
            }
            else
            {

                // Once sponsorship has been used, only settle and sheet are offered, whatever the
                // balance. OnSettleClick's Money.Check then decides whether settling goes through.
                _popup_ctrl.StartShow()
                            .SetTitle(_form_info.title)
                            .SetContent(string.Format(LanguageTool.Get(_form_info.content), DescribeTool.ValueAddUnit(income), DescribeTool.ValueAddUnit(expend), DescribeTool.ValueAddUnit(profit)))
                            .AddButton(_form_info.first, () =>
                            {
                                OnSettleClick(profit);
                            })
                            .AddButton(_form_info.second, OnSheetClick)
                            .FinishShow();
            }

            return true;
        }

        void OnSheetClick()
        {
            UIManage.nInstace.ShowPayPanel(true);
        }

        void OnBreakClick()
        {
            // Stage work is stopped before the scene load, and Finish is never called on this
            // path.
            _stage_mgr.StopWork();
            SceneManager.LoadScene("main");
        }

        void OnLoanClick()
        {
            // When the loan panel closes, OnHandle runs again so income, expend and the balance
            // check are recomputed with the loan applied. This also repeats base.OnHandle.
            UIManage.nInstace.ShowLoanPanel(true, () =>
            {
                OnHandle();
            });
        }

        void OnSponsorClick()
        {
            CallUmeng.Instance.AppendStat("clickAD2");
            // With no reward ad available the player is prompted with SponsorError1. Sponsor.Value
            // stays 0, and the settlement popup stays up.
            if (!AdsControl.Instance.CanReward())
            {
                _stage_mgr.OnSchoolPrompt(DescribeTool.GetShowDesc("SponsorError1"));
                return;
            }
            AdsControl.Instance.ShowReward(OnAdsCallback);
        }

        void OnSettleClick(long profit)
        {
            // If Money.Check fails, the error prompt shows −profit so a loss reads as positive
            // (profit −800 shows 800). Finish is skipped, so the popup remains.
            if (!_main_info.Attr.Money.Check(profit))
            {
                _stage_mgr.OnSchoolPrompt(string.Format(DescribeTool.GetShowDesc("SettleError"), -profit));
                return;
            }
            _main_info.Attr.Money.Change(profit);
            Finish();
        }

        void OnAdsCallback(string name, AdvertType type)
        {
            if (type == AdvertType.Reward)
            {
                _main_info.Sponsor.Value = 1;

                ConfManager confMgr = ConfManager.Instance;
                long expend = _main_info.GetExpend();
                long income = _main_info.GetIncome();
                // Unlike OnHandle, this profit includes current Money, so it is the balance after
                // settling. Example: Money 2000, income 3000 and expend 9000 give −4000.
                long profit = _main_info.Attr.Money.Value + income - expend;
                long sponsored;
                SchoolLevel level_conf = confMgr.SchoolLevels[_main_info.Attr.Level.Value];
                // When the shortfall exceeds the minimum sponsorship, the lower bound is raised to
                // the shortfall so the payout can cover it. Example: shortfall 4000 with range
                // 1000..6000 gives Random(4000, 6001).
                if (-profit > level_conf.sponsor_money[0])
                {
                    sponsored = CommonTool.Random((int)-profit, level_conf.sponsor_money[1] + 1);
                }
                else
                {
                    sponsored = CommonTool.Random(level_conf.sponsor_money[0], level_conf.sponsor_money[1] + 1);
                }

                // Cooperation data under keys 3 and 4 are the only partners a sponsorship can be
                // credited to. The same keys index CooperaItem2s below.
                CooperaData data1 = _main_info.CooperaMgr.GetData(3);
                CooperaData data2 = _main_info.CooperaMgr.GetData(4);
                int total = data1.Count + data2.Count;
                // The sponsorship is credited before the notification branch, so every branch
                // reports money already added.
                _main_info.Attr.Money.Change(sponsored);

                // A plain notification is shown when there are no partners, or when the 0–99 roll
                // is below sponsor_weight. Otherwise a partner group is chosen in proportion to
                // its Count. With counts 2 and 3, rolls below 2 pick group 3 and the rest pick
                // group 4.
                if (total == 0 || CommonTool.Random(0, 100) < level_conf.sponsor_weight)
                {
                    string scontent = string.Format(DescribeTool.GetShowDesc("SponsorNotify1"), DescribeTool.ValueAddUnit(sponsored));
                    TipsPanel.nInstace.ShowOnePanel(DescribeTool.GetShowDesc("SponsorTitle"), scontent);
                }
                else if (CommonTool.Random(0, total) < data1.Count)
                {
                    List<int> keys = new List<int>(data1.Info.Datas.Keys);
                    // total is reused to hold a partner id drawn from data1's keys, each key
                    // equally likely.
                    total = keys[CommonTool.Random(0, keys.Count)];
                    CooperaItem conf = confMgr.CooperaItem2s[3][total];
                    string scontent = string.Format(DescribeTool.GetShowDesc("SponsorNotify2"), LanguageTool.Get(conf.name), DescribeTool.ValueAddUnit(sponsored), level_conf.sponsor_relat);
                    TipsPanel.nInstace.ShowOnePanel(DescribeTool.GetShowDesc("SponsorTitle"), scontent);
                    // The chosen partner is credited with sponsor_relat, the same figure quoted in
                    // the notification.
                    data1.Info.Append(total, level_conf.sponsor_relat, 100, 0);
                }
                else
                {
                    List<int> keys = new List<int>(data2.Info.Datas.Keys);
                    total = keys[CommonTool.Random(0, keys.Count)];
                    CooperaItem conf = confMgr.CooperaItem2s[4][total];
                    string scontent = string.Format(DescribeTool.GetShowDesc("SponsorNotify2"), LanguageTool.Get(conf.name), DescribeTool.ValueAddUnit(sponsored), level_conf.sponsor_relat);
                    TipsPanel.nInstace.ShowOnePanel(DescribeTool.GetShowDesc("SponsorTitle"), scontent);
                    data2.Info.Append(total, level_conf.sponsor_relat, 100, 0);
                }

                // Rebuilding now shows the popup with the sponsorship in Money and Sponsor.Value
                // at 1, so the sponsor tip and button no longer appear.
                OnHandle();
                CallUmeng.Instance.AppendStat("showAD2");
            }
            else
            {
                // A closed or non-reward ad grants nothing. Sponsor.Value stays 0 and the
                // settlement popup remains open.
                CallUmeng.Instance.AppendStat("closeAD2");
                _stage_mgr.OnSchoolPrompt(DescribeTool.GetShowDesc("SponsorError2"));
            }
        }
    }
}
