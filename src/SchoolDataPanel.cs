/*
 * Hosts five sub-panels behind five tab buttons. InitUI initialises all five, even the ones that
 * will be hidden, and then opens the statistics tab. Each click handler makes its own button
 * non-interactable and activates only its matching panel, while re-enabling the other four buttons
 * and hiding the other four panels. After any handler, exactly one panel is visible and its button
 * marks the current tab. The buttons are looked up by name as direct children of this panel's
 * transform.
 */
using UnityEngine;
using UnityEngine.UI;

public class SchoolDataPanel : FormControl
{
    public AllStudentXQPanel allStudentXQPanel;
    public AllTeacherPanel allTeacherPanel;
    public AllResearchXQPanel allResearchXQPanel;
    public StatisticsPanel statisticsPanel;
    public ElectivePanel electivePanel;

    /// <summary>
    /// Switching tabs only toggles GameObjects and never re-initialises anything. Each sub-panel
    /// therefore shows data as of this call until InitUI runs again.
    /// </summary>
    public void InitUI(){
        allStudentXQPanel.InitUI();
        allTeacherPanel.InitUI();
        allResearchXQPanel.InitUI();
        statisticsPanel.InitUI();
        electivePanel.InitUI();
        TJClick();
    }

    /// <summary>
    /// The lsBtn tab shows the teacher panel.
    /// </summary>
    public void LSClick(){
        transform.Find("lsBtn").GetComponent<Button>().interactable = false;
        transform.Find("xsBtn").GetComponent<Button>().interactable = true;
        transform.Find("kyBtn").GetComponent<Button>().interactable = true;
        transform.Find("tjBtn").GetComponent<Button>().interactable = true;
        transform.Find("xxBtn").GetComponent<Button>().interactable = true;
        allStudentXQPanel.gameObject.SetActive(false);
        allTeacherPanel.gameObject.SetActive(true);
        allResearchXQPanel.gameObject.SetActive(false);
        statisticsPanel.gameObject.SetActive(false);
        electivePanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// The xsBtn tab shows the student panel.
    /// </summary>
    public void XSClick(){
        transform.Find("lsBtn").GetComponent<Button>().interactable = true;
        transform.Find("xsBtn").GetComponent<Button>().interactable = false;
        transform.Find("kyBtn").GetComponent<Button>().interactable = true;
        transform.Find("tjBtn").GetComponent<Button>().interactable = true;
        transform.Find("xxBtn").GetComponent<Button>().interactable = true;
        allStudentXQPanel.gameObject.SetActive(true);
        allTeacherPanel.gameObject.SetActive(false);
        allResearchXQPanel.gameObject.SetActive(false);
        statisticsPanel.gameObject.SetActive(false);
        electivePanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// The kyBtn tab shows the research panel.
    /// </summary>
    public void KYClick(){
        transform.Find("lsBtn").GetComponent<Button>().interactable = true;
        transform.Find("xsBtn").GetComponent<Button>().interactable = true;
        transform.Find("kyBtn").GetComponent<Button>().interactable = false;
        transform.Find("tjBtn").GetComponent<Button>().interactable = true;
        transform.Find("xxBtn").GetComponent<Button>().interactable = true;
        allStudentXQPanel.gameObject.SetActive(false);
        allTeacherPanel.gameObject.SetActive(false);
        allResearchXQPanel.gameObject.SetActive(true);
        statisticsPanel.gameObject.SetActive(false);
        electivePanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// The tjBtn tab shows the statistics panel. It is also the default tab chosen by InitUI.
    /// </summary>
    public void TJClick(){
        transform.Find("lsBtn").GetComponent<Button>().interactable = true;
        transform.Find("xsBtn").GetComponent<Button>().interactable = true;
        transform.Find("kyBtn").GetComponent<Button>().interactable = true;
        transform.Find("tjBtn").GetComponent<Button>().interactable = false;
        transform.Find("xxBtn").GetComponent<Button>().interactable = true;
        allStudentXQPanel.gameObject.SetActive(false);
        allTeacherPanel.gameObject.SetActive(false);
        allResearchXQPanel.gameObject.SetActive(false);
        statisticsPanel.gameObject.SetActive(true);
        electivePanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// The xxBtn tab shows the elective panel.
    /// </summary>
    public void XXKClick(){
        transform.Find("lsBtn").GetComponent<Button>().interactable = true;
        transform.Find("xsBtn").GetComponent<Button>().interactable = true;
        transform.Find("kyBtn").GetComponent<Button>().interactable = true;
        transform.Find("tjBtn").GetComponent<Button>().interactable = true;
        transform.Find("xxBtn").GetComponent<Button>().interactable = false;
        allStudentXQPanel.gameObject.SetActive(false);
        allTeacherPanel.gameObject.SetActive(false);
        allResearchXQPanel.gameObject.SetActive(false);
        statisticsPanel.gameObject.SetActive(false);
        electivePanel.gameObject.SetActive(true);
    }
}
