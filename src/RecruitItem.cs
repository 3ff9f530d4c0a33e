/*
 * Recruitment row. InitData rolls a maximum head count from the configured range, shows the
 * teacher level's name and resets the slider. RecruitSlider turns the slider position into the
 * chosen count and shows it as chosen/max.
 */
using SchoolMaster.Conf;
using UnityEngine;

using UnityEngine.UI;
/// <summary>
/// 招聘职工组件
/// </summary>
public class RecruitItem :MonoBehaviour
{
    //最大的可招聘数量
    private int recruitMax;
    //实际的招聘数量
    public int recruitXZ;

    public Slider nSlider;

    public RecruitCalc dicRecruitCalc;

    public void InitData(RecruitCalc nRecruitCalc)
    {
        this.dicRecruitCalc = nRecruitCalc;
        // Range on ints excludes its upper bound, hence the +1, so max itself can be rolled.
        this.recruitMax = UnityEngine.Random.Range(nRecruitCalc.min,nRecruitCalc.max + 1);

        transform.Find("nameT").GetComponent<Text>().text = ConfManager.Instance.TeacherLevels[nRecruitCalc.teacher_lv].name;
        nSlider.value = 0;
        RecruitSlider();
    }

    public void RecruitSlider()
    {
        float sliderValue = transform.Find("Slider").GetComponent<Slider>().value;
        // Rounds up: max 7 at 0.5 gives 4, shown as "4/7". Any slider value above 0 selects at
        // least one when max is nonzero.
        recruitXZ = (int)Mathf.Ceil(recruitMax * sliderValue);
        transform.Find("numberT").GetComponent<Text>().text = recruitXZ+"/"+recruitMax;
    }
}
