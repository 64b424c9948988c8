/*
 * Serves as the base for operations that report through a UniRx Subject. Subclasses do their work
 * in Process and call RaiseOnSuccess, RaiseOnFail or RaiseOnNext, while callers observe the
 * results through Subscribe.
 */
using System;
using UniRx;

namespace GameAssets.Scripts.Network
{
    public abstract class NetworkOperation<T> : IObservable<T>, IDisposable
    {
        private Subject<T> requestSubject = new Subject<T>();

        public abstract void Process();

        /// <summary>
        /// Subscribe before calling Process, because a Subject does not replay values that were
        /// emitted earlier.
        /// </summary>
        public IDisposable Subscribe(IObserver<T> observer)
        {
            return requestSubject.Subscribe(observer);
        }

        protected void RaiseOnSuccess(T data)
        {
            requestSubject.OnNext(data);
            requestSubject.OnCompleted();
        }

        protected void RaiseOnFail(Exception e)
        {
            requestSubject.OnError(e);
            requestSubject.OnCompleted();
        }

        protected void RaiseOnNext(T data)
        {
            requestSubject.OnNext(data);
        }

        public void Dispose()
        {
            requestSubject?.Dispose();
        }
    }
}
