using Xunit;

// The WinForms panels draw through libgdiplus, whose font matching is not safe across threads: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
