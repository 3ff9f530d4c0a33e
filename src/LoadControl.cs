/*
 * Boot loader: Awake starts the config and server loads, each reporting through OnLoadEnd, and
 * keeps this object across scenes. After both report, rewarded ads start loading and the main
 * scene loads asynchronously.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 游戏加载管理
/// </summary>
public class LoadControl : MonoBehaviour
{
    private int _load_count;
    private int _load_total;

    void Awake()
    {
        CopyControy.GetPower();
        _load_count = 0;
        // Two matches the two loads that call OnLoadEnd; the word load is not counted.
        _load_total = 2;

        DontDestroyOnLoad(this.gameObject);

        SchoolMaster.Conf.ConfManager.Instance.AsyncLoad(this, OnLoadEnd);
        ServerSDK.CallServer.Instance.AsyncLoad(this, "http://game.example/app2/info.txt", ServerSDK.Actions.CommentType.undefine1, OnLoadEnd);
        WordManager.Instance.AsyncLoad(this, "https://words.example/channel/news/words.json",
            5, "WORDS_KEY_PLACEHOLDER");

    }

    private void OnLoadEnd()
    {
        _load_count += 1;
        if (_load_count >= _load_total)
        {
            AdsControl.Instance.StartLoad(AdvertType.Reward,string.Empty);
            SceneManager.LoadSceneAsync("main");
        }
    }

}
