using Xunit;

// The tests stand one installed product up in the registry and the program folder: run them one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
