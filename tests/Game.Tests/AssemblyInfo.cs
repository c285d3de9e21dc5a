using Xunit;

// the engine stand-in and GameParameters are static: tests run one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]
