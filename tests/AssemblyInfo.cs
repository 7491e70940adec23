// The game keeps its state in singletons and the engine stand-in is one per process: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
