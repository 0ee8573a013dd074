/*
 * The base for test suites, constructed without arguments, with the runner supplied later through
 * Initialize. Prepare, Teardown and SetupFixtures are empty hooks that subclasses may override.
 */
using UnityEngine;
using System.Collections;

namespace President.Tests
{
    public abstract class TestSuite
    {
        protected TestRunner runner { get; private set; }

        protected TestSuite()
        {

        }

        public void Initialize(TestRunner runner)
        {
            this.runner = runner;
        }

        public virtual IEnumerator Prepare()
        {
            yield break;
        }

        public virtual IEnumerator Teardown()
        {
            yield break;
        }

        public virtual void SetupFixtures(string fixture)
        {

        }
    }
}
