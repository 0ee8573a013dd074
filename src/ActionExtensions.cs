/*
 * Extension methods that call an Action, a ViewModels.Command or a one- to three-argument Action
 * only when it is not null, so optional callbacks and events can be fired without a null check;
 * with no subscriber the call does nothing.
 */
namespace President
{
    using System;

    /// <summary>
    /// Invokes a delegate only when it is set.
    /// </summary>
    public static class ActionExtensions
    {
        public static void SafeInvoke(this Action action)
        {
            if (action != null)
            {
                action();
            }
        }

        /// <summary>
        /// The command is invoked with no arguments, the same as a plain Action.
        /// </summary>
        public static void SafeInvoke(this ViewModels.Command command)
        {
            if (command != null)
            {
                command();
            }
        }

        public static void SafeInvoke<T>(this Action<T> action, T arg)
        {
            if (action != null)
            {
                action(arg);
            }
        }

        public static void SafeInvoke<T1, T2>(this Action<T1, T2> action, T1 arg1, T2 arg2)
        {
            if (action != null)
            {
                action(arg1, arg2);
            }
        }

        public static void SafeInvoke<T1, T2, T3>(this Action<T1, T2, T3> action, T1 arg1, T2 arg2, T3 arg3)
        {
            if (action != null)
            {
                action(arg1, arg2, arg3);
            }
        }
    }
}
