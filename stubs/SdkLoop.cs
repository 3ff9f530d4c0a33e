// Stands in for the hidden object that Unity plugins (DOTween, the ad SDKs) keep in the scene to
// get frame updates: a kept GameObject whose Update advances their work by game time.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class SdkLoop : MonoBehaviour
{
    private static SdkLoop _instance;
    private readonly List<Func<float, bool>> _jobs = new List<Func<float, bool>>();

    /// <summary>Adds a job run every frame with the frame's deltaTime until it returns false.</summary>
    public static void Add(Func<float, bool> job)
    {
        if (_instance == null)
        {
            var go = new GameObject("[SdkLoop]");
            DontDestroyOnLoad(go);
            _instance = go.AddComponent<SdkLoop>();
        }
        _instance._jobs.Add(job);
    }

    /// <summary>Runs action once after the given game time.</summary>
    public static void After(float seconds, Action action)
    {
        float left = seconds;
        Add(dt =>
        {
            left -= dt;
            if (left > 0)
                return true;
            action();
            return false;
        });
    }

    void Update()
    {
        float dt = Time.deltaTime;
        var jobs = _jobs.ToArray();
        _jobs.Clear();
        foreach (var job in jobs)
        {
            if (job(dt))
                _jobs.Add(job);
        }
    }
}
