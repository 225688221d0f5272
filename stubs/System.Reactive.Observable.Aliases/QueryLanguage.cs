// Replacement for the System.Reactive.Observable.Aliases package (not served): Map and Filter, the
// alias names of Rx's Select and Where, handing on to System.Reactive. Called members only.
using System;
using System.Reactive.Linq;

namespace System.Reactive.Observable.Aliases
{
    public static class QueryLanguage
    {
        public static IObservable<TResult> Map<TSource, TResult>(this IObservable<TSource> source, Func<TSource, TResult> selector)
        {
            return System.Reactive.Linq.Observable.Select(source, selector);
        }

        public static IObservable<TSource> Filter<TSource>(this IObservable<TSource> source, Func<TSource, bool> predicate)
        {
            return System.Reactive.Linq.Observable.Where(source, predicate);
        }
    }
}
