// Mono crashes when several test classes load types of this library at the same time: run them one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
