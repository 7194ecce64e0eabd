// Mono loads the presentation layer's types wrongly when several test classes touch them at once
// (MissingMethodException and VTable errors that change from run to run): the tests run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
