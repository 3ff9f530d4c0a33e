/*
 * Runs step-by-step tutorials. StartGuide finds the GuideItem with the matching Key, shows the
 * mask, and lifts each object of the first step above it by giving it its own sorting Canvas. A
 * click on a lifted button, or a NextObj call, runs OnBtnClick. That unhooks the step's listeners,
 * hides its hint images and strips the added components. It then either lifts the next step's
 * objects or, after the last step, hides the mask, saves completion in PlayerPrefs and invokes the
 * end callback. guide_item, guide_step and click_calls hold the shared state, so a second
 * StartGuide replaces the running one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
public class GuideControl : MonoBehaviour
{
    public static GuideControl Instance;
    public GameObject BgImg;
    public Transform AnimaImg;
    public GuideItem[] Items;

    [System.Serializable]
    public class GuideItem
    {
        public objList[] objs;
        public string Key = "";
    }

    [System.Serializable]
    public class objList
    {
        public GameObject[] Objs;
        public GameObject[] images;
    }
    public enum objType
    {
        普通 = 1,
        所有子节点 = 2,
    }
    private string save_key = "Guide_";
    /// <summary>
    /// Next sorting order to hand out. It rises by one per SetLayer and is never reset, so each
    /// later lifted object draws above the earlier ones.
    /// </summary>
    private int obj_layer = 100;

    private int guide_step;
    private GuideItem guide_item;
    private UnityAction over_call;
    public GameObject lastBtn;
    /// <summary>
    /// Keeps each added listener so OnBtnClick can remove exactly that delegate.
    /// </summary>
    private Dictionary<GameObject, UnityAction> click_calls = new Dictionary<GameObject, UnityAction>();

    void Awake()
    {
        Instance = this;
        // The animated image sits over the highlighted button and must not catch clicks meant for
        // it.
        AnimaImg.GetComponent<Image>().raycastTarget = false;
    }

    /// <summary>
    /// 是否已经完成引导
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public bool IsFinish(string key)
    {
        // GetInt returns 0 for a missing key, so a guide never saved counts as not finished.
        if (PlayerPrefs.GetInt(save_key + key) == 1)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 开始新引导
    /// </summary>
    /// <param name="key"></param>
    /// <param name="call">结束回调</param>
    public void StartGuide( string key, UnityAction call)
    {
        over_call = call;

        guide_item = null;
        for (int i = 0; i < Items.Length; ++i)
        {
            if (key == Items[i].Key)
            {
                guide_item = Items[i];
                break;
            }
        }

        if (guide_item == null)
        {
            // For an unknown key, the end callback still runs, so the caller is not left waiting.
            Debug.LogError("没有找到对应的引导。请检查!" + key);
            DoOverCall();
            return;
        }

        // 激活遮罩
        BgImg.SetActive(true);
        AnimaImg.gameObject.SetActive(true);

        // 设置强制布局
        SetLayer( BgImg ,-1);

        guide_step = 0;
        objList temp = guide_item.objs[guide_step];
        int nIndex = 0;
        foreach (GameObject obj in temp.Objs)
        {
            // nIndex pairs each object with images[nIndex] of the same step, so images needs an
            // entry for every button in Objs.
            SetLayer(obj,nIndex);
            nIndex++;
        }
    }
    private void DoOverCall()
    {
        if (over_call != null)
        {
            over_call.Invoke();
        }
        CallUmeng.Instance.AppendStat("Stage", "Guide");
    }

    public void NextObj ( GameObject btnObj)
    {
        OnBtnClick(btnObj);
    }

    void OnBtnClick(GameObject btnObj)
    {
        // 是否还有下一步
        objList tempList = guide_item.objs[guide_step];
        int nIndex = 0;
        foreach (GameObject obj in tempList.Objs)
        {
            UnityAction clickCall;
            if (click_calls.TryGetValue(obj, out clickCall))
            {
                obj.GetComponent<Button>().onClick.RemoveListener(clickCall);
                click_calls.Remove(obj);
            }

            guide_item.objs[guide_step].images[nIndex].SetActive(false);

            // Removing the added Canvas returns the object to its parent's normal draw order.
            Destroy(obj.GetComponent<GraphicRaycaster>());
            Destroy(obj.GetComponent<Canvas>());

            obj.gameObject.SetActive(true);
            nIndex++;
        }

        // True on the last entry of objs, which ends the guide.
        if (guide_step >= guide_item.objs.Length - 1)
        {

            BgImg.SetActive(false);
            AnimaImg.gameObject.SetActive(false);
            PlayerPrefs.SetInt(save_key + guide_item.Key, 1);
            PlayerPrefs.Save();
            DoOverCall();
        }
        else
        {
            guide_step++;
            lastBtn = btnObj;
            // 设置强制性节点
            tempList = guide_item.objs[guide_step];
            nIndex = 0;
            foreach (GameObject Obj in tempList.Objs)
            {
                SetLayer(Obj,nIndex);
                nIndex++;
            }
        }

    }


    /// <summary>
    /// Makes sure the object has an override-sorting Canvas and assigns it the next order. For a
    /// button it also moves that step's hint image onto the button at local zero and hooks a click
    /// listener that advances the guide.
    /// </summary>
    private void SetLayer(GameObject obj, int nIndex = -1)
    {
        Canvas canvas = obj.GetComponent<Canvas>();
        if (canvas == null)
        {
            canvas = obj.AddComponent<Canvas>();
            obj.AddComponent<GraphicRaycaster>();

            canvas.overrideSorting = true;
        }

        canvas.sortingOrder = obj_layer;
        obj_layer++;
        if ( obj.GetComponent<Button>() != null)
        {
            if (nIndex != -1)
            {
                Transform nMove = guide_item.objs[guide_step].images[nIndex].transform;
                RectTransform nRectMove = nMove.GetComponent<RectTransform>();
                nMove.SetParent(obj.transform);
                nRectMove.localPosition = new Vector3(0, 0, 0);
            }
            UnityAction clickCall = () =>
            {
                Debug.Log("点击了!");
                OnBtnClick(obj);
            };
            // The indexer replaces any delegate already stored for this object instead of
            // throwing.
            click_calls[obj] = clickCall;
            obj.GetComponent<Button>().onClick.AddListener(clickCall);
        }

    }
}
