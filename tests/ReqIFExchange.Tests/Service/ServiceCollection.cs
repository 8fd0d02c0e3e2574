using Xunit;

namespace ReqIFExchange.Tests.Service;

/// <summary>The tests that drive the running service share one instance of it.</summary>
[CollectionDefinition("Service")]
public class ServiceCollection : ICollectionFixture<ServiceFixture>
{
}
