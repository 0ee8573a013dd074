/*
 * Defines attributes that hold a display name for test suites, test cases and fixtures.
 * PendingAttribute carries no data and only marks the item it is placed on.
 */
using System;

namespace President.Tests
{
    public class TestSuiteAttribute : Attribute
    {
        public TestSuiteAttribute(string name)
        {
            this.name = name;
        }

        public string name { get; private set; }
    }

    public class TestCaseAttribute : Attribute
    {
        public TestCaseAttribute(string name)
        {
            this.name = name;
        }

        public string name { get; private set; }
    }

    public class FixtureAttribute : Attribute
    {
        public FixtureAttribute(string name)
        {
            this.name = name;
        }

        public string name { get; private set; }
    }

    public class PendingAttribute : Attribute
    {
        public PendingAttribute()
        {
        }
    }
}
