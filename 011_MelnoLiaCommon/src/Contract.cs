using System;
using System.Diagnostics;

namespace MelnoLia
{
    /// <summary>
    /// Stands in front of System.Diagnostics.Contracts.Contract for the MelnoLia code, whose
    /// generic Requires needs the Code Contracts binary rewriter (not run by this build) and
    /// otherwise fails even when its condition holds. Requires&lt;TException&gt; throws the named
    /// exception with the message when the condition is false; the other members stay compiled
    /// away as without CONTRACTS_FULL.
    /// </summary>
    public static class Contract
    {
        public static void Requires<TException>(bool condition) where TException : Exception
        {
            Requires<TException>(condition, null);
        }

        public static void Requires<TException>(bool condition, string userMessage) where TException : Exception
        {
            if (!condition)
            {
                throw userMessage == null
                    ? (TException)Activator.CreateInstance(typeof(TException))
                    : (TException)Activator.CreateInstance(typeof(TException), typeof(TException) == typeof(ArgumentException) ? new object[] { userMessage } : new object[] { null, userMessage });
            }
        }

        [Conditional("CONTRACTS_FULL")]
        public static void Requires(bool condition)
        {
        }

        [Conditional("CONTRACTS_FULL")]
        public static void Requires(bool condition, string userMessage)
        {
        }

        [Conditional("CONTRACTS_FULL")]
        public static void Ensures(bool condition)
        {
        }

        [Conditional("CONTRACTS_FULL")]
        public static void Ensures(bool condition, string userMessage)
        {
        }

        public static T Result<T>()
        {
            return default(T);
        }
    }
}
