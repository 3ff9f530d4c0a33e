/*
 * Sets up the loan dialog for the school's current level. InitUI shows that level's loan_repute
 * and loan_money, fills the dropdown with each configured loan's year and shows the LoanCalc
 * result for the first one. DropdownChange recomputes that result when the choice changes. YesBtn
 * calls LoanStart with the chosen year, closes and shows a tip. Both read the year back by parsing
 * the selected option's text, so that text must stay a plain integer.
 */
using System.Collections.Generic;
using UnityEngine;
using SchoolMaster.Conf;

public class LoanPanel : FormControl
{
    public void InitUI()
    {
        UnityEngine.UI.Dropdown dropdown = transform.Find("yearT/Dropdown").GetComponent<UnityEngine.UI.Dropdown>();
        transform.Find("yearT/descT").GetComponent<UnityEngine.UI.Text>().text = LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("LoanDesc"));
        // The school's current level value must be a key in SchoolLevels.
        SchoolLevel level=SchoolMaster.Conf.ConfManager.Instance.SchoolLevels[StageManager.Instance.School.Attr.Level.Value];
        transform.Find("renownT").GetComponent<UnityEngine.UI.Text>().text = LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("LoanDesc3"))+ level.loan_repute;
        transform.Find("priceT/valueT").GetComponent<UnityEngine.UI.Text>().text =  DescribeTool.ValueAddUnit( level.loan_money);
        transform.Find("priceT/descT").GetComponent<UnityEngine.UI.Text>().text = LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("LoanDesc1"));

        int firstValue = -1;
        List<UnityEngine.UI.Dropdown.OptionData> items = new List<UnityEngine.UI.Dropdown.OptionData>();
        foreach (SchoolLoan loan in SchoolMaster.Conf.ConfManager.Instance.SchoolLoans.Values)
        {
            UnityEngine.UI.Dropdown.OptionData option = new UnityEngine.UI.Dropdown.OptionData();
            if (firstValue == -1)
            {
                firstValue = loan.year;
            }
            option.text = loan.year.ToString();
            items.Add(option);
        }
        // Removing the listeners first keeps setup from triggering DropdownChange and stops a
        // second InitUI call from adding the listener twice. DropdownChange is called once by hand
        // and then attached again.
        dropdown.onValueChanged.RemoveAllListeners();
        dropdown.ClearOptions();
        // At least one SchoolLoans entry is needed, because DropdownChange indexes options at the
        // selected value.
        dropdown.AddOptions(items);
        // The first loan's term is the first option, index 0.
        dropdown.value = 0;
        DropdownChange(dropdown.value);
        dropdown.onValueChanged.AddListener(DropdownChange);
    }
    public void YesBtn()
    {
        UnityEngine.UI.Dropdown dropdown = transform.Find("yearT/Dropdown").GetComponent<UnityEngine.UI.Dropdown>();
        int key = int.Parse(dropdown.options[dropdown.value].text);
        StageManager.Instance.School.GovernMgr.LoanStart(key);
        Close();
        PanelAnima.nInstace.ShowText1(LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("LoanDesc4")));
    }
    public void DropdownChange(int value)
    {
        UnityEngine.UI.Dropdown dropdown = transform.Find("yearT/Dropdown").GetComponent<UnityEngine.UI.Dropdown>();
        // The value argument is ignored; the index is read from the dropdown itself, which holds
        // the same selection.
        int key = int.Parse(dropdown.options[dropdown.value].text);
        transform.Find("backT/valueT").GetComponent<UnityEngine.UI.Text>().text =DescribeTool.ValueAddUnit( StageManager.Instance.School.GovernMgr.LoanCalc(key));
        transform.Find("backT/descT").GetComponent<UnityEngine.UI.Text>().text = LanguageTool.Get(SchoolMaster.Conf.ConfManager.Instance.GetShowDesc("LoanDesc2"));
    }
}
