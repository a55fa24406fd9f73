using Xunit;

// The tests drive WinForms controls and the display core's singleton: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
