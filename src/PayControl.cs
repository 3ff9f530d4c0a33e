/*
 * Keeps purchasable items in a dictionary keyed by item ID. Subclasses add entries through AddData
 * and start purchases through Pay. Each outcome goes to PayCallback through DoCallback, which
 * skips the call when no callback is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 支付结果
/// </summary>
public enum PayResult {
  Success,
  PayError,
}

/// <summary>
/// 支付项: 已购数量, 存储键与支付键
/// </summary>
public class PayData {
  public int    ID      { get; private set; }
  public int    Count   { get; set; }
  public string SaveKey { get; private set; }
  public string PayKey  { get; private set; }

  public PayData(int id, int count, string save_key, string pay_key) {
    ID      = id;
    Count   = count;
    SaveKey = save_key;
    PayKey  = pay_key;
  }
}

/// <summary>
/// 支付基类: 管理支付项, 支付结果交给回调
/// </summary>
public abstract class PayControl : MonoBehaviour {
  protected Dictionary<int, PayData> _data_dict = new Dictionary<int, PayData>();

  /// <summary>
  /// 支付结果回调(支付项ID, 结果)
  /// </summary>
  public Action<int, PayResult> PayCallback;

  /// <summary>
  /// Removes every item, so AddData must run again before GetData finds anything.
  /// </summary>
  public void Init() {
    _data_dict.Clear();
  }

  public abstract void Pay(int id);

  public abstract void AddData(int id, string save_key, string pay_key);

  public PayData GetData(int id) {
    PayData data;
    // TryGetValue leaves data null for an unknown ID, so callers get null instead of an exception.
    _data_dict.TryGetValue(id, out data);
    return data;
  }

  protected void DoCallback(int id, PayResult result) {
    if (PayCallback != null) {
      PayCallback(id, result);
    }
  }
}
