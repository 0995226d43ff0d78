using Xunit;

// The database and the QuickBooks company file are shared by all tests: run them one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
