/*
 * Lets the player set, for one student type, how many students each college will enroll and what
 * fee it will charge. InitUI stores the type and the college list and builds one row per college
 * with a head-count slider and a fee slider. Each row's EnrollmentBackData is handed to every
 * slider and input callback. DragBack_RS updates the count label and then calls DragBack_XF, which
 * updates the fee label and the expected intake. QSClick writes every row's plan back by row
 * index, plays a stamp animation, and closes the panel through QSEnd.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SchoolMaster;
using SchoolMaster.Base;
using SchoolMaster.Conf;
using SchoolMaster.Data;
using DG.Tweening;

//招生界面
public class EnrollmentPanel : FormControl
{
    public Transform itemParent;
    private StudentType dicType;
    /// <summary>
    /// Filled by InitUI, and QSClick relies on it: row i of itemParent belongs to element i of this
    /// list.
    /// </summary>
    List<CollegeData> dicCollegeData;

    public Transform animaPanel;

    /// <summary>
    /// Hides every row, then fills one row per college returned by EnrollList for this type,
    /// reusing or cloning rows from the first child.
    /// </summary>
    public void InitUI(StudentType nType)
    {
        animaPanel.gameObject.SetActive(false);
        dicType = nType;
        dicCollegeData = StageManager.Instance.School.CollegeMgr.EnrollList((int)dicType);

        for (int i = 0; i < itemParent.childCount; i++)
        {
            itemParent.GetChild(i).gameObject.SetActive(false);

        }

        for (int i = 0; i < dicCollegeData.Count; i++)
        {
            Transform tableTransform = null;
            if (i < itemParent.childCount)
            {
                tableTransform = itemParent.GetChild(i);
            }
            else
            {
                tableTransform = Instantiate(itemParent.GetChild(0).gameObject).transform;
                tableTransform.SetParent(itemParent);
                tableTransform.localScale = Vector3.one;
            }

            tableTransform.gameObject.SetActive(true);

            var tempData = dicCollegeData[i];
            CollegeItem tempItem = ConfManager.Instance.CollegeItems[tempData.Attr.Ident];
            //设置学院名字
            tableTransform.Find("nameT").GetComponent<Text>().text = tempItem.name;
            //设置学院等级
            int nLevel = tempData.Attr.Level.Value;
            tableTransform.Find("levelT").GetComponent<Text>().text = ConfManager.Instance.CollegeLevels[nLevel].name;

            
           //设置滑动条
            EnrollmentBackData temp1 = new EnrollmentBackData();
            temp1.nItem = tableTransform;
            temp1.collegeID = tempData.Attr.Ident;
            // The head-count limit comes from the college's teachers for this type and the fee
            // limit from its enroll manager.
            temp1.MaxCount = tempData.TeacherMgr.MaxTeach((int)nType);
            temp1.MaxTuition = tempData.EnrollMgr.MaxFee((int)nType);
            temp1.nType = (int)nType;

            int nPlanCount = tempData.EnrollMgr.GetData((int)nType).PlanCount;
            int nPlanFree = tempData.EnrollMgr.GetData((int)nType).PlanFee;

            tableTransform.Find("rsSlider").GetComponent<Slider>().maxValue = temp1.MaxCount;
            // A plan of 0, or one above the current maximum, starts the slider at the maximum.
            // With a maximum of 40, plans of 0 and 60 both give 40, while 25 stays 25.
            if (nPlanCount==0|| temp1.MaxCount< nPlanCount)
            {
                tableTransform.Find("rsSlider").GetComponent<Slider>().value = temp1.MaxCount;
            }
            else
            {
                tableTransform.Find("rsSlider").GetComponent<Slider>().value = nPlanCount;
            }
            
            tableTransform.Find("xfSlider").GetComponent<Slider>().maxValue = temp1.MaxTuition;
            if (nPlanFree == 0|| temp1.MaxTuition< nPlanFree)
            {
                tableTransform.Find("xfSlider").GetComponent<Slider>().value = temp1.MaxTuition;
            }
            else
            {
                tableTransform.Find("xfSlider").GetComponent<Slider>().value = nPlanFree;
            }

            tableTransform.Find("rsSlider").GetComponent<ItemSlider>().InitSlider(DragBack_RS, temp1);
            tableTransform.Find("xfSlider").GetComponent<ItemSlider>().InitSlider(DragBack_XF, temp1);

            tableTransform.Find("StudentInput").GetComponent<ItemInput>().InitInput(StudentInput, temp1);
            tableTransform.Find("TranslateInput").GetComponent<ItemInput>().InitInput(TranslateInput, temp1);

            // A throwaway ItemSlider only carries this row's data so the callbacks can fill its
            // labels once at build time.
            ItemSlider slider = new ItemSlider();
            slider.nData = temp1;
            DragBack_RS(slider);
            DragBack_XF(slider);
        }
    }



    //输入学生限制
    public void StudentInput(ItemInput nInput)
    {
        EnrollmentBackData temp1 = (EnrollmentBackData)nInput.nData;
   
        if (nInput.transform.GetComponent<InputField>().text!="")
        {
            // A lone sign counts as 0 and a number too long for int is still capped below.
            long input;
            long.TryParse(nInput.transform.GetComponent<InputField>().text, out input);
            if (input> temp1.MaxCount)
            {
                input = temp1.MaxCount;
            }
            nInput.transform.parent.Find("rsSlider").GetComponent<Slider>().value = input;
            nInput.transform.GetComponent<InputField>().text = null;
        }
       
    }

    //输入学费限制
    public void TranslateInput(ItemInput nInput)
    {

        EnrollmentBackData temp1 = (EnrollmentBackData)nInput.nData;
        if (string.IsNullOrEmpty(nInput.transform.GetComponent<InputField>().text))
        {
            return;
        }
        // A lone sign counts as 0 and a number too long for int is still capped below.
        long input;
        long.TryParse(nInput.transform.GetComponent<InputField>().text, out input);
        if (input > temp1.MaxTuition)
        {
            input = temp1.MaxTuition;
        }
        nInput.transform.parent.Find("xfSlider").GetComponent<Slider>().value = input;

        nInput.transform.GetComponent<InputField>().text = null;
    }

    public void DragBack_RS(ItemSlider nSlider)
    {
        EnrollmentBackData temp = (EnrollmentBackData)nSlider.nData;
        float tInput = temp.nItem.Find("rsSlider").GetComponent<Slider>().value;
        temp.nItem.Find("rsSlider/nVluae").GetComponent<Text>().text = ((int)tInput).ToString()+"/"+temp.MaxCount;
        DragBack_XF(nSlider);

        
    }



    public void DragBack_XF(ItemSlider nSlider)
    {
        EnrollmentBackData temp = (EnrollmentBackData)nSlider.nData;
        var college = StageManager.Instance.School.CollegeMgr.GetData(temp.collegeID);
        float tInput = temp.nItem.Find("xfSlider").GetComponent<Slider>().value;
        temp.nItem.Find("xfSlider/nVluae").GetComponent<Text>().text = ((int)tInput).ToString() + "/" + temp.MaxTuition;
        // The expected intake shown is recomputed from the chosen head-count and fee.
        temp.nItem.Find("descT").GetComponent<Text>().text = string.Format(DescribeTool.GetShowDesc("NumberDesc1"), college.EnrollMgr.GetData(temp.nType).Expect((int)tInput, (int)temp.nItem.Find("rsSlider").GetComponent<Slider>().value));
    }



    /// <summary>
    /// 招生
    /// </summary>
    public void QSClick()
    {
        for (int i = 0; i < dicCollegeData.Count; i++)
        {
            Transform tableTransform = itemParent.GetChild(i);

            int rs = (int)tableTransform.Find("rsSlider").GetComponent<Slider>().value;
            int xf = (int)tableTransform.Find("xfSlider").GetComponent<Slider>().value;

            StageManager.Instance.School.CollegeMgr.GetData(dicCollegeData[i].Attr.Ident).EnrollMgr.GetData((int)dicType).SetPlan(rs, xf);
            
        }

        animaPanel.gameObject.SetActive(true);
        var tImage = animaPanel.Find("Image");
        // The scale is reset first so the stamp starts at full size again on every click.
        tImage.localScale = new Vector2(1, 1);
        var tween =tImage.DOScale(new Vector2(0.5f, 0.5f), 0.2f);
        SoundControl.nInstace.PlaySoundEffect("Seal");
        tween.onComplete = () => {
            // The panel closes a second later, waited on the frame loop.
            Invoke("QSEnd", 1f);
        };
        
        
     
    }

    void QSEnd()
    {
        Close();
        animaPanel.gameObject.SetActive(false);
        PanelAnima.nInstace.ShowText1(LanguageTool.Get(ConfManager.Instance.GetShowDesc("TipsDesc1")));
    }
}

/// <summary>
/// Row data shared by a college's sliders and inputs: the row's transform, the college id, both
/// limits and the student type as an int.
/// </summary>
public class EnrollmentBackData
{
    public Transform nItem;
    public int collegeID;
    public int MaxCount;
    public int MaxTuition;

    public int nType;

}
