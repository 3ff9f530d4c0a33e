using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

// The engine stand-in and PlayerPrefs are process-wide, as in Unity: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class TestData
{
    /// <summary>Each run saves into a folder of its own, so no run sees an earlier run's saves; the folder goes when the run ends.</summary>
    [ModuleInitializer]
    internal static void FreshSaves()
    {
        string dir = Path.Combine(Path.GetTempPath(), "schoolmaster-tests-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("UNITY_DATA", dir);
        AppDomain.CurrentDomain.ProcessExit += (s, e) => { if (Directory.Exists(dir)) Directory.Delete(dir, true); };
    }
}
