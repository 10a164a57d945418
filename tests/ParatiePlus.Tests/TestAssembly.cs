// The engines change process-wide state (the working directory, SettingsManager's folders): the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
