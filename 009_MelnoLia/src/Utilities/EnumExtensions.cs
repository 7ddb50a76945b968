using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

namespace MelnoLia.Utilities
{
    public static class EnumExtensions
    {
        /// <summary>
        /// Returns all of the valid items from the specified enumeration.
        /// </summary>
        public static IEnumerable<T> GetAllItems<T>(this Enum value)
        {
            // T is not tied to the type of value, so the receiver only enables extension syntax; a
            // T that is not an enum throws ArgumentException.
            return System.Enum
                .GetValues(typeof(T))
                .Cast<Object>()
                .Select(item => (T)item);
        }


        /// <summary>
        /// Returns all of the valid items from the specified enumeration.
        /// This are type-safe because of the "<typeparamref name="where T "/>constraints
        /// </summary>
        public static IEnumerable<T> GetAllItems<T>() where T : struct
        {
            return System.Enum.GetValues(typeof(T)).Cast<T>();
        }

    

        /// <summary>
        /// Returns all the selected enumeration items based on the value;
        /// If the value is a flags-based value then all of the flags contained 
        /// in the value are returned even if they don't exist in the enum list.
        /// 
        /// see also: 
        /// <see cref="Contains{T}"/>
        /// </summary>
        /// <typeparam name="T">Enumeration type - type safe return values</typeparam>
        /// <param name="value">Enum value - this value - add the extender method to your enum value</param>
        /// <returns>An IEnumerable of type T of all the values set</returns>
        public static IEnumerable<T> GetAllSelectedItems<T>(this Enum value)
        {
            // Convert.ToInt32 throws OverflowException when the enum's underlying value does not
            // fit in an int, for example a large ulong or long flag.
            int valueAsInt = Convert.ToInt32(value, CultureInfo.InvariantCulture);

            // A zero-valued item always passes the mask test, so only a member whose name is
            // exactly "None" is excluded; any other zero member is still returned.
            var items = from object item in Enum.GetValues(typeof(T))
                        let itemAsInt = Convert.ToInt32(item, CultureInfo.InvariantCulture)
                        where itemAsInt == (valueAsInt & itemAsInt) && item.ToString() != "None"
                        select (T)item;

            // The query is deferred and runs again on each enumeration.
            return items;
        }

        /// <summary>
        /// Determines whether the specified enum value contains a request.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="request">The request.</param>
        /// <returns>
        /// 	<c>true</c> if the specified request contains request; otherwise, <c>false</c>.
        /// </returns>
        public static bool Contains<T>(this Enum value, T request)
        {
            int intvalue = Convert.ToInt32(value, CultureInfo.InvariantCulture);
            int isrequest = Convert.ToInt32(request, CultureInfo.InvariantCulture);

            // A request of zero is always contained; for example 5 contains 4 and 1 but not 2.
            return (isrequest == (intvalue & isrequest));
        }
    }
}
