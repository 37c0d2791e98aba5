/*
 * Adds an All overload for key-value sequences that hands key and value to the predicate as
 * separate arguments; it is true for an empty sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Com.Lego.Flipper.Windows.Util
{
    public static class IEnumerableExtensions
    {
        public static bool All<K, V>(this IEnumerable<KeyValuePair<K, V>> self, Func<K, V, bool> predicate)
        {
            return self.All(kvp => predicate(kvp.Key, kvp.Value));
        }
    }
}
