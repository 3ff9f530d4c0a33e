/*
 * Fires OnMultiClick when the Button on the same GameObject is clicked ClickCount times with gaps
 * of at most half a second; a longer gap restarts the streak at 1, and firing resets it to 0.
 * Example: ClickCount 3 with clicks 0.3 seconds apart fires on the third click.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIMultiClick : MonoBehaviour {
    public UnityEvent OnMultiClick = new UnityEvent();
    public int ClickCount;

    private int _click_count;
    private DateTime _click_time;
    private void Awake() {
        _click_count = 0;
        _click_time = DateTime.Now;
        Button btn = GetComponent<Button> ();
        if (null != btn) {
            btn.onClick.AddListener (OnButtonClick);
        }
    }

    private void OnButtonClick() {
        DateTime now = DateTime.Now;
        TimeSpan span = now - _click_time;
        _click_time = now;
        if (span.TotalSeconds > 0.5) {
            _click_count = 1;
        } else {
            _click_count += 1;
        }

        if (_click_count >= ClickCount) {
            _click_count = 0;
            OnMultiClick.Invoke();
        }
    }
}
