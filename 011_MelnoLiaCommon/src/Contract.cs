using System;
using System.Diagnostics;

namespace MelnoLia
{
    /// <summary>
    /// Stands in front of System.Diagnostics.Contracts.Contract for the MelnoLia code, whose
    /// preconditions ran under the Code Contracts binary rewriter with runtime checking (not run by
    /// this build; without it the generic Requires fails even when its condition holds).
    /// Requires&lt;TException&gt; throws the named exception with the message when the condition is
    /// false, and the plain Requires a ContractException, as the rewriter's checks do; Ensures stays
    /// compiled away as without CONTRACTS_FULL.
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

        public static void Requires(bool condition)
        {
            Requires(condition, null);
        }

        public static void Requires(bool condition, string userMessage)
        {
            if (!condition)
            {
                throw new ContractException(userMessage == null ? "Precondition failed." : "Precondition failed: " + userMessage);
            }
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

        /// <summary>A precondition that does not hold.</summary>
        public sealed class ContractException : Exception
        {
            public ContractException(string message) : base(message)
            {
            }
        }
    }
}
