/*
 * Drives the start screen. Awake publishes the instance. Init hides the panels under ShowPanel,
 * fills the localized start and health texts, then opens the file panel straight away.
 */
using UnityEngine;
using SchoolMaster.Base;
using SchoolMaster.Conf;
using SchoolMaster.Data;

public class StartManager : MonoBehaviour
{
    public static StartManager Instance;

    public UnityEngine.UI.Text StartText;
    public UnityEngine.UI.Text HealthText;


    public OnfileControl OnfileControl;

    private void Awake()
    {
        Instance = this;
    }

    public void Init()
    {
        ResetPanel();
        Refresh();

        this.OnStartClick();
    }

    public void OnStartClick()
    {
        this.OnfileControl.Open(null, null);
    }

    public void OnDebugClick()
    {
        DebugControl.Instance.Change();
    }

    private void Refresh()
    {
        var confm = ConfManager.Instance;

        this.StartText.text = LanguageTool.Get(confm.GetShowDesc("StartDesc"));
        this.HealthText.text = LanguageTool.Get(confm.GetShowDesc("HealthNotice"));
    }

    private void ResetPanel()
    {
        // Passing false returns only FormControls on active objects, so panels that are already
        // inactive are not touched.
        var controls = this.transform.Find("ShowPanel").gameObject.GetComponentsInChildren<FormControl>(false);
        foreach (var item in controls)
        {
            item.Hide();
        }
    }
}
