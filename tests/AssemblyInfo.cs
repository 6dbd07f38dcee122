// The tests share the host stand-in's static state and each runs listeners and blocking waits on
// the thread pool, so they run one class at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
