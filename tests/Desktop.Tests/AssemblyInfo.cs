using System.Collections.Generic;
using System.Linq;
using Xunit;
using Xunit.Abstractions;

// The program keeps its folders, settings and database in statics: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCollectionOrderer("Desktop.Tests.WindowTestsLast", "Desktop.Tests")]

namespace Desktop.Tests
{
    // The view and command tests leave the program's windows and their pen handlers in the process: they run last.
    public class WindowTestsLast : ITestCollectionOrderer
    {
        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> testCollections)
        {
            return testCollections.OrderBy(c => c.DisplayName.Contains("DesktopViewsTests") || c.DisplayName.Contains("DesktopCommandsTests") || c.DisplayName.Contains("DesktopPenCommandsTests")).ThenBy(c => c.DisplayName);
        }
    }
}
