// Stand-in for the Umeng analytics client: it records what the game sends and logs it.
using System.Collections.Generic;

public class CallUmeng
{
    private static CallUmeng _instance;
    public static CallUmeng Instance { get { return _instance ?? (_instance = new CallUmeng()); } }

    /// <summary>What the game has sent, one "kind id value" line each.</summary>
    public readonly List<string> Records = new List<string>();

    public void Init(string channel) { Record("init", channel, null); }
    public void StarPanel(string panel) { Record("panel-start", panel, null); }
    public void EndPanel(string panel) { Record("panel-end", panel, null); }
    public void AppendStat(string eventId, object value = null) { Record("stat", eventId, value); }

    private void Record(string kind, string id, object value)
    {
        var line = value == null ? kind + " " + id : kind + " " + id + " " + value;
        lock (Records) Records.Add(line);
        UnityEngine.Debug.Log("[umeng] " + line);
    }
}
