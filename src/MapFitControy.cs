/*
 * Once in Awake, scales the map so its 2560x1440 reference fits the panel height minus 330, and
 * sizes the scroll content and the 1080-wide viewport to match.
 */
using UnityEngine;
/// <summary>
/// 地图适配
/// </summary>
public class MapFitControy : MonoBehaviour
{
    public Transform  mapPanel;
    public Transform nScroll;
    public Transform nContent;
    Vector2 referenceV=new Vector2(2560,1440);
    float offset = 330;
    void Awake()
    {
        Vector2 selfV=GetComponent<RectTransform>().sizeDelta;
        float size = selfV.y- offset;
        // E.g. a height of 1410 leaves 1080, so the scale is 1080 / 1440 = 0.75 and the content is
        // 1920 by 1080.
        float sca = size / referenceV.y ;
        mapPanel.GetComponent<RectTransform>().localScale=new Vector2(sca, sca);
        nContent.GetComponent<RectTransform>().sizeDelta = new Vector2(referenceV.x*sca,referenceV.y * sca);
        nScroll.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, referenceV.y * sca);
    }
    private void Update()
    {

    }
    
}
