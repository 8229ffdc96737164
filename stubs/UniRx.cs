// Stand-in for UniRx: ReactiveProperty, Subscribe(onNext), AddTo(Component) and the frame-loop
// observables Observable.Timer / Interval / EveryUpdate. Timers count game time (Time.deltaTime)
// on the lead's frame loop through UnityEngine.EngineLoop.Timers.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    public class ReactiveProperty<T> : IObservable<T>
    {
        T value;
        readonly List<IObserver<T>> observers = new List<IObserver<T>>();

        public ReactiveProperty() { }
        public ReactiveProperty(T initialValue) { value = initialValue; }

        // Pushes to the subscribers only when the value really changes.
        public T Value
        {
            get => value;
            set
            {
                if (EqualityComparer<T>.Default.Equals(this.value, value)) return;
                this.value = value;
                foreach (var o in observers.ToArray())
                    if (observers.Contains(o)) o.OnNext(value);
            }
        }

        // Pushes the current value at once, then each change.
        public IDisposable Subscribe(IObserver<T> observer)
        {
            observers.Add(observer);
            observer.OnNext(value);
            return new ActionDisposable(() => observers.Remove(observer));
        }

        public override string ToString() => value == null ? "null" : value.ToString();
    }

    sealed class ActionDisposable : IDisposable
    {
        Action dispose;
        public ActionDisposable(Action dispose) { this.dispose = dispose; }
        public void Dispose()
        {
            var d = dispose;
            dispose = null;
            d?.Invoke();
        }
    }

    sealed class ActionObserver<T> : IObserver<T>
    {
        readonly Action<T> onNext;
        public ActionObserver(Action<T> onNext) { this.onNext = onNext; }
        public void OnNext(T value) => onNext(value);
        public void OnError(Exception error) => throw error;
        public void OnCompleted() { }
    }

    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
            => source.Subscribe(new ActionObserver<T>(onNext));
    }

    public static class DisposableExtensions
    {
        // Disposes the subscription when the component's GameObject is destroyed.
        public static T AddTo<T>(this T disposable, Component component) where T : IDisposable
        {
            if (component == null)
            {
                disposable.Dispose();
                return disposable;
            }
            var go = component.gameObject;
            var trigger = go.GetComponent<ObservableDestroyTrigger>();
            if (trigger == null) trigger = go.AddComponent<ObservableDestroyTrigger>();
            trigger.Add(disposable);
            return disposable;
        }
    }

    // Added by AddTo; disposes what was added when its GameObject is destroyed.
    public class ObservableDestroyTrigger : MonoBehaviour
    {
        List<IDisposable> disposables = new List<IDisposable>();
        bool disposedAll;

        public void Add(IDisposable disposable)
        {
            if (disposedAll) disposable.Dispose();
            else disposables.Add(disposable);
        }

        void OnDestroy()
        {
            disposedAll = true;
            var list = disposables.ToArray();
            disposables.Clear();
            foreach (var d in list) d.Dispose();
        }
    }

    public static class Observable
    {
        // Emits 0 once after dueTime of game time, then completes.
        public static IObservable<long> Timer(TimeSpan dueTime)
            => new FrameObservable(FrameTimer.Kind.Once, dueTime.TotalSeconds);

        // Emits 0, 1, 2... every period of game time.
        public static IObservable<long> Interval(TimeSpan period)
            => new FrameObservable(FrameTimer.Kind.Repeat, period.TotalSeconds);

        // Emits 0, 1, 2... once per frame.
        public static IObservable<long> EveryUpdate()
            => new FrameObservable(FrameTimer.Kind.EveryFrame, 0);
    }

    // Cold: each subscription starts its own timer.
    sealed class FrameObservable : IObservable<long>
    {
        readonly FrameTimer.Kind kind;
        readonly double seconds;
        public FrameObservable(FrameTimer.Kind kind, double seconds) { this.kind = kind; this.seconds = seconds; }
        public IDisposable Subscribe(IObserver<long> observer) => FrameTimer.Start(kind, seconds, observer);
    }

    sealed class FrameTimer : IDisposable
    {
        public enum Kind { Once, Repeat, EveryFrame }

        static readonly List<FrameTimer> active = new List<FrameTimer>();

        static FrameTimer()
        {
            EngineLoop.Timers += Tick;
            EngineLoop.Cleared += active.Clear;
        }

        readonly Kind kind;
        readonly double seconds;
        readonly IObserver<long> observer;
        readonly int startFrame;
        double elapsed;
        long count;
        bool disposed;

        FrameTimer(Kind kind, double seconds, IObserver<long> observer)
        {
            this.kind = kind;
            this.seconds = seconds;
            this.observer = observer;
            startFrame = Time.frameCount;
        }

        public static FrameTimer Start(Kind kind, double seconds, IObserver<long> observer)
        {
            var t = new FrameTimer(kind, seconds, observer);
            active.Add(t);
            return t;
        }

        public void Dispose()
        {
            if (disposed) return;
            disposed = true;
            active.Remove(this);
        }

        static void Tick()
        {
            float dt = Time.deltaTime;
            foreach (var t in active.ToArray())
                if (!t.disposed) t.Step(dt);
        }

        void Step(float dt)
        {
            // Time starts counting from the frame after the subscription.
            if (Time.frameCount == startFrame) return;
            switch (kind)
            {
                case Kind.EveryFrame:
                    observer.OnNext(count++);
                    break;
                case Kind.Once:
                    elapsed += dt;
                    if (elapsed >= seconds)
                    {
                        Dispose();
                        observer.OnNext(0);
                        observer.OnCompleted();
                    }
                    break;
                case Kind.Repeat:
                    elapsed += dt;
                    if (seconds <= 0)
                    {
                        observer.OnNext(count++);
                        break;
                    }
                    while (!disposed && elapsed >= seconds)
                    {
                        elapsed -= seconds;
                        observer.OnNext(count++);
                    }
                    break;
            }
        }
    }
}
