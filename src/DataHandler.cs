/*
 * Stores one encrypted string per key in PlayerPrefs and, when file_flag is set, mirrors it to a
 * .txt file under StorageTool's default path. Save encrypts with SecretTool and writes both
 * copies. Load prefers PlayerPrefs, falls back to the file and decrypts. Check and Delete look at
 * or clear both places.
 */
using UnityEngine;
using System.IO;

public class DataHandler {
  private string _data_key;
  private string _data_path;
  private bool   _file_flag;

  protected string DataPath { get { return _data_path + _data_key + ".txt"; } }

  public DataHandler(string data_key, bool file_flag = true) {
    _data_key   = data_key;
    _file_flag  = file_flag;
    _data_path  = StorageTool.DefaultPath();
  }

  /// <summary>
  /// Changes the key and file mode but keeps the directory chosen in the constructor.
  /// </summary>
  public void SetInfo(string data_key, bool file_flag = true) {
    _data_key = data_key;
    _file_flag = file_flag;
  }

  public bool Check() {
    bool result = PlayerPrefs.HasKey(_data_key);
    if (!result && _file_flag) {
      result = File.Exists(DataPath);
    }
    return result;
  }

  public void Delete() {
    PlayerPrefs.DeleteKey(_data_key);
    PlayerPrefs.Save();
    if (_file_flag && File.Exists(DataPath)) {
      File.Delete(DataPath);
    }
  }

  public string Load() {
    string data = null;
    if (PlayerPrefs.HasKey(_data_key)) {
      data = PlayerPrefs.GetString(_data_key);
    }
    else if (_file_flag && File.Exists(DataPath)) {
      StreamReader sr = File.OpenText(DataPath);
      data = sr.ReadToEnd();
      sr.Close();
    }
    // Returns null when neither store has the key, before any decryption is attempted.
    if (data == null) {
      return null;
    }
    // Load and Save must use the same key string, or stored data will not decrypt.
    data = SecretTool.RijndaelDecrypt(data, "REPLACE_WITH_32_CHAR_SECRET_KEY!");
    return data;
  }

  public void Save(string data) {
    data = SecretTool.RijndaelEncrypt(data, "REPLACE_WITH_32_CHAR_SECRET_KEY!");
    PlayerPrefs.SetString(_data_key, data);
    PlayerPrefs.Save();
    if (_file_flag) {
      // CreateText overwrites any earlier file, so the file always holds only the latest save.
      var sw = File.CreateText(DataPath);
      sw.Write(data);
      sw.Flush();
      sw.Close();
      sw.Dispose();
    }
  }
}
