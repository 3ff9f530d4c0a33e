/*
 * Runs a whole-second countdown as a coroutine, calling update_call at the start and after each
 * second before the end, and finish_call when the elapsed count reaches the total, after which all
 * state is reset so another timer can start. Example: StartTimer(3, ...) calls update at RestTime
 * 3, 2 and 1, then finish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class DownTimer : MonoBehaviour {
    private int _total_time = -1;
    private int _curr_time;
    private UnityAction _update_call;
    private UnityAction _finish_call;
    private Coroutine _coroutine;

    /// <summary>
    /// Reads -1 while no timer is running.
    /// </summary>
    public int RestTime { get { return _total_time - _curr_time; } }

    void Awake() {
        Reset();
    }

    void Reset() {
        _curr_time = 0;
        _total_time = -1;
        _coroutine = null;
        _update_call = null;
        _finish_call = null;
    }

    void DoUpdate() {
        if (null != _update_call)
            _update_call();
    }

    void DoFinish() {
        if (null != _finish_call)
            _finish_call();
    }

    IEnumerator CountDown() {
        int inter_time = 1;
        DoUpdate();
        while (true) {
            // WaitForSeconds follows Time.timeScale, so scaling time down slows the countdown.
            yield return new WaitForSeconds(inter_time);
            _curr_time += inter_time;
            if (_curr_time >= _total_time) {
                // finish_call runs before Reset, while _coroutine is still set, so a StartTimer
                // call made from inside it returns false.
                DoFinish();
                Reset();
                break;
            }

            DoUpdate();
        }
    }

    public bool StartTimer(int total_time, UnityAction update_call, UnityAction finish_call) {
        if (total_time <= 0 || null != _coroutine)
            return false;
        
        _total_time = total_time;
        _update_call = update_call;
        _finish_call = finish_call;
        _coroutine = StartCoroutine(CountDown());
        return true;
    }

    public void StopTimer() {
        if (null != _coroutine) {
            StopCoroutine(_coroutine);
            Reset();
        }
    }
}
