using Xunit;

// The program keeps its folders, settings and database in statics: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
