using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

[assembly: TestCollectionOrderer("galrarix.Tests.ClassOrder", "galrarix.Tests")]
[assembly: TestCaseOrderer("galrarix.Tests.ClassOrder", "galrarix.Tests")]

namespace galrarix.Tests
{
    /// <summary>
    /// The test classes, and the tests of a class, run in the order of their names: they share the process's engine
    /// environment, its registry keys and the add-in's Excel, and the runner's own order changes from run to run, so a run
    /// on one machine is the run on another.
    /// </summary>
    public class ClassOrder : ITestCollectionOrderer, ITestCaseOrderer
    {
        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> testCollections)
        {
            return testCollections.OrderBy(c => c.DisplayName, StringComparer.Ordinal);
        }

        public IEnumerable<TTestCase> OrderTestCases<TTestCase>(IEnumerable<TTestCase> testCases) where TTestCase : ITestCase
        {
            return testCases.OrderBy(t => t.TestMethod.Method.Name, StringComparer.Ordinal);
        }
    }
}
