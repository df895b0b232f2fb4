// Replacement for UniRx (Reactive Extensions for Unity): UniRx.Triggers, raised from the engine
// stand-in's messages to a GameObject; each completes when the object is destroyed.
using System;
using System.Linq;
using System.Reactive.Disposables;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx.Triggers
{
    public abstract class ObservableTriggerBase : MonoBehaviour
    {
        private void OnDestroy() { RaiseOnCompletedOnDestroy(); }
        protected abstract void RaiseOnCompletedOnDestroy();
    }

    public static class ObservableTriggerExtensions
    {
        internal static IObservable<object> Message(GameObject go, params string[] names) => Rx.Create<object>(o =>
        {
            if (!go)
            {
                if (names.Contains("OnDestroy")) o.OnNext(null);
                o.OnCompleted();
                return Disposable.Empty;
            }
            Action<string, object> handler = (msg, arg) =>
            {
                if (names.Contains(msg)) o.OnNext(arg);
                if (msg == "OnDestroy") o.OnCompleted();
            };
            go.message += handler;
            return Disposable.Create(() => go.message -= handler);
        });

        public static IObservable<Collision2D> OnCollisionEnter2DAsObservable(this GameObject go) => Message(go, "OnCollisionEnter2D").Select(a => (Collision2D)a);
        public static IObservable<Collider2D> OnTriggerEnter2DAsObservable(this GameObject go) => Message(go, "OnTriggerEnter2D").Select(a => (Collider2D)a);
        public static IObservable<Collider2D> OnTriggerExit2DAsObservable(this GameObject go) => Message(go, "OnTriggerExit2D").Select(a => (Collider2D)a);
        public static IObservable<Unit> OnEnableAsObservable(this GameObject go) => Message(go, "OnEnable").Select(_ => Unit.Default);
        public static IObservable<Unit> OnDisableAsObservable(this GameObject go) => Message(go, "OnDisable").Select(_ => Unit.Default);

        /// <summary>
        /// A null component throws here, while UniRx returns an empty observable when the component
        /// or its object is null.
        /// </summary>
        public static IObservable<Collision2D> OnCollisionEnter2DAsObservable(this Component c) => c.gameObject.OnCollisionEnter2DAsObservable();
        public static IObservable<Collider2D> OnTriggerEnter2DAsObservable(this Component c) => c.gameObject.OnTriggerEnter2DAsObservable();
        public static IObservable<Collider2D> OnTriggerExit2DAsObservable(this Component c) => c.gameObject.OnTriggerExit2DAsObservable();
        public static IObservable<Unit> OnEnableAsObservable(this Component c) => c.gameObject.OnEnableAsObservable();
        public static IObservable<Unit> OnDisableAsObservable(this Component c) => c.gameObject.OnDisableAsObservable();
    }
}
