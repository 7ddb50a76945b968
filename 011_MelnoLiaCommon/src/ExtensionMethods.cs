using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace MelnoLia.Common
{
    public static class ExtensionMethods
    {
        /// <summary>
        /// Parses each string as an int; a string that is not a number throws FormatException.
        /// </summary>
        public static IEnumerable<int> ToInts(this IEnumerable<string> values)
        {
            return values.Select(value => int.Parse(value, CultureInfo.InvariantCulture));
        }

        public static bool ContainsWhitespace(this string value)
        {
            return value.Any(char.IsWhiteSpace);
        }

        /// <summary>
        /// Runs the query on consecutive chunks of at most chunkSize items and concatenates the
        /// results, so a list longer than a query's parameter limit can be queried.
        /// </summary>
        public static IEnumerable<TResult> DoInChunks<TSource, TResult>(this IEnumerable<TSource> source, Func<IEnumerable<TSource>, IEnumerable<TResult>> chunkQuery, int chunkSize)
        {
            var items = source.ToArray();
            var result = new List<TResult>();
            for (int i = 0; i < items.Length; i += chunkSize)
            {
                result.AddRange(chunkQuery(items.Skip(i).Take(chunkSize).ToArray()));
            }
            return result;
        }

        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (T item in source)
            {
                action(item);
            }
        }
    }
}
