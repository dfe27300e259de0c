using Xunit;

// The Unity stand-in keeps one frame loop, one scene and one PlayerPrefs store per process: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
