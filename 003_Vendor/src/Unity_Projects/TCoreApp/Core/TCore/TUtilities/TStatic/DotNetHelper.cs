/*
 * Null-or-empty checks for arrays and any IEnumerable, and a float extension that forwards to
 * MathHelper's approximate comparison. The generic check uses Count where the collection offers it
 * and enumerates only as a last resort.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace NordaVan.TCore.TUtilities.TStatic
{
    public static class DotNetHelper
    {
        #region Collections

        /// <summary>
        /// Null or zero-length both count as empty.
        /// </summary>
        public static bool NullOrEmpty<T>(this T[] array)
        {
            return array == null || array.Length == 0;
        }

        // Arrays, lists, dictionaries, queues, stacks, sets
        public static bool NullOrEmptyGeneric<T>(this IEnumerable<T> collection)
        {
            if (collection == null)
            {
                return true;
            }

            // Lists, dictionaries, queues, stacks and sets answer through Count without being
            // enumerated.
            ICollection<T> collectionGeneric = collection as ICollection<T>;
            if (collectionGeneric != null)
            {
                return collectionGeneric.Count == 0;
            }

            // Covers collections that implement only the non-generic interface.
            ICollection collectionNonGeneric = collection as ICollection;
            if (collectionNonGeneric != null)
            {
                return collectionNonGeneric.Count == 0;
            }

            // Fallback for lazy sequences: runs at most up to the first element, and the
            // enumerator is disposed.
            using (IEnumerator<T> enumerator = collection.GetEnumerator())
            {
                return !enumerator.MoveNext();
            }
        }

        #endregion

        #region Values

        // MathHelper's comparison, callable on the value
        public static bool ValueIsApproximately(this float value, float targetValue, float epsilon = 0.001f)
        {
            // Passes the arguments unchanged, e.g. 1.0005f.ValueIsApproximately(1f) uses the
            // default epsilon 0.001.
            return MathHelper.ValueIsApproximately(value, targetValue, epsilon);
        }

        #endregion
    }
}
