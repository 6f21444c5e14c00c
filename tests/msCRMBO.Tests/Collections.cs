using Xunit;

// The licence cache and the database are shared by the whole test process: the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
