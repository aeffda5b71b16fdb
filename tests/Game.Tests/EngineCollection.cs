using Xunit;

// The engine stand-in is static: tests that use it run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    [CollectionDefinition("Engine")]
    public class EngineCollection { }
}
