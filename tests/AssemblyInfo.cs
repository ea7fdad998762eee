using Xunit;

// The game keeps its state in statics (Player.Current, GUIManager.Instance, the engine's clock): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
