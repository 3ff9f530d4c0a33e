/*
 * Unlocks purchases by checking a player-entered code against a digest derived from the device and
 * the item. AddData turns each pay_key into a device-specific key with BuildKey. It marks the item
 * paid if PlayerPrefs already holds that key's digest under save_key. Pay(id, code) compares the
 * entered code with Encode of the stored key, saves it on a match and reports through DoCallback.
 * Init must run before AddData or Pay, because BuildKey needs _random_size and Encode needs both
 * key strings.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using System.Security.Cryptography;

public class CodeControl : PayControl {
  private int         _random_size;
  private string      _secret_key;
  private string      _encrypt_str;
  /// <summary>
  /// Maps each listed letter to one digit string; BuildKey uses it to turn device-code letters into
  /// digits and skips any character not in the table.
  /// </summary>
  private static Dictionary<string, string> CharToInt = new Dictionary<string, string> {
    {"q", "0"},
    {"w", "1"},
    {"e", "2"},
    {"r", "3"},
    {"t", "4"},
    {"y", "5"},
    {"u", "6"},
    {"i", "7"},
    {"o", "8"},
    {"p", "9"},
    {"a", "0"},
    {"s", "1"},
    {"d", "2"},
    {"f", "3"},
    {"g", "4"},
    {"h", "5"},
    {"j", "6"},
    {"k", "7"},
    {"l", "8"},
    {"z", "9"},
    {"x", "0"},
    {"c", "1"},
    {"v", "2"},
    {"b", "3"},
    {"n", "4"},
    {"m", "5"}
  };

  /// <summary>
  /// Empty defaults until Init supplies the real values.
  /// </summary>
  void Awake() {
    _random_size  = 0;
    _secret_key   = "";
    _encrypt_str  = "";
  }

  public void Init(int random_size, string secret_key, string encrypt_str) {
    Init();
    _random_size  = random_size;
    _secret_key   = secret_key;
    _encrypt_str  = encrypt_str;
  }

  /// <summary>
  /// Payment without a code is not supported here, so it always reports PayError.
  /// </summary>
  public override void Pay(int id) {
    DoCallback(id, PayResult.PayError);
  }

  /// <summary>
  /// An unknown id reports PayError without looking at the code.
  /// </summary>
  public void Pay(int id, string code) {
    PayData data = GetData(id);
    if (data == null) {
      DoCallback(id, PayResult.PayError);
      return;
    }

    if (code == Encode(data.PayKey)) {
      // Storing the accepted code under SaveKey is what lets AddData recognise the item as paid on
      // a later run.
      PlayerPrefs.SetString(data.SaveKey, code);
      PlayerPrefs.Save();
      data.Count = 1;
      DoCallback(id, PayResult.Success);
    }
    else {
      DoCallback(id, PayResult.PayError);
    }
  }

  public override void AddData(int id, string save_key, string pay_key) {
    int has_pay = 0;
    // The saved code is compared with the digest of this device's key, because BuildKey mixes in
    // DeviceTool.UniqueCode.
    string real_pay_key = BuildKey(pay_key);
    if (PlayerPrefs.GetString(save_key) == Encode(real_pay_key)) {
      has_pay = 1;
    }
    PayData data    = new PayData(id, has_pay, save_key, real_pay_key);
    // Adding the same id again overwrites the earlier entry.
    _data_dict[data.ID]  = data;
  }

  /// <summary>
  /// Builds a prefix of digits from the lower-cased device code, just long enough that prefix plus
  /// pay_key reaches _random_size, then appends pay_key. Digit characters go first, in order, then
  /// letters converted through CharToInt. Example: _random_size 10 and pay_key "AB" give count 8.
  /// Device code "a1b2c3d4e5" yields "12345", then a, b, c add "0", "3", "1" to reach 8, so the
  /// result is "12345031AB". If count is zero or less, one character still goes in before the
  /// check. If the device code runs out, the shorter prefix is used.
  /// </summary>
  private string BuildKey(string pay_key) {
    int   num;
    string num_str, s;
    StringBuilder sb = new StringBuilder();
    int   count = _random_size - pay_key.Length;
    string device_flag = DeviceTool.UniqueCode().ToLower();
    List<string> num_list = new List<string>();
    List<string> alpha_list = new List<string>();
    // Characters that parse as a digit go to alpha_list, all others to num_list.
    for (int i = 0; i < device_flag.Length; i++) {
      num_str = device_flag[i].ToString();
      if (int.TryParse(num_str, out num)) {
        alpha_list.Add(num_str);
      }
      else {
        num_list.Add(num_str);
      }
    }
    for (int i = 0; i < alpha_list.Count; i++) {
      sb.Append(alpha_list[i]);
      if (sb.Length >= count) {
        sb.Append(pay_key);
        return sb.ToString();
      }
    }
    for (int i = 0; i < num_list.Count; i++) {
      s = num_list[i];
      if (CharToInt.ContainsKey(s)) {
        sb.Append(CharToInt[s]);
        if (sb.Length >= count) {
          sb.Append(pay_key);
          return sb.ToString();
        }
      }
    }
    sb.Append(pay_key);
    return sb.ToString();
  }

  private string Encode(string rand_code) {
    /// 先将pay_key与加密秘钥结合
    int i = 0;
    StringBuilder pre_key = new StringBuilder();
    // Interleaves rand_code with _secret_key one character at a time: "abc" with "XY" gives
    // "aXbYc", and "ab" with "XYZ" gives "aXbYZ".
    for (i = 0; i < rand_code.Length; i++) {
      pre_key.Append(rand_code[i]);
      if (_secret_key.Length > i) {
        pre_key.Append(_secret_key[i]);
      }
    }
    // i carries over from the loop above, so only the secret-key characters past rand_code's
    // length are appended here.
    for (; i < _secret_key.Length; i++) {
      pre_key.Append(_secret_key[i]);
    }
    /// 进行加密
    byte[] key          = Encoding.UTF8.GetBytes(_encrypt_str);
    byte[] encryptStr   = Encoding.UTF8.GetBytes(pre_key.ToString());
    // The UTF-8 bytes of _encrypt_str are the cipher key, so they must be 16, 24 or 32 bytes long.
    // ECB with PKCS7 and no IV makes the output depend only on the input, which the equality
    // checks in Pay and AddData need.
    var aes = new RijndaelManaged();
    aes.Key = key;
    aes.Mode = CipherMode.ECB;
    aes.Padding = PaddingMode.PKCS7;
    var encrypt_value = aes.CreateEncryptor().TransformFinalBlock(encryptStr, 0, encryptStr.Length);
    string after_encrypt = System.Convert.ToBase64String(encrypt_value, 0, encrypt_value.Length);
    /// MD5
    MD5         md5     = MD5.Create();
    // The hash is taken over the Base64 text, not the raw cipher bytes. It is written as 32
    // lower-case hex characters, so an entered code must match that case exactly.
    byte[]      data    = md5.ComputeHash(Encoding.UTF8.GetBytes(after_encrypt));
    StringBuilder x     = new StringBuilder();
    for (i = 0; i < data.Length; i++)
    {
      x.Append(data[i].ToString("x2"));
    }
    return x.ToString();
  }
};
