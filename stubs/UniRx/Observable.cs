// Replacement for UniRx (Reactive Extensions for Unity): the factories and operators that the game
// calls, handed on to System.Reactive. Time runs on the engine stand-in's game clock and frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static class Observable
    {
        public static IObservable<long> Timer(TimeSpan dueTime) => Rx.Timer(dueTime, GameClock.scheduler);
        public static IObservable<long> Interval(TimeSpan period) => Rx.Interval(period, GameClock.scheduler);
        public static IObservable<T> Return<T>(T value) => Rx.Return(value);

        public static IObservable<long> EveryUpdate() => Frames(false);
        public static IObservable<long> EveryFixedUpdate() => Frames(true);

        static IObservable<long> Frames(bool fixedStep) => Rx.Create<long>(o =>
        {
            long count = 0;
            Action tick = () => o.OnNext(count++);
            if (fixedStep) EngineLoop.fixedUpdate += tick;
            else EngineLoop.update += tick;
            return Disposable.Create(() =>
            {
                if (fixedStep) EngineLoop.fixedUpdate -= tick;
                else EngineLoop.update -= tick;
            });
        });

        public static IObservable<long> TimerFrame(int dueTimeFrameCount) =>
            EveryUpdate().Skip(Math.Max(dueTimeFrameCount, 1) - 1).Take(1).Select(_ => 0L);

        public static IObservable<long> IntervalFrame(int intervalFrameCount) =>
            EveryUpdate().Where(n => (n + 1) % intervalFrameCount == 0).Select(n => (n + 1) / intervalFrameCount - 1);

        public static IObservable<Unit> FromCoroutine(Func<IEnumerator> coroutine) => Rx.Create<Unit>(o =>
            EngineLoop.StartRoutine(Run(coroutine(), o)));

        static IEnumerator Run(IEnumerator body, IObserver<Unit> o)
        {
            while (body.MoveNext()) yield return body.Current;
            o.OnNext(Unit.Default);
            o.OnCompleted();
        }

        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) => Rx.Where(source, predicate);
        public static IObservable<R> Select<T, R>(this IObservable<T> source, Func<T, R> selector) => Rx.Select(source, selector);
        public static IObservable<R> SelectMany<T, R>(this IObservable<T> source, Func<T, IObservable<R>> selector) => Rx.SelectMany(source, selector);
        public static IObservable<Unit> SelectMany<T>(this IObservable<T> source, Func<IEnumerator> coroutine) => source.SelectMany(_ => FromCoroutine(coroutine));
        public static IObservable<Unit> SelectMany<T>(this IObservable<T> source, IEnumerator coroutine) => source.SelectMany(() => coroutine);
        // the first value only, even when passing it on brings another (as UniRx's First)
        public static IObservable<T> First<T>(this IObservable<T> source) => Rx.FirstAsync(Rx.Take(source, 1));
        public static IObservable<T> Last<T>(this IObservable<T> source) => Rx.LastAsync(source);
        public static IObservable<T> Skip<T>(this IObservable<T> source, int count) => Rx.Skip(source, count);
        public static IObservable<T> Take<T>(this IObservable<T> source, int count) => Rx.Take(source, count);
        public static IObservable<T> TakeWhile<T>(this IObservable<T> source, Func<T, bool> predicate) => Rx.TakeWhile(source, predicate);
        public static IObservable<T> TakeUntil<T, TOther>(this IObservable<T> source, IObservable<TOther> other) => Rx.TakeUntil(source, other);
        public static IObservable<R> Zip<T, U, R>(this IObservable<T> left, IObservable<U> right, Func<T, U, R> selector) => Rx.Zip(left, right, selector);
        public static IObservable<R> CombineLatest<T, U, R>(this IObservable<T> left, IObservable<U> right, Func<T, U, R> selector) => Rx.CombineLatest(left, right, selector);
        public static IObservable<T> DistinctUntilChanged<T>(this IObservable<T> source) => Rx.DistinctUntilChanged(source);
        public static IObservable<T> Delay<T>(this IObservable<T> source, TimeSpan dueTime) => Rx.Delay(source, dueTime, GameClock.scheduler);
        public static IObservable<T> DelayFrame<T>(this IObservable<T> source, int frameCount) => source.SelectMany(x => TimerFrame(frameCount).Select(_ => x));

        // the first value goes through, then none until dueTime of game time has passed
        public static IObservable<T> ThrottleFirst<T>(this IObservable<T> source, TimeSpan dueTime) => Rx.Defer(() =>
        {
            float open = float.MinValue;
            return source.Where(_ =>
            {
                if (Time.time < open) return false;
                open = Time.time + (float)dueTime.TotalSeconds;
                return true;
            });
        });

        public static ReactiveProperty<T> ToReactiveProperty<T>(this IObservable<T> source) => new ReactiveProperty<T>(source);

        public static IDisposable Subscribe<T>(this IObservable<T> source) => System.ObservableExtensions.Subscribe(source);
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) => System.ObservableExtensions.Subscribe(source, onNext);
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError) => System.ObservableExtensions.Subscribe(source, onNext, onError);

        public static T AddTo<T>(this T disposable, CompositeDisposable container) where T : IDisposable
        {
            container.Add(disposable);
            return disposable;
        }

        public static IDisposable AddTo(this IDisposable disposable, Component component) => disposable.AddTo(component.gameObject);

        // disposed when the object is destroyed
        public static IDisposable AddTo(this IDisposable disposable, GameObject gameObject)
        {
            // This stub has no null check: UniRx's AddTo disposes the subscription at once when
            // the GameObject is null.
            Triggers.ObservableTriggerExtensions.Message(gameObject, "OnDestroy").Subscribe(_ => disposable.Dispose());
            return disposable;
        }

        public static IObservable<T> TakeUntilDestroy<T>(this IObservable<T> source, Component target) =>
            source.TakeUntil(Triggers.ObservableTriggerExtensions.Message(target.gameObject, "OnDestroy"));

        public static IObservable<T> TakeUntilDisable<T>(this IObservable<T> source, Component target) =>
            source.TakeUntil(Triggers.ObservableTriggerExtensions.Message(target.gameObject, "OnDisable", "OnDestroy"));

        public static IObservable<AsyncOperation> ToObservable(this AsyncOperation operation) => Rx.Create<AsyncOperation>(o =>
        {
            Action<AsyncOperation> done = op =>
            {
                o.OnNext(op);
                o.OnCompleted();
            };
            if (operation.isDone) done(operation);
            else operation.completed += done;
            return Disposable.Create(() => operation.completed -= done);
        });

        // the current value at once, then a changed value once a frame; completes when the target is destroyed
        public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty>(this TSource source, Func<TSource, TProperty> propertySelector)
            where TSource : class => Rx.Create<TProperty>(o =>
        {
            bool Gone() => source is UnityEngine.Object u && !u;
            if (Gone())
            {
                o.OnCompleted();
                return Disposable.Empty;
            }
            TProperty last = propertySelector(source);
            o.OnNext(last);
            return EveryUpdate().Subscribe(_ =>
            {
                if (Gone())
                {
                    o.OnCompleted();
                    return;
                }
                TProperty value = propertySelector(source);
                if (EqualityComparer<TProperty>.Default.Equals(value, last)) return;
                last = value;
                o.OnNext(value);
            });
        });
    }
}
