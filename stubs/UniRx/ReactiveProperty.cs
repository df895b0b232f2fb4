// Replacement for UniRx (Reactive Extensions for Unity): reactive properties and collections,
// MessageBroker, CompositeDisposable and Unit, on System.Reactive's subjects.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reactive.Subjects;
using UnityEngine;

namespace UniRx
{
    public struct Unit
    {
        public static readonly Unit Default = new Unit();
    }

    // a subscriber gets the current value at once; setting an equal value publishes nothing
    [Serializable]
    public class ReactiveProperty<T> : IObservable<T>, ISerializedValue, IDisposable
    {
        T value;
        // made from a source, it has no value to give until the source gives one
        bool hasValue;
        readonly Subject<T> publisher = new Subject<T>();
        IDisposable sourceConnection;

        public ReactiveProperty() : this(default(T)) { }

        public ReactiveProperty(T initialValue)
        {
            value = initialValue;
            hasValue = true;
        }

        public ReactiveProperty(IObservable<T> source)
        {
            sourceConnection = source.Subscribe(v => Value = v, e => publisher.OnError(e));
        }

        // made from a source, it stops taking the source's values
        public void Dispose() => sourceConnection?.Dispose();

        public T Value
        {
            get => value;
            set
            {
                if (hasValue && EqualityComparer<T>.Default.Equals(this.value, value)) return;
                hasValue = true;
                this.value = value;
                publisher.OnNext(value);
            }
        }

        object ISerializedValue.SerializedValue { get => value; set => Value = (T)value; }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (hasValue) observer.OnNext(value);
            return publisher.Subscribe(observer);
        }
    }

    [Serializable]
    public class IntReactiveProperty : ReactiveProperty<int>
    {
        public IntReactiveProperty() { }
        public IntReactiveProperty(int initialValue) : base(initialValue) { }
    }

    [Serializable]
    public class FloatReactiveProperty : ReactiveProperty<float>
    {
        public FloatReactiveProperty() { }
        public FloatReactiveProperty(float initialValue) : base(initialValue) { }
    }

    [Serializable]
    public class BoolReactiveProperty : ReactiveProperty<bool>
    {
        public BoolReactiveProperty() { }
        public BoolReactiveProperty(bool initialValue) : base(initialValue) { }
    }

    [Serializable]
    public class Vector2ReactiveProperty : ReactiveProperty<Vector2>
    {
        public Vector2ReactiveProperty() { }
        public Vector2ReactiveProperty(Vector2 initialValue) : base(initialValue) { }
    }

    [Serializable]
    public class Vector3ReactiveProperty : ReactiveProperty<Vector3>
    {
        public Vector3ReactiveProperty() { }
        public Vector3ReactiveProperty(Vector3 initialValue) : base(initialValue) { }
    }

    /// <summary>
    /// In this stub this is a plain Collection, unlike UniRx's ReactiveCollection, so it offers no
    /// ObserveAdd, ObserveRemove or other change streams.
    /// </summary>
    public class ReactiveCollection<T> : Collection<T> { }

    /// <summary>
    /// In this stub this is a plain Dictionary, unlike UniRx's ReactiveDictionary, so it offers no
    /// change streams either.
    /// </summary>
    public class ReactiveDictionary<TKey, TValue> : Dictionary<TKey, TValue> { }

    public class MessageBroker
    {
        public static readonly MessageBroker Default = new MessageBroker();
        readonly Dictionary<Type, object> subjects = new Dictionary<Type, object>();

        public void Publish<T>(T message) => Subject<T>().OnNext(message);

        public IObservable<T> Receive<T>() => Subject<T>();

        Subject<T> Subject<T>()
        {
            if (!subjects.TryGetValue(typeof(T), out object subject)) subjects[typeof(T)] = subject = new Subject<T>();
            return (Subject<T>)subject;
        }
    }

    public class CompositeDisposable : IDisposable
    {
        readonly List<IDisposable> items = new List<IDisposable>();
        bool disposed;

        public void Add(IDisposable item)
        {
            if (disposed) item.Dispose();
            else items.Add(item);
        }

        public void Clear()
        {
            IDisposable[] old = items.ToArray();
            items.Clear();
            foreach (IDisposable d in old) d.Dispose();
        }

        public void Dispose()
        {
            disposed = true;
            Clear();
        }
    }
}
