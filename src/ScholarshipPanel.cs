/*
 * Builds a scholarship form with one row per faculty whose building state is Normal. Each row has
 * a student-count slider, a text input and a dropdown of bonus prices taken from config for that
 * faculty's level. Slider, input and dropdown changes all lead to InitTopData. InitTopData
 * recomputes each row's cost and effect, the grand total, and the money left over, which it keeps
 * in syPrice. YesBtn grants the bonuses only while that remainder is not negative, then closes the
 * panel.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;
using SchoolMaster.Data;
using SchoolMaster.Conf;

public class ScholarshipValue{
    /// <summary>
    /// Handed to each row's ItemSlider and ItemInput so that their callbacks can reach the faculty
    /// the row belongs to.
    /// </summary>
    public CollegeData nCollegeData;
}

public class ScholarshipPanel : FormControl {
    public Transform itemParent;
    /// <summary>
    /// Maps faculty key to its visible row. InitTopData and YesBtn walk only these entries, so
    /// hidden rows never count toward the cost.
    /// </summary>
    Dictionary<int, Transform> trfList = new Dictionary<int, Transform>();

    /// <summary>
    /// Money left after the chosen grants. InitTopData recomputes it; YesBtn only reads it.
    /// </summary>
    long syPrice = 0;

    public void InitUI(){
        syPrice = StageManager.Instance.School.Attr.Money.Value;

        var buildItems = ConfManager.Instance.BuildItem2s[(int)BuildType.College];
        var i = 0;
        // Rows are rebuilt on every open, so stale faculty keys and rows from an earlier open must
        // not survive.
        trfList.Clear();
        // Hides every existing row first. Only rows reused below are switched back on, so a
        // faculty that is no longer Normal leaves no visible row behind.
        for (int j = 0; j < itemParent.childCount; j++)
        {
            itemParent.GetChild(j).gameObject.SetActive(false);
        }

        foreach (var item in buildItems)
        {
            if (StageManager.Instance.School.CollegeMgr.Datas.ContainsKey(item.Key))
            {
                var college = StageManager.Instance.School.CollegeMgr.Datas[item.Key];

                if (college.Build.State == BuildState.Normal)
                {
                    Transform row = null;
                    if(i < itemParent.childCount){
                        row = itemParent.GetChild(i);
                    }else{
                        // There are more qualifying faculties than rows, so child 0 is cloned as a
                        // template. itemParent must therefore hold at least one child.
                        row = GameObject.Instantiate(itemParent.GetChild(0).gameObject).transform;
                        row.SetParent(itemParent);
                        // SetParent keeps world scale by default, so local scale is reset to 1 to
                        // match the template rows.
                        row.localScale = new Vector3(1, 1, 1);
                    }
                    row.gameObject.SetActive(true);
                    row.Find("nameT").GetComponent<Text>().text = item.Value.name;
                    // The slider range is 0 to the faculty's current student count, so a grant can
                    // cover at most every student.
                    row.Find("pSlider").GetComponent<Slider>().maxValue = college.StudentMgr.GetCount();
                    ScholarshipValue scholarship = new ScholarshipValue();
                    scholarship.nCollegeData = college;
                    row.Find("pSlider").GetComponent<ItemSlider>().InitSlider(pSlider, scholarship);
                    row.Find("InputField").GetComponent<ItemInput>().InitInput(InputEnd, scholarship);
                    row.Find("pSlider").GetComponent<Slider>().value = 0;
                    trfList[item.Key] = row;

                    // Dropdown entries are the keys of this level's bonus table, written as text.
                    // InitTopData, pSlider and YesBtn parse the selected text back with int.Parse,
                    // so every key must round-trip as an int, for example 500 becomes "500" and
                    // then 500 again.
                    var bonusLevels = ConfManager.Instance.StbonusLevels[college.Attr.Level.Value];
                    var options = new List<Dropdown.OptionData>();
                    var dropdown = row.Find("Dropdown").GetComponent<Dropdown>();
                    foreach (var item2 in bonusLevels)
                    {
                        var option = new Dropdown.OptionData();
                        option.text = item2.Key.ToString();
                        options.Add(option);
                    }
                    // Listeners are removed before the options are rebuilt so that repeated opens
                    // don't stack duplicate DropdownChange handlers. The refresh is then called by
                    // hand, because setting value to an index it already holds raises no event.
                    dropdown.onValueChanged.RemoveAllListeners();
                    dropdown.ClearOptions();
                    dropdown.AddOptions(options);
                    dropdown.value = 0;
                    DropdownChange(dropdown.value);
                    dropdown.onValueChanged.AddListener(DropdownChange);
                    // Fills in the row's "value/max" label. This also calls InitTopData, so the
                    // totals stay current as each row is added.
                    pSlider(row.Find("pSlider").GetComponent<ItemSlider>());
                    i++;
                }
            }
        }
        
    
        InitTopData();
    }

    void InitTopData(){
        var allPrice = 0;

        foreach (var item in trfList)
        {
            var a = item.Key;
            var trf = item.Value;
            var slider = trf.Find("pSlider").GetComponent<Slider>();
            var dropdown = trf.Find("Dropdown").GetComponent<Dropdown>();
            // The row cost is the price times the slider count. For example, price 200 with 3
            // students costs 600. If the school has 1000, syPrice becomes 1000 − 600 = 400.
            int price = int.Parse(dropdown.options[dropdown.value].text);
            var scholarship = (ScholarshipValue)slider.transform.GetComponent<ItemSlider>().nData;
            trf.Find("allPriceT").GetComponent<Text>().text = ConfManager.Instance.GetShowDesc("priceDesc").Get() + ((int)slider.value * price).ValueAddUnit();
            trf.Find("powerT").GetComponent<Text>().text = ConfManager.Instance.GetShowDesc("powerDesc1").Get() + "+" + System.Convert.ToDouble(scholarship.nCollegeData.CalcStbonus(price, (int)slider.value)).ToString("0.00");
            allPrice += price * (int)slider.value;
        }
        syPrice = StageManager.Instance.School.Attr.Money.Value - allPrice;
        transform.Find("allPriceT").GetComponent<Text>().text = ConfManager.Instance.GetShowDesc("priceDesc").Get() + allPrice.ValueAddUnit();
        transform.Find("surplusT").GetComponent<Text>().text = ConfManager.Instance.GetShowDesc("priceDesc1").Get() + syPrice.ValueAddUnit();
        // A negative remainder only shows a warning here; YesBtn is what refuses to apply the
        // grants.
        if(syPrice<0){
            PanelAnima.nInstace.ShowText1(ConfManager.Instance.GetShowDesc("priceDesc2").Get());
        }
    }

    /// <summary>
    /// Applies typed text to the slider, clamped to its maximum. An empty field leaves the slider
    /// unchanged; a lone sign counts as 0 and a number too long for int is still capped.
    /// </summary>
    public void InputEnd(ItemInput nInput){
        var kData = (ScholarshipValue)nInput.nData;
        var slider = nInput.transform.parent.Find("pSlider").transform.GetComponent<Slider>();
        if(nInput.transform.GetComponent<InputField>().text!=""){
            long v;
            long.TryParse(nInput.transform.GetComponent<InputField>().text, out v);
            if (v > slider.maxValue) v = (long)slider.maxValue;
            slider.value = v;
            nInput.transform.GetComponent<InputField>().text = null;
        }
    }

    /// <summary>
    /// Runs when the slider moves. It updates the label (for example "3/10") and recomputes every
    /// total.
    /// </summary>
    public void pSlider(ItemSlider nSlider){
        var scholarship = (ScholarshipValue)nSlider.nData;
        var tran = nSlider.transform.parent;
        var slider = nSlider.transform.GetComponent<Slider>();
        var dropdown = tran.Find("Dropdown").GetComponent<Dropdown>();
        var curr = int.Parse(dropdown.options[dropdown.value].text);
        nSlider.transform.Find("valueT").GetComponent<Text>().text = slider.value + "/" + slider.maxValue;
        InitTopData();
    }

    /// <summary>
    /// The index is ignored; any dropdown change recomputes every row and the totals.
    /// </summary>
    public void DropdownChange(int a){
        InitTopData();
    }

    public void YesBtn(){
        // Relies on syPrice from the last InitTopData. Rows left at 0 still call GiveStbonus, with
        // a count of 0.
        if(syPrice >= 0){
            foreach (var item in trfList)
            {
                var a = item.Key;
                var trf = item.Value;
                var slider = trf.Find("pSlider").GetComponent<Slider>();
                var dropdown = trf.Find("Dropdown").GetComponent<Dropdown>();
                int price = int.Parse(dropdown.options[dropdown.value].text);
                StageManager.Instance.School.CollegeMgr.GetData(a).GiveStbonus(price, (int)slider.value);
            }
            Close();
        }else{
            PanelAnima.nInstace.ShowText1(ConfManager.Instance.GetShowDesc("priceDesc2").Get());
        }
    }
}
