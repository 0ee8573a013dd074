using UnityEngine;
using System;
using System.Collections;
using System.Linq;
using System.Reflection;

namespace President.Tests
{
    public partial class TestRunner
    {
        /// <summary>
        /// Prepare, then every test case of the suite in turn (once per [Fixture], after
        /// SetupFixtures; [Pending] cases are skipped), then Teardown, which runs even when Prepare
        /// failed. A failing step is logged as an exception, which is what marks the run failed;
        /// a failing case does not stop the cases after it, a failing Prepare skips them all.
        /// </summary>
        IEnumerator RunTestSuite(TestSuite suite)
        {
            suite.Initialize(this);

            var prepare = new RunningContext(this);
            yield return prepare.CheckAndRun(suite.Prepare);
            if (prepare.isFailed)
            {
                logger.Error("prepare failed");
                Debug.LogException(prepare.exception);
            }
            else
            {
                foreach (var testCase in GetTestCases(suite.GetType()))
                {
                    var method = testCase.Value;
                    if (method.IsDefined(typeof(PendingAttribute), false))
                    {
                        logger.Debug("{0}: pending", testCase.Key.name);
                        continue;
                    }

                    var fixtures = method.GetCustomAttributes(typeof(FixtureAttribute), false)
                        .Cast<FixtureAttribute>()
                        .Select(x => x.name)
                        .ToList();
                    if (fixtures.Count == 0)
                    {
                        fixtures.Add(null);
                    }

                    foreach (var fixture in fixtures)
                    {
                        if (fixture != null)
                        {
                            suite.SetupFixtures(fixture);
                        }
                        var name = fixture == null ? testCase.Key.name : string.Format("{0} [{1}]", testCase.Key.name, fixture);

                        var context = new RunningContext(this);
                        yield return context.CheckAndRun(() => InvokeTestCase(suite, method));
                        if (context.isFailed)
                        {
                            logger.Error("{0}: failed", name);
                            Debug.LogException(context.exception);
                        }
                        else
                        {
                            logger.Debug("{0}: ok", name);
                        }
                    }
                }
            }

            var teardown = new RunningContext(this);
            yield return teardown.CheckAndRun(suite.Teardown);
            if (teardown.isFailed)
            {
                logger.Error("teardown failed");
                Debug.LogException(teardown.exception);
            }
        }

        /// <summary>
        /// A test case is a coroutine method without parameters; an exception it throws is passed
        /// on as itself rather than wrapped by reflection.
        /// </summary>
        static IEnumerator InvokeTestCase(TestSuite suite, MethodInfo method)
        {
            try
            {
                return (IEnumerator)method.Invoke(suite, null);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }
}
