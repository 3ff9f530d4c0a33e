using System;
using System.Collections.Generic;
using UnityEngine;
using SchoolMaster.Conf;
using SchoolMaster.Data;
using SchoolMaster.Base;

/// <summary>
/// Runs configured fixed-date triggers against the current game date; the keys in TriggFixeds must
/// match names given to RegisterTrigger.
/// </summary>
public class EventProducer : IEventProducer<SchoolData>
{
    StageManager _stage_manager;
    Dictionary<string, EventTrigger<SchoolData>> _trigger_dict;

    public EventProducer(StageManager manager)
    {
        _stage_manager = manager;
        _trigger_dict = new Dictionary<string, EventTrigger<SchoolData>>();
    }

    /// <summary>
    /// Resets and re-inits every registered trigger before the catch-up pass, so LoadMust fires on
    /// fresh trigger state.
    /// </summary>
    public void Init()
    {
        Reset();
        foreach (var v in _trigger_dict.Values)
        {
            v.Init();
        }
        LoadMust();
    }

    public void Work()
    {
        WorkFixed();
        WorkRand1();
    }

    /// <summary>
    /// Fires only the "must" entries for today; a key already recorded in the yearly or monthly
    /// trigger history (its event finished) is skipped so a reload does not fire it twice.
    /// </summary>
    void LoadMust()
    {
        int year = _stage_manager.TimeMgr.CurrentYear;
        int month = _stage_manager.TimeMgr.CurrentMonth;
        int day = _stage_manager.TimeMgr.CurrentDay;
        foreach (var v in ConfManager.Instance.TriggFixeds.Values)
        {
            try
            {
                if (v.must == 0)
                {
                    continue;
                }

                // A positive month marks a yearly entry, checked against Ytrigg; a zero or negative
                // month marks a monthly entry, checked against Mtrigg.
                if (v.month > 0 && _stage_manager.School.Ytrigg.Exist(v.key))
                {
                    continue;
                }
                if (v.month <= 0 && _stage_manager.School.Mtrigg.Exist(v.key))
                {
                    continue;
                }

                if (!_trigger_dict.ContainsKey(v.key))
                {
                    continue;
                }
                // Zero or negative year, month or day acts as a wildcard; for example month 0 and
                // day 1 match the first day of every month.
                if (v.year > 0 && year != v.year)
                {
                    continue;
                }
                if (v.month > 0 && month != v.month)
                {
                    continue;
                }
                if (v.day > 0 && day != v.day)
                {
                    continue;
                }

                _trigger_dict[v.key].Work();
            }
            catch (Exception e)
            {
                // One failing trigger only logs, so the remaining entries still run.
                Debug.LogError(e.StackTrace);
            }
        }
    }

    void WorkFixed()
    {
        int year = _stage_manager.TimeMgr.CurrentYear;
        int month = _stage_manager.TimeMgr.CurrentMonth;
        int day = _stage_manager.TimeMgr.CurrentDay;
        foreach (var v in ConfManager.Instance.TriggFixeds.Values)
        {
            try
            {
                // An unregistered key is logged and skipped; unlike LoadMust, this pass does not
                // consult the trigger history.
                if (!_trigger_dict.ContainsKey(v.key))
                {
                    Debug.LogError(v.key);
                    continue;
                }
                if (v.year > 0 && year != v.year)
                {
                    continue;
                }
                if (v.month > 0 && month != v.month)
                {
                    continue;
                }
                if (v.day > 0 && day != v.day)
                {
                    continue;
                }
                _trigger_dict[v.key].Work();
            }
            catch (Exception e)
            {
                Debug.LogError(e.StackTrace);
            }
        }
    }

    /// <summary>
    /// Records a "must" entry in the yearly or monthly history that LoadMust checks, when the
    /// event of that key finishes (EventManager.Finish), so one still open at quit fires again.
    /// </summary>
    public void RecordMust(string key)
    {
        TriggFixed v;
        if (!ConfManager.Instance.TriggFixeds.TryGetValue(key, out v) || v.must == 0)
        {
            return;
        }
        if (v.month > 0)
        {
            _stage_manager.School.Ytrigg.Append(v.key);
        }
        if (v.month <= 0)
        {
            _stage_manager.School.Mtrigg.Append(v.key);
        }
    }

    void WorkRand1()
    {
    }

    public void Reset()
    {
        foreach (var v in _trigger_dict.Values)
        {
            v.Reset();
        }
    }

    /// <summary>
    /// Returns null for an unknown name instead of throwing.
    /// </summary>
    public EventTrigger<SchoolData> GetEventTrigger(string name)
    {
        if (!_trigger_dict.ContainsKey(name))
        {
            return null;
        }
        return _trigger_dict[name];
    }

    public void RegisterTrigger(string name, EventTrigger<SchoolData> trigger)
    {
        // Re-registering a name replaces the earlier trigger.
        _trigger_dict[name] = trigger;
    }

    public void UnRegisterTrigger(string name)
    {
        _trigger_dict.Remove(name);
    }

}
