/*
 * Resizes Panel once at start so it fills the live canvas, but with one side cut back when the
 * canvas is proportionally wider (portrait) or taller (landscape) than the CanvasScaler reference
 * resolution, then centres it. It reads both sizes from an object named Canvas and chooses
 * portrait or landscape handling from the reference resolution.
 */
using UnityEngine;

/// <summary>
/// 界面自适应
/// </summary>
public class AdaptControl : MonoBehaviour
{

    public GameObject Panel;
    // Use this for initialization
    void Start()
    {
        GameObject canvasObj = GameObject.Find("Canvas");
        Vector2 cvScaler = canvasObj.GetComponent<UnityEngine.UI.CanvasScaler>().referenceResolution;
        Vector2 cvSize = canvasObj.GetComponent<RectTransform>().sizeDelta;
        // A reference narrower than it is tall counts as portrait; a square reference goes to the
        // landscape branch.
        if (cvScaler.x < cvScaler.y)
        {
            // If the canvas is proportionally taller than the reference, the panel takes the whole
            // canvas.
            if ((cvScaler.y / cvScaler.x) < (cvSize.y / cvSize.x))
            {
                float y = cvSize.y;

                Panel.GetComponent<RectTransform>().sizeDelta = new Vector2(cvSize.x, y);
                Panel.transform.localPosition = new Vector3(0, 0, 0);


                Debug.Log(cvSize.x+"~~~~"+y);
            }
            else
            {
                // If the canvas is proportionally wider, the width is cut to the reference ratio.
                // For example, reference 720x1280 on an 800x1280 canvas gives 0.5625*1280 = 720,
                // so the panel is 720x1280.
                float x = (cvScaler.x / cvScaler.y) * cvSize.y;
                Panel.GetComponent<RectTransform>().sizeDelta = new Vector2(x, cvSize.y);
                Panel.transform.localPosition = new Vector3(0, 0, 0);
            }
        }
        else
        {
            // Mirror of the portrait case: if the canvas is proportionally wider than the
            // reference, the panel gets the full canvas size.
            if ((cvScaler.x / cvScaler.y) < (cvSize.x / cvSize.y))
            {
                float x = cvSize.x;
                Panel.GetComponent<RectTransform>().sizeDelta = new Vector2(x, cvSize.y);
                Panel.transform.localPosition = new Vector3(0, 0, 0);
            }
            else
            {
                // Otherwise the height is cut to the reference ratio. For example, reference
                // 1280x720 on a 1280x800 canvas gives 0.5625*1280 = 720.
                float y = (cvScaler.y / cvScaler.x) * cvSize.x;
                Panel.GetComponent<RectTransform>().sizeDelta = new Vector2(cvSize.x, y);
                Panel.transform.localPosition = new Vector3(0, 0, 0);
            }
        }
    }
}
