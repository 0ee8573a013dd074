/*
 * Finds test suites by reflecting over every type in every loaded assembly, selecting types marked
 * with TestSuiteAttribute. It creates each suite and runs them one after another from the Start
 * coroutine, logging each suite's name. A log callback is registered first. Either a logged
 * exception or the end of all suites unregisters it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;

namespace President.Tests
{
    public partial class TestRunner : SingletonBehaviour<TestRunner>
    {
        static Logger logger = new Logger("test");

        void OnComplete()
        {
            // Passing null removes the log callback, so HandleLog receives nothing afterwards.
            Application.RegisterLogCallback(null);
        }

        void Awake()
        {
            Logging.target = "test";
        }

        void HandleLog(string logString, string stackTrace, LogType type)
        {
            if (type == LogType.Exception)
            {
                logger.Error("<color=red>failed!!!</color>");
                // Only the first exception is reported, because the callback is then removed. The
                // Start loop keeps running the remaining suites.
                OnComplete();
            }
        }

        IEnumerator Start()
        {
            Application.RegisterLogCallback(HandleLog);

            logger.Debug("start tests");
            foreach (var suite in GetTestSuites())
            {
                logger.Debug("---{0}---",
                    suite.Key.name);
                // Activator.CreateInstance needs a parameterless constructor. The as-cast yields
                // null for a marked type that is not a TestSuite.
                var suiteInstance = Activator.CreateInstance(suite.Value)
                    as TestSuite;
                yield return StartCoroutine(RunTestSuite(suiteInstance));
                logger.Debug("---------");
            }
            OnComplete();
        }

        IEnumerable<KeyValuePair<TestCaseAttribute, MethodInfo>> GetTestCases(Type suite)
        {
            // NonPublic is included so private coroutine test methods such as Visit are
            // discovered.
            foreach (var m in suite.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                var attr = m.GetCustomAttributes(typeof(TestCaseAttribute), false)
                    .FirstOrDefault() as TestCaseAttribute;
                if (attr != null)
                {
                    yield return new KeyValuePair<TestCaseAttribute, MethodInfo>(
                        attr,
                        m);
                }
            }
        }

        IEnumerable<KeyValuePair<TestSuiteAttribute, Type>> GetTestSuites()
        {
            // Attribute lookup passes inherit false, so a subclass is picked up only if it carries
            // its own TestSuiteAttribute.
            return GetAllClasses().Where(x => x.GetCustomAttributes(typeof(TestSuiteAttribute), false).Any())
                .Select(x => new KeyValuePair<TestSuiteAttribute, Type>(x.GetCustomAttributes(typeof(TestSuiteAttribute), false).First() as TestSuiteAttribute,
                    x));
        }

        IEnumerable<Type> GetAllClasses()
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                foreach (var type in asm.GetTypes())
                {
                    yield return type;
                }
            }
        }

    }
}
