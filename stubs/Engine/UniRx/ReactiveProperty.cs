// Stand-in for UniRx's ReactiveProperty<T>, ReadOnlyReactiveProperty<T>, their interfaces and
// ReactivePropertyExtensions. A property holds a value, sends it to each new subscriber at once,
// then sends each change; setting an equal value sends nothing. A read-only property follows a
// source stream and has no value until the source gives one.
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;

namespace UniRx
{
    /// <summary>
    /// This interface declares only Value in this stub, unlike UniRx, whose
    /// IReadOnlyReactiveProperty also has HasValue.
    /// </summary>
    public interface IReadOnlyReactiveProperty<T> : IObservable<T>
    {
        T Value { get; }
    }

    /// <summary>The observers of a property, called in subscription order; safe to change while notifying.</summary>
    internal sealed class ObserverList<T>
    {
        private IObserver<T>[] observers = Array.Empty<IObserver<T>>();

        public IDisposable Add(IObserver<T> observer)
        {
            lock (this) observers = [.. observers, observer];
            return Disposable.Create(() =>
            {
                lock (this) observers = Array.FindAll(observers, o => !ReferenceEquals(o, observer));
            });
        }

        public void OnNext(T value)
        {
            foreach (var o in observers) o.OnNext(value);
        }

        public void OnError(Exception error)
        {
            foreach (var o in Take()) o.OnError(error);
        }

        public void OnCompleted()
        {
            foreach (var o in Take()) o.OnCompleted();
        }

        private IObserver<T>[] Take()
        {
            lock (this)
            {
                var all = observers;
                observers = Array.Empty<IObserver<T>>();
                return all;
            }
        }
    }

    /// <summary>
    /// This stub has no SetValueAndForceNotify and no IReactiveProperty interface, unlike UniRx, so
    /// an equal value can never be forced out to subscribers.
    /// </summary>
    public class ReactiveProperty<T> : IReadOnlyReactiveProperty<T>, IDisposable
    {
        private readonly ObserverList<T> observers = new ObserverList<T>();
        private T value;
        private bool isDisposed;

        public ReactiveProperty() : this(default(T))
        {
        }

        public ReactiveProperty(T initialValue)
        {
            value = initialValue;
        }

        public T Value
        {
            get => value;
            set
            {
                if (EqualityComparer<T>.Default.Equals(this.value, value)) return;
                this.value = value;
                if (!isDisposed) observers.OnNext(value);
            }
        }

        /// <summary>Always true: a ReactiveProperty starts with a value (default(T) when none is given).</summary>
        public bool HasValue => true;

        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (isDisposed)
            {
                observer.OnCompleted();
                return Disposable.Empty;
            }
            observer.OnNext(value);
            return observers.Add(observer);
        }

        public void Dispose()
        {
            if (isDisposed) return;
            isDisposed = true;
            observers.OnCompleted();
        }

        public override string ToString() => value == null ? "(null)" : value.ToString();
    }

    public class ReadOnlyReactiveProperty<T> : IReadOnlyReactiveProperty<T>, IDisposable
    {
        private readonly ObserverList<T> observers = new ObserverList<T>();
        private readonly bool distinctUntilChanged;
        private readonly IDisposable sourceSubscription;
        private T latestValue;
        private bool hasValue;
        private bool isSourceCompleted;
        private Exception lastError;
        private bool isDisposed;

        public ReadOnlyReactiveProperty(IObservable<T> source) : this(source, true)
        {
        }

        /// <param name="distinctUntilChanged">false: every source value is sent, equal ones too.</param>
        public ReadOnlyReactiveProperty(IObservable<T> source, bool distinctUntilChanged)
        {
            this.distinctUntilChanged = distinctUntilChanged;
            sourceSubscription = source.Subscribe(OnSourceNext, OnSourceError, OnSourceCompleted);
        }

        public T Value => latestValue;

        private void OnSourceNext(T next)
        {
            if (isDisposed) return;
            if (distinctUntilChanged && hasValue && EqualityComparer<T>.Default.Equals(latestValue, next)) return;
            hasValue = true;
            latestValue = next;
            observers.OnNext(next);
        }

        private void OnSourceError(Exception error)
        {
            lastError = error;
            observers.OnError(error);
        }

        private void OnSourceCompleted()
        {
            isSourceCompleted = true;
            observers.OnCompleted();
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (isDisposed)
            {
                observer.OnCompleted();
                return Disposable.Empty;
            }
            if (lastError != null)
            {
                observer.OnError(lastError);
                return Disposable.Empty;
            }
            if (hasValue) observer.OnNext(latestValue);
            if (isSourceCompleted)
            {
                observer.OnCompleted();
                return Disposable.Empty;
            }
            return observers.Add(observer);
        }

        public void Dispose()
        {
            if (isDisposed) return;
            isDisposed = true;
            sourceSubscription?.Dispose();
            observers.OnCompleted();
        }

        public override string ToString() => latestValue == null ? "(null)" : latestValue.ToString();
    }

    public static class ReactivePropertyExtensions
    {
        /// <summary>A property that follows the source (UniRx 7 returns it read-only).</summary>
        public static IReadOnlyReactiveProperty<T> ToReactiveProperty<T>(this IObservable<T> source) =>
            new ReadOnlyReactiveProperty<T>(source);

        public static ReadOnlyReactiveProperty<T> ToReadOnlyReactiveProperty<T>(this IObservable<T> source) =>
            new ReadOnlyReactiveProperty<T>(source);

        /// <summary>Like ToReadOnlyReactiveProperty, but every source value is sent, equal ones too.</summary>
        public static ReadOnlyReactiveProperty<T> ToSequentialReadOnlyReactiveProperty<T>(this IObservable<T> source) =>
            new ReadOnlyReactiveProperty<T>(source, false);
    }
}
