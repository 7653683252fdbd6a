using Xunit;

// Linked into every test project: one test at a time. Mono's runtime is not reliable with several WCF hosts, channels
// and WinForms message loops started at once in one process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
