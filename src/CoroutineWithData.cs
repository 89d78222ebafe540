/*
 * Extension that wraps a routine in a coroutine that steps it by hand, records each yielded value
 * and catches any exception the routine throws. After the returned Routine's coroutine has been
 * awaited, Value returns the last yielded value cast to T, or rethrows the recorded exception.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 带返回值的协程：this.StartCoroutine&lt;T&gt;(routine)，等待 .coroutine 后由 .Value 取协程最后 yield 的值。
/// </summary>
public static class CoroutineWithData
{
    public class Routine<T>
    {
        public Coroutine coroutine;
        object mLast;
        Exception mError;

        public T Value
        {
            get
            {
                if (mError != null)
                    throw mError;
                // If the routine never yielded, mLast is null, and casting it to a value type T
                // throws.
                return (T)mLast;
            }
        }

        internal IEnumerator Run(IEnumerator routine)
        {
            while (true)
            {
                try
                {
                    if (!routine.MoveNext())
                        yield break;
                }
                catch (Exception e)
                {
                    // An exception ends only this wrapper instead of the caller's coroutine; Value
                    // rethrows it later.
                    mError = e;
                    yield break;
                }
                mLast = routine.Current;
                yield return mLast;
            }
        }
    }

    public static Routine<T> StartCoroutine<T>(this MonoBehaviour owner, IEnumerator routine)
    {
        Routine<T> result = new Routine<T>();
        result.coroutine = owner.StartCoroutine(result.Run(routine));
        return result;
    }
}
