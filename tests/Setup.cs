using Xunit;

// The engine stand-in is one set of shared statics, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
