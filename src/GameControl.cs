/*
 * Switches the scene between the start panel and the stage panel and starts the matching manager.
 * When ad setup has not run yet, the player is first sent back to the load scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using ServerSDK;

public class GameControl : MonoBehaviour
{
    public static GameControl Instance;

    public GameObject StartPanel;
    public GameObject StagePanel;

    void Awake()
    {
        if (null == AdsControl.Instance)
        {//重新加载，一些初始化还没有做，例如登陆，广告
            SceneManager.LoadSceneAsync("load");
        }

        Instance = this;
        LanguageTool.Init();
    }

    void Start()
    {
        ChangeView(GameView.Start);

        CallUmeng.Instance.Init(ChnlType.TapTap.ToString());
        CallServer.Instance.InitUI();

        if (CallServer.Instance.ForceUpd)
        {
            CallServer.Instance.ShowForceUpd();
        }
    }

    /// <summary>
    /// 切换界面
    /// </summary>
    /// <param name="view"></param>
    /// <param name="args"></param>
    public void ChangeView(GameView view, object args = null)
    {
        switch (view)
        {
            case GameView.Start:
                SetPanel(StartPanel);
                StartManager.Instance.Init();
                break;
            // args must be a boxed int for both stage views, or the cast throws.
            case GameView.Stage1:
                SetPanel(StagePanel);
                StageManager.Instance.StartOld((int)args);
                break;
            case GameView.Stage2:
                SetPanel(StagePanel);
                StageManager.Instance.StartNew((int)args);
                break;
        }
    }

    /// <summary>
    /// Hides both panels first so only the given one is left active.
    /// </summary>
    void SetPanel(GameObject panel)
    {
        StartPanel.SetActive(false);
        StagePanel.SetActive(false);
        panel.SetActive(true);
    }
}
