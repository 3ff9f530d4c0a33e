using Xunit;

// The engine stand-in and PlayerPrefs are process-wide, as in Unity: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
