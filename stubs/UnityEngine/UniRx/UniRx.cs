// Stand-in for UniRx, the reactive extensions for Unity: its own IObservable, the operators the scripts use
// (handed on to System.Reactive) and ObservableWWW over the engine's WWW (answers arrive on the frame loop).
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    /// <summary>
    /// Wraps the System.Reactive operators in UniRx's own IObservable. ObservableWWW sends a new
    /// WWW for each subscription, and its Completed gives one text value and completion, or a
    /// WWWErrorException.
    /// </summary>
    public interface IObservable<T> : System.IObservable<T>
    {
    }

    sealed class Wrapped<T> : IObservable<T>
    {
        readonly System.IObservable<T> m_inner;

        internal Wrapped(System.IObservable<T> inner)
        {
            m_inner = inner;
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            return m_inner.Subscribe(observer);
        }
    }

    public static class Observable
    {
        static IObservable<T> Wrap<T>(System.IObservable<T> inner)
        {
            return new Wrapped<T>(inner);
        }

        public static IObservable<TR> Select<T, TR>(this IObservable<T> source, Func<T, TR> selector)
        {
            return Wrap(Rx.Select(source, selector));
        }

        public static IObservable<T> Do<T>(this IObservable<T> source, Action<T> onNext)
        {
            return Wrap(Rx.Do(source, onNext));
        }

        public static IObservable<T> Catch<T, TException>(this IObservable<T> source, Func<TException, IObservable<T>> handler) where TException : Exception
        {
            return Wrap(Rx.Catch<T, TException>(source, e => handler(e)));
        }

        public static IObservable<T> Retry<T>(this IObservable<T> source, int retryCount)
        {
            return Wrap(Rx.Retry(source, retryCount));
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
        {
            return ObservableExtensions.Subscribe(source, onNext);
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError, Action onCompleted)
        {
            return ObservableExtensions.Subscribe(source, onNext, onError, onCompleted);
        }
    }

    public class WWWErrorException : Exception
    {
        public WWWErrorException(WWW www) : base(www.error)
        {
            RawErrorMessage = www.error;
            Text = www.text;
        }

        public string RawErrorMessage { get; private set; }
        public string Text { get; private set; }
    }

    public static class ObservableWWW
    {
        public static IObservable<string> Get(string url, Dictionary<string, string> headers = null)
        {
            return Fetch(() => new WWW(url, null, headers));
        }

        public static IObservable<string> Post(string url, byte[] postData, Dictionary<string, string> headers)
        {
            return Fetch(() => new WWW(url, postData, headers));
        }

        // Cold: each subscription (and so each retry) sends the request again.
        static IObservable<string> Fetch(Func<WWW> send)
        {
            return new Wrapped<string>(Rx.Create<string>(observer =>
            {
                bool disposed = false;
                WWW www = send();
                www.Completed += () =>
                {
                    if (disposed)
                    {
                        return;
                    }
                    if (www.error != null)
                    {
                        observer.OnError(new WWWErrorException(www));
                        return;
                    }
                    observer.OnNext(www.text);
                    observer.OnCompleted();
                };
                return () => disposed = true;
            }));
        }
    }
}
