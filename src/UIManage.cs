/*
 * Keeps one scene-wide controller, reachable through the static nInstace, that opens and closes
 * the game's UI panels and picks the game's opening step from the school's guide stage. Each Show
 * method takes isShow. On true, most of them first close the main group of panels through
 * HidAllPanel, then call the panel's InitUI and Open; on false they call Close. Overloads with
 * close_event pass that callback as Open's second argument, while the plain forms pass null. Awake
 * hides the panels and publishes the instance. Start then reads StageManager's school data to
 * choose between asking for a school name, playing the introduction, resuming a college guide or
 * starting normal play.
 */
using System.Collections.Generic;
using SchoolMaster.Conf;
using SchoolMaster.Data;
using UnityEngine;
using UnityEngine.Events;
using SchoolMaster;

public class UIManage : MonoBehaviour
{

    /// <summary>
    /// Assigned in Awake only after HidAllPanel has run, so it stays null until this component
    /// wakes. If more than one UIManage wakes, the last one to do so is the one kept here.
    /// </summary>
    public static UIManage nInstace;

    /// <summary>
    /// The panel fields are dereferenced without null checks. Every panel that HidAllPanel closes
    /// must be assigned before Awake, or the first hide throws a NullReferenceException.
    /// </summary>
    public VenuePanel venuePanel;
    public SportVenuePanel sportVenuePanel;
    public CanteenPanel canteenPanel;
    public DormitoryPanel dormitoryPanel;
    public AdminPanel adminPanel;
    public ServicePanel servicePanel;
    public CorporationPanel corporationPanel;
    public CollegePanel collegePanel;
    public CollegeXQPanel collegeXQPanel;
    public CollegeListPanel collegeListPanel;
    public AchievementPanel achievementPanel;
    public EnrollmentPanel enrollmentPanel;
    public DetailsPanel detailsPanel;
    public ReportPanel reportPanel;
    public GraduationPanel graduationPanel;
    public ActivityPanel activityPanel;
    public SchoolNamePanel schoolNamePanel;
    public PayPanel payPanel;
    public SystemPanel systemPanel;
    public TeacjerPromotionPanel teacjerPromotionPanel;
    public StudentPromotionPanel studentPromotionPanel;
    public SchoolDataPanel nSchoolDataPanel;
    public BusinessPanel nBusinessPanel;
    /// <summary>
    /// Unlike the fields around it, this is a button, and it is driven through InitBtn and EndAnima
    /// rather than Open and Close.
    /// </summary>
    public WarningBtn nWarningBtn;
    public CompetitionPanel nCompetitionPanel;

    public EstimatePanel nEstimatePanel;

    public StudentDataPanel nStudentDataPanel;
    public LoanPanel nLoanPanel;
    public ScholarshipPanel nScholarshipPanel;
    public HelpPanel nHelpPanel;
    public GameListPanel nGameListPanel;

    /// <summary>
    /// Awake runs before any Start, so the main panels are already closed when InitPanel decides
    /// what to show first.
    /// </summary>
    private void Awake()
    {
        HidAllPanel();
        nInstace = this;

    }

    private void Start()
    {
        // InitPanel reads StageManager.Instance.School, so it sits in Start, after this object's
        // Awake has hidden the panels and set nInstace.
        InitPanel();
    }

    
    /// <summary>
    /// Chooses the first screen from the school's guide stage. Stage 0 opens the naming panel, 1
    /// plays the introduction text, and 2 resumes the guide for a college. Any other value goes
    /// straight to StageManager.StartWork, so only that branch starts normal play directly.
    /// </summary>
    private void InitPanel()
    {
        SchoolData data = StageManager.Instance.School;

        switch (data.Guide.Value)
        {
            case 0:
                // At stage 0 the school has no name yet, so the naming panel opens. HidAllPanel
                // runs again inside it, which is harmless because those panels are already closed.
                ShowSchoolNamePanel(true);
                break;
            case 1:
                string desc;
                // The configured text is localised and then filled with three values: index 0 is
                // the school name, and 1 and 2 are the configured initial and subsidy amounts
                // after DescribeTool.ValueAddUnit formats them.
                desc = string.Format(LanguageTool.Get(ConfManager.Instance.GetShowDesc("IntroductionDesc")),
                    data.Attr.Name.Value,
                    DescribeTool.ValueAddUnit(ConfManager.Instance.GetConstInt("SchoolInitMoney")),
                    DescribeTool.ValueAddUnit(ConfManager.Instance.GetConstInt("SubsidyMoney")));

                // The guide is not started here directly. It waits for the typing animation to
                // finish and call this callback, so the text is fully shown before guide "1"
                // begins.
                PanelAnima.nInstace.TypingAnima(desc, delegate ()
                {
                    // The guide starts two seconds later, waited on the frame loop.
                    Invoke("StartGuide", 2f);
                });

                break;
            case 2:

                // Only the first college yielded by the enumeration is used, because the loop
                // breaks after one pass. If the school has no colleges, nothing starts at stage 2,
                // neither a guide nor StartWork.
                foreach (CollegeData colg in data.CollegeMgr.Datas.Values)
                {
                    // GetMap's result is cast to ConfigType.BuildMapID, so the value it returns
                    // must be a member of that enum for the guide to target a real building.
                    CollegeBtns.nInstace.StarGuid((ConfigType.BuildMapID)colg.GetMap());
                    break;
                }
                break;
            default:
                // Every guide value other than 0, 1 or 2 lands here.
                StageManager.Instance.StartWork();
                break;
        }
    }

    /// <summary>
    /// Reached only through Invoke with the string "StartGuide". Renaming this method without
    /// changing that string stops the guide from starting, and no compile error would point to it.
    /// </summary>
    void StartGuide()
    {
        // Starts guide id "1" and passes null as the second argument.
        GuideControl.Instance.StartGuide("1", null);
    }



    /// <summary>
    /// Closes the main full-screen panels by calling each one's Show method with false.
    /// Achievement, student data, activity, competition, graduation, promotion, business, loan,
    /// scholarship, help and game list panels are not touched, so they stay open when another panel
    /// is shown.
    /// </summary>
    public void HidAllPanel()
    {
        ShowVenuePanel(false);
        ShowCanteenPanel(false);
        ShowDormitoryPanel(false);
        ShowSportVenuePanel(false);
        ShowAdminPanel(false);
        ShowServicePanel(false);
        ShowCorporationPanel(false);
        // When isShow is false, only Close runs. The college id, null button and StudentType.本科
        // values passed here are never read.
        ShowCollegePanel(false, 1);
        ShowCollegeListPanel(false, null);
        ShowCollegeXQPanel(false);
        ShowSchoolDataPanel(false);
        ShowEnrollmentPanel(false, StudentType.本科);
        ShowDetailsPanel(false, StudentType.本科);
        ShowReportPanel(false);
        ShowPayPanel(false);
        ShowSystemPanel(false);

        ShowEstimatePanel(false, null);
    }

    /// <summary>
    /// The true branch calls HidAllPanel, which calls this method again with false. That inner call
    /// only closes venuePanel, so there is no loop. The panel is then initialised and reopened with
    /// no close callback.
    /// </summary>
    public void ShowVenuePanel(bool isShow)
    {
        if (isShow)
        {
            HidAllPanel();
            venuePanel.InitUI();
            venuePanel.Open(null, null);
        }
        else
        {
            venuePanel.Close();
        }
    }
    /// <summary>
    /// Same steps as the plain form, except that close_event goes to Open, presumably to run when
    /// the panel closes.
    /// </summary>
    public void ShowVenuePanel(bool isShow, UnityAction close_event)
    {
        if (isShow)
        {
            HidAllPanel();
            venuePanel.InitUI();
            venuePanel.Open(null, close_event);
        }
        else
        {
            venuePanel.Close();
        }
    }
    public void ShowSportVenuePanel(bool isShow)
    {
        if (isShow)
        {
            HidAllPanel();
            sportVenuePanel.InitUI();
            sportVenuePanel.Open(null, null);
        }
        else
        {
            sportVenuePanel.Close();
        }
    }
    public void ShowSportVenuePanel(bool isShow, UnityAction close_event)
    {
        if (isShow)
        {
            HidAllPanel();
            sportVenuePanel.InitUI();
            sportVenuePanel.Open(null, close_event);
        }
        else
        {
            sportVenuePanel.Close();
        }
    }
    public void ShowCanteenPanel(bool isShow)
    {
        if (isShow)
        {
            HidAllPanel();
            canteenPanel.InitUI();
            canteenPanel.Open(null, null);
        }
        else
        {
            canteenPanel.Close();
        }
    }
    public void ShowCanteenPanel(bool isShow, UnityAction close_event)
    {
        if (isShow)
        {
            HidAllPanel();
            canteenPanel.InitUI();
            canteenPanel.Open(null, close_event);
        }
        else
        {
            canteenPanel.Close();
        }
    }
    public void ShowDormitoryPanel(bool isShow)
    {
        if (isShow)
        {
            HidAllPanel();
            dormitoryPanel.InitUI();
            dormitoryPanel.Open(null, null);
        }
        else
        {
            dormitoryPanel.Close();
        }
    }
    public void ShowDormitoryPanel(bool isShow, UnityAction close_event)
    {
        if (isShow)
        {
            HidAllPanel();
            dormitoryPanel.InitUI();
            dormitoryPanel.Open(null, close_event);
        }
        else
        {
            dormitoryPanel.Close();
        }
    }
    public void ShowAdminPanel(bool isShow)
    {
        if (isShow)
        {
            HidAllPanel();
            adminPanel.InitUI();
            adminPanel.Open(null, null);
        }
        else
        {
            adminPanel.Close();
        }
    }
    public void ShowAdminPanel(bool isShow, UnityAction close_event)
    {
        if (isShow)
        {
            HidAllPanel();
            adminPanel.InitUI();
            adminPanel.Open(null, close_event);
        }
        else
        {
            adminPanel.Close();
        }
    }

    /// <summary>
    /// The plain form is gated. If the school's "service" check fails, the returned desc is shown
    /// as a tip and nothing is hidden or opened, so the current panels stay as they are.
    /// </summary>
    public void ShowServicePanel(bool isShow)
    {
        if (isShow)
        {
            string desc;
            if (!StageManager.Instance.School.CheckFunc("service", out desc))
            {
                PanelAnima.nInstace.ShowText1(desc);
                return;
            }
            HidAllPanel();
            servicePanel.InitUI();
            servicePanel.Open(null, null);
        }
        else
        {
            servicePanel.Close();
        }
    }
    /// <summary>
    /// This overload skips the "service" check and always hides the other panels and opens the
    /// service panel.
    /// </summary>
    public void ShowServicePanel(bool isShow, UnityAction close_event)
    {
        if (isShow)
        {
            HidAllPanel();
            servicePanel.InitUI();
            servicePanel.Open(null, close_event);
        }
        else
        {
            servicePanel.Close();
        }
    }

    /// <summary>
    /// Gated the same way as ShowServicePanel, with the "associa" check. On failure, its desc is
    /// shown instead of the panel.
    /// </summary>
    public void ShowCorporationPanel(bool isShow)
    {
        if (isShow)
        {
            string desc;
            if (!StageManager.Instance.School.CheckFunc("associa", out desc))
            {
                PanelAnima.nInstace.ShowText1(desc);
                return;
            }
            HidAllPanel();
            corporationPanel.InitUI();
            corporationPanel.Open(null, null);
        }
        else
        {
            corporationPanel.Close();
        }
    }
    /// <summary>
    /// Like the service overload, this form opens the panel without running the "associa" check.
    /// </summary>
    public void ShowCorporationPanel(bool isShow, UnityAction close_event)
    {
        if (isShow)
        {
            HidAllPanel();
            corporationPanel.InitUI();
            corporationPanel.Open(null, close_event);
        }
        else
        {
            corporationPanel.Close();
        }
    }

    /// <summary>
    /// Does not call HidAllPanel, so the student data panel opens over whatever is already showing.
    /// HidAllPanel never closes it either.
    /// </summary>
    public void ShowStudentDataPanel(bool isShow, StudentData nStudentData)
    {
        if (isShow)
        {
            nStudentDataPanel.InitUI(nStudentData);
            nStudentDataPanel.Open(null, null);
        }
        else
        {
            nStudentDataPanel.Close();
        }
    }

    /// <summary>
    /// colgID goes to InitUI unchanged, and no range check happens here.
    /// </summary>
    public void ShowCollegePanel(bool isShow, int colgID)
    {
        if (isShow)
        {
            HidAllPanel();
            collegePanel.InitUI(colgID);
            collegePanel.Open(null, null);
        }
        else
        {
            collegePanel.Close();
        }
    }
    public void ShowCollegePanel(bool isShow, int colgID, UnityAction close_event)
    {
        if (isShow)
        {
            HidAllPanel();
            collegePanel.InitUI(colgID);
            collegePanel.Open(null, close_event);
        }
        else
        {
            collegePanel.Close();
        }
    }
    /// <summary>
    /// Unlike the other panels, this one is opened before InitUI runs. Swapping the order changes
    /// what state InitUI sees.
    /// </summary>
    public void ShowCollegeXQPanel(bool isShow)
    {
        if (isShow)
        {
            HidAllPanel();
            collegeXQPanel.Open(null, null);
            collegeXQPanel.InitUI();
        }
        else
        {
            collegeXQPanel.Close();
        }
    }
    public void ShowCollegeXQPanel(bool isShow, UnityAction close_event)
    {
        if (isShow)
        {
            HidAllPanel();
            collegeXQPanel.Open(null, close_event);
            collegeXQPanel.InitUI();
        }
        else
        {
            collegeXQPanel.Close();
        }
    }

    public void ShowStudentXQPanel()
    {

    }

    /// <summary>
    /// The itemBtn is passed to InitUI, which sets up the list from it. HidAllPanel passes null
    /// here, but only on the Close path.
    /// </summary>
    public void ShowCollegeListPanel(bool isShow, itemBtn btn)
    {
        if (isShow)
        {
            HidAllPanel();
            collegeListPanel.InitUI(btn);
            collegeListPanel.Open(null, null);
        }
        else
        {
            collegeListPanel.Close();
        }
    }
    public void ShowCollegeListPanel(bool isShow, itemBtn btn, UnityAction close_event)
    {
        if (isShow)
        {
            HidAllPanel();
            collegeListPanel.InitUI(btn);
            collegeListPanel.Open(null, close_event);
        }
        else
        {
            collegeListPanel.Close();
        }
    }

    /// <summary>
    /// Opens over the current screen without hiding anything. The school id and AchievenmentType go
    /// straight to InitUI.
    /// </summary>
    public void ShowAchievement(bool isShow, int nSchoolID, AchievementPanel.AchievenmentType nType)
    {
        if (isShow)
        {
            achievementPanel.InitUI(nSchoolID, nType);
            achievementPanel.Open(null, null);
        }
        else
        {
            achievementPanel.Close();
        }
    }
    public void ShowAchievement(bool isShow, int nSchoolID, AchievementPanel.AchievenmentType nType, UnityAction close_event)
    {
        if (isShow)
        {
            achievementPanel.InitUI(nSchoolID, nType);
            achievementPanel.Open(null, close_event);
        }
        else
        {
            achievementPanel.Close();
        }
    }

    /// <summary>
    /// The student type picks what InitUI shows. The panel replaces the main panels through
    /// HidAllPanel.
    /// </summary>
    public void ShowEnrollmentPanel(bool isShow, StudentType nType)
    {
        if (isShow)
        {
            HidAllPanel();
            enrollmentPanel.InitUI(nType);
            enrollmentPanel.Open(null, null);
        }
        else
        {
            enrollmentPanel.Close();
        }
    }
    public void ShowEnrollmentPanel(bool isShow, StudentType nType, UnityAction close_event)
    {
        if (isShow)
        {
            HidAllPanel();
            enrollmentPanel.InitUI(nType);
            enrollmentPanel.Open(null, close_event);
        }
        else
        {
            enrollmentPanel.Close();
        }
    }

    /// <summary>
    /// Like enrollment, this opens the panel for the given StudentType after closing the main
    /// group.
    /// </summary>
    public void ShowDetailsPanel(bool isShow, StudentType studentType)
    {

        if (isShow)
        {
            HidAllPanel();
            detailsPanel.InitUI(studentType);
            detailsPanel.Open(null, null);
        }
        else
        {
            detailsPanel.Close();
        }
    }
    public void ShowDetailsPanel(bool isShow, StudentType studentType, UnityAction close_event)
    {

        if (isShow)
        {
            HidAllPanel();
            detailsPanel.InitUI(studentType);
            detailsPanel.Open(null, close_event);
        }
        else
        {
            detailsPanel.Close();
        }
    }
    /// <summary>
    /// Hides the main panels, then rebuilds the report with InitUI before each open.
    /// </summary>
    public void ShowReportPanel(bool isShow)
    {

        if (isShow)
        {
            HidAllPanel();
     

            reportPanel.InitUI();
            reportPanel.Open(null, null);
        }
        else
        {
            reportPanel.Close();
        }

    }

    public void ShowReportPanel(bool isShow, UnityAction close_event)
    {

        if (isShow)
        {
            HidAllPanel();
     
            reportPanel.InitUI();
            reportPanel.Open(null, close_event);

        }
        else
        {
            reportPanel.Close();
        }

    }

    /// <summary>
    /// Hides the main panels when it opens, but HidAllPanel never closes it. Opening another main
    /// panel leaves the graduation panel as it is.
    /// </summary>
    public void ShowGraduationPanel(bool isShow, StudentType studentType)
    {
        if (isShow)
        {
            HidAllPanel();
            graduationPanel.InitUI(studentType);
            graduationPanel.Open(null, null);
        }
        else
        {
            graduationPanel.Close();
        }
    }
    public void ShowGraduationPanel(bool isShow, StudentType studentType, UnityAction close_event)
    {
        if (isShow)
        {
            HidAllPanel();
            graduationPanel.InitUI(studentType);
            graduationPanel.Open(null, close_event);
        }
        else
        {
            graduationPanel.Close();
        }
    }
    /// <summary>
    /// This plain form opens activityPanel on top without hiding anything, while the close_event
    /// overload below calls HidAllPanel first.
    /// </summary>
    public void ShowActivityPanel(bool isShow)
    {
        if (isShow)
        {
            activityPanel.InitUI();
            activityPanel.Open(null, null);
        }
        else
        {
            activityPanel.Close();
        }
    }
    public void ShowActivityPanel(bool isShow, UnityAction close_event)
    {
        if (isShow)
        {
            HidAllPanel();
            activityPanel.InitUI();
            activityPanel.Open(null, close_event);
        }
        else
        {
            activityPanel.Close();
        }
    }
    /// <summary>
    /// Neither overload hides other panels, and HidAllPanel never closes this panel.
    /// </summary>
    public void ShowCompetitionPanel(bool isShow)
    {
        if (isShow)
        {
            nCompetitionPanel.InitUI();
            nCompetitionPanel.Open(null, null);
        }
        else
        {
            nCompetitionPanel.Close();
        }
    }
    public void ShowCompetitionPanel(bool isShow, UnityAction close_event)
    {
        if (isShow)
        {
            nCompetitionPanel.InitUI();
            nCompetitionPanel.Open(null, close_event);
        }
        else
        {
            nCompetitionPanel.Close();
        }
    }
    /// <summary>
    /// Used by InitPanel at guide stage 0 as the first screen of a new school.
    /// </summary>
    public void ShowSchoolNamePanel(bool isShow)
    {
        if (isShow)
        {
            HidAllPanel();
            schoolNamePanel.InitUI();
            schoolNamePanel.Open(null, null);
        }
        else
        {
            schoolNamePanel.Close();
        }
    }
    public void ShowSchoolNamePanel(bool isShow, UnityAction close_event)
    {
        if (isShow)
        {
            HidAllPanel();
            schoolNamePanel.InitUI();
            schoolNamePanel.Open(null, close_event);
        }
        else
        {
            schoolNamePanel.Close();
        }
    }

    /// <summary>
    /// Only a close_event form exists. HidAllPanel calls it with false and null, which only closes
    /// the panel.
    /// </summary>
    public void ShowEstimatePanel(bool isShow, UnityAction close_event)
    {

        if (isShow)
        {
            HidAllPanel();
            nEstimatePanel.InitUI();
            nEstimatePanel.Open(null, close_event);
        }
        else
        {
            nEstimatePanel.Close();
        }
    }

    /// <summary>
    /// Both pay overloads replace the main panels and differ only in the close callback.
    /// </summary>
    public void ShowPayPanel(bool isShow)
    {
        if (isShow)
        {
            HidAllPanel();
            payPanel.InitUI();
            payPanel.Open(null, null);
        }
        else
        {
            payPanel.Close();
        }

    }

    public void ShowPayPanel(bool isShow, UnityAction close_event)
    {
        if (isShow)
        {
            HidAllPanel();
            payPanel.InitUI();
            payPanel.Open(null, close_event);
        }
        else
        {
            payPanel.Close();
        }

    }

    /// <summary>
    /// No close_event overload exists for the system panel. Open always gets null.
    /// </summary>
    public void ShowSystemPanel(bool isShow)
    {
        if (isShow)
        {
            HidAllPanel();
            systemPanel.InitUI();
            systemPanel.Open(null, null);
        }
        else
        {
            systemPanel.Close();
        }

    }
    /// <summary>
    /// The nested dictionary and ShowType are handed to InitUI as given, and close_event goes to
    /// Open.
    /// </summary>
    public void ShowStudentPromotionPanel(bool isShow, Dictionary<int, Dictionary<int, int>> dict, UnityAction close_event, StudentPromotionPanel.ShowType nType)
    {
        if (isShow)
        {
            HidAllPanel();
            studentPromotionPanel.InitUI(dict, nType);
            studentPromotionPanel.Open(null, close_event);
        }
        else
        {
            studentPromotionPanel.Close();
        }

    }
    /// <summary>
    /// Passes null in place of the nested dictionary, so TeacjerPromotionPanel.InitUI must accept
    /// null for this call to work.
    /// </summary>
    public void ShowTeacherPromotionPanel(bool isShow)
    {
        if (isShow)
        {
            HidAllPanel();
            teacjerPromotionPanel.InitUI(null);
            teacjerPromotionPanel.Open(null, null);
        }
        else
        {
            teacjerPromotionPanel.Close();
        }

    }
    public void ShowTeacherPromotionPanel(bool isShow, Dictionary<int, Dictionary<int, int>> dict, UnityAction close_event)
    {
        if (isShow)
        {
            HidAllPanel();
            teacjerPromotionPanel.InitUI(dict);
            teacjerPromotionPanel.Open(null, close_event);
        }
        else
        {
            teacjerPromotionPanel.Close();
        }

    }

    /// <summary>
    /// No panel is opened. On true it only shows the localised TipsDesc5 tip, and false does
    /// nothing.
    /// </summary>
    public void ShowMuseumPanel(bool isShow)
    {
        if (isShow)
        {
            PanelAnima.nInstace.ShowText1(LanguageTool.Get(ConfManager.Instance.GetShowDesc("TipsDesc5")));
        }
    }



    /// <summary>
    /// 学校数据
    /// </summary>
    /// <param name="isShow"></param>
    public void ShowSchoolDataPanel(bool isShow)
    {
        if (isShow)
        {
            HidAllPanel();
            nSchoolDataPanel.InitUI();
            nSchoolDataPanel.Open(null, null);
        }
        else
        {
            nSchoolDataPanel.Close();
        }
    }


    /// <summary>
    /// Shows the same TipsDesc5 tip as ShowMuseumPanel, and false does nothing.
    /// </summary>
    public void ShowPrincipalPanel(bool isShow)
    {
        if (isShow)
        {
            PanelAnima.nInstace.ShowText1(LanguageTool.Get(ConfManager.Instance.GetShowDesc("TipsDesc5")));
        }
    }


    /// <summary>
    /// Replaces the main panels with the business panel. HidAllPanel does not close this one, so it
    /// stays open until ShowBusinessPanel(false) is called.
    /// </summary>
    public void ShowBusinessPanel(bool isShow)
    {
        if (isShow)
        {
            HidAllPanel();
            nBusinessPanel.InitUI();
            nBusinessPanel.Open(null, null);
        }
        else
        {
            nBusinessPanel.Close();
        }
    }


    /// <summary>
    /// true sets the warning button up through InitBtn, and false stops it through EndAnima.
    /// Nothing is opened or hidden.
    /// </summary>
    public void ShowWarningBtn(bool isShow)
    {
        if (isShow)
        {
            nWarningBtn.InitBtn();
        }
        else
        {
            nWarningBtn.EndAnima();
        }
    }


    /// <summary>
    /// 显示学生贷款
    /// </summary>
    /// <param name="isShow"></param>
    public void ShowLoanPanel(bool isShow, UnityAction close_event)
    {
        // Opens over the current screen without HidAllPanel, and close_event goes to Open.
        if (isShow)
        {
            nLoanPanel.InitUI();
            nLoanPanel.Open(null, close_event);
        }
        else
        {
            nLoanPanel.Close();
        }
    }

    /// <summary>
    /// 显示学生奖学金
    /// </summary>
    /// <param name="isShow"></param>
    public void ShowScholarshipPanel(bool isShow, UnityAction close_event)
    {
        // Same pattern as the loan panel: no hiding, and the callback is forwarded to Open.
        if (isShow)
        {
            nScholarshipPanel.InitUI();
            nScholarshipPanel.Open(null, close_event);
        }
        else
        {
            nScholarshipPanel.Close();
        }
    }

    /// <summary>
    /// Opens the help panel over whatever is showing, with no close callback.
    /// </summary>
    public void ShowHelpPanel(bool isShow)
    {
        if (isShow)
        {
            nHelpPanel.InitUI();
            nHelpPanel.Open(null, null);
        }
        else
        {
            nHelpPanel.Close();
        }
    }

    /// <summary>
    /// Opens the game list over the current screen. HidAllPanel never closes it, so only
    /// ShowGameListPanel(false) does.
    /// </summary>
    public void ShowGameListPanel(bool isShow)
    {
        if (isShow)
        {
            nGameListPanel.InitUI();
            nGameListPanel.Open(null, null);
        }
        else
        {
            nGameListPanel.Close();
        }
    }
}
