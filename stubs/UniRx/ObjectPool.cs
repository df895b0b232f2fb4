// Replacement for UniRx (Reactive Extensions for Unity): UniRx.Toolkit.ObjectPool.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx.Toolkit
{
    public abstract class ObjectPool<T> where T : Component
    {
        readonly Queue<T> q = new Queue<T>();

        protected abstract T CreateInstance();

        protected virtual void OnBeforeRent(T instance) { instance.gameObject.SetActive(true); }

        protected virtual void OnBeforeReturn(T instance) { instance.gameObject.SetActive(false); }

        // a returned instance if there is one, else a new one
        public T Rent()
        {
            T instance = q.Count > 0 ? q.Dequeue() : CreateInstance();
            OnBeforeRent(instance);
            return instance;
        }

        public void Return(T instance)
        {
            OnBeforeReturn(instance);
            q.Enqueue(instance);
        }

        // up to threshold new instances a frame, until preloadCount wait in the pool
        public IObservable<Unit> PreloadAsync(int preloadCount, int threshold) => Observable.FromCoroutine(() => Preload(preloadCount, threshold));

        IEnumerator Preload(int preloadCount, int threshold)
        {
            while (q.Count < preloadCount)
            {
                for (int i = 0; i < threshold && q.Count < preloadCount; i++) Return(CreateInstance());
                yield return null;
            }
        }
    }
}
