// The engine stand-in is one static world: the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
