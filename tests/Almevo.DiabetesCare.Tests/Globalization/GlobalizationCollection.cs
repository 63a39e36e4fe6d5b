using Xunit;

namespace Almevo.DiabetesCare.Tests.Globalization
{
    /// <summary>
    /// The culture and the metrics configuration are static: tests that change them run one at a time
    /// </summary>
    [CollectionDefinition("Globalization")]
    public class GlobalizationCollection
    {
    }
}
