using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;

namespace MelnoLia.Common {
    /// <summary>
    /// Builds an IEqualityComparer from two delegates, for example to pass to Distinct or a
    /// Dictionary. The delegates must agree: objects that are equal must return the same hash code,
    /// or hashed lookups miss them.
    /// </summary>
    public class GenericEqualityComparer<T> : IEqualityComparer<T> {
        private Func<T, T, bool> EqualsMethod { get; set; }

        private Func<T, int> GetHashCodeMethod { get; set; }

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="equalsMethod">represents the Equals() comparer (typically Func<T, T, bool>)</param>
        /// <param name="getHashCodeMethod">represents the GetHashCode() method (typically Func<T, int>)</param>
        public GenericEqualityComparer(Func<T, T, bool> equalsMethod, Func<T, int> getHashCodeMethod) {
            // Null delegates break the Code Contracts precondition; without the contracts rewriter
            // the check is not enforced and a null only fails on first use.
            Contract.Requires(equalsMethod != null);
            Contract.Requires(getHashCodeMethod != null);
            this.EqualsMethod = equalsMethod;
            this.GetHashCodeMethod = getHashCodeMethod;
        }

        /// <summary>
        /// Determines whether the specified objects are equal.
        /// </summary>
        /// <param name="x">The first object to compare.</param>
        /// <param name="y">The second object to compare.</param>
        /// <returns>True if the specified objects are equal; otherwise, false.</returns>
        public bool Equals(T x, T y) {
            // Null arguments are passed to the delegate unchanged, so it must handle them itself.
            return this.EqualsMethod(x, y);
        }

        /// <summary>
        ///  Returns a hash code for the specified object.
        /// </summary>
        /// <param name="obj">The System.Object for which a hash code is to be returned.</param>
        /// <returns>A hash code for the specified object.</returns>
        public int GetHashCode(T obj) {
            return this.GetHashCodeMethod(obj);
        }
    }
}
