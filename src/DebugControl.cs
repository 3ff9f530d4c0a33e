/*
 * Scene-wide debug switch. Awake publishes the instance in Instance and reads the saved DebugFlag,
 * and every change of the flag goes through Setup to show or hide PrintPanel. While the flag is
 * on, Print appends to PrintText and Send reports a message through NetworkTool.AsyncGet. Both
 * return the instance so calls can be chained, and both do nothing when the flag is off.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class DebugControl : MonoBehaviour {
  public static DebugControl  Instance;
  public Text         PrintText;
  public GameObject   PrintPanel;
  private int         _debug_flag;

  void Awake() {
    Instance = this;
    _debug_flag = PlayerPrefs.GetInt("DebugFlag", 0);
    Setup();
  }

  public bool IsOpen() {
    return (_debug_flag != 0);
  }

  /// <summary>
  /// Open, Close and Change alter only the in-memory flag; DebugFlag in PlayerPrefs is read in
  /// Awake and not written here.
  /// </summary>
  public void Open() {
    _debug_flag = 1;
    Setup();
  }

  public void Close() {
    _debug_flag = 0;
    Setup();
  }

  public void Change() {
    if (_debug_flag == 0) {
      _debug_flag = 1;
    }
    else {
      _debug_flag = 0;
    }
    Setup();
  }

  public DebugControl Print(object msg) {
    if (!IsOpen()) {
      return this;
    }
    if (null != PrintText) {
      // Messages are appended with no separator, so callers add their own line breaks.
      PrintText.text += msg.ToString();
    }
    return this;
  }

  public DebugControl Send(string info) {
    if (!IsOpen()) {
      return this;
    }
    // The query carries the platform and game ids, the URL-encoded message and the device's unique
    // code.
    StringBuilder url = new StringBuilder();
    url.Append("http://game.example/debug.php");
    url.Append("?plat_id=");
    url.Append(GameConfig.PlatID);
    url.Append("&game_id=");
    url.Append(GameConfig.GameID);
    url.Append("&debug_msg=");
    url.Append(NetworkTool.UrlEncode(info));
    url.Append("&user_key=");
    url.Append(DeviceTool.UniqueCode());
    // No callback is passed, so the reply is not used.
    NetworkTool.AsyncGet(this, url.ToString(), null);
    return this;
  }

  private void Setup() {
    if (null == PrintPanel) {
      return;
    }
    if (!IsOpen()) {
      PrintPanel.SetActive(false);
      return;
    }
    PrintPanel.SetActive(true);
  }
}
