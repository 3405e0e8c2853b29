/*
 * Combines two sequences pairwise through a given function, lazily, producing one result per
 * position.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Extensions for the LINQ namespace.
/// </summary>
public static class LinqHelper
{

    public static IEnumerable<T> Zip<A, B, T>
                                        (
                                            this IEnumerable<A> seqA,
                                            IEnumerable<B> seqB,
                                            Func<A, B, T> func
                                        )
    {
        using (var iteratorA = seqA.GetEnumerator())
        using (var iteratorB = seqB.GetEnumerator())
        {
            // Stops at the shorter input, e.g. 3 and 5 items give 3 results; once A ends, B is not
            // advanced.
            while (iteratorA.MoveNext() && iteratorB.MoveNext())
                yield return func(iteratorA.Current, iteratorB.Current);
        }
    }

}
