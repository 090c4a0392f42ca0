// Stand-in for UniRx, the reactive extensions for the engine (namespaces UniRx and UniRx.Triggers):
// Subject, Subscribe with an action, Where, a button's click stream and the pointer triggers, on
// System.IObservable<T>.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UniRx
{
    public struct Unit
    {
        public static readonly Unit Default = new Unit();
    }

    public class Subject<T> : IObservable<T>, IObserver<T>
    {
        private readonly List<IObserver<T>> observers = new List<IObserver<T>>();

        public void OnNext(T value)
        {
            foreach (var o in observers.ToArray()) o.OnNext(value);
        }
        public void OnError(Exception error)
        {
            foreach (var o in observers.ToArray()) o.OnError(error);
        }
        public void OnCompleted()
        {
            foreach (var o in observers.ToArray()) o.OnCompleted();
            // After completion this stub only drops its observers, so later subscribers still get
            // values; UniRx's completed Subject instead completes new observers and ignores
            // OnNext.
            observers.Clear();
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            observers.Add(observer);
            return new Subscription(() => observers.Remove(observer));
        }
    }

    internal class Subscription : IDisposable
    {
        private Action dispose;
        public Subscription(Action dispose) { this.dispose = dispose; }
        public void Dispose()
        {
            if (dispose != null) dispose();
            dispose = null;
        }
    }

    internal class ActionObserver<T> : IObserver<T>
    {
        private readonly Action<T> onNext;
        public ActionObserver(Action<T> onNext) { this.onNext = onNext; }
        public void OnNext(T value) { onNext(value); }
        public void OnError(Exception error) { throw error; }
        public void OnCompleted() { }
    }

    internal class WhereObservable<T> : IObservable<T>
    {
        private readonly IObservable<T> source;
        private readonly Func<T, bool> predicate;
        public WhereObservable(IObservable<T> source, Func<T, bool> predicate) { this.source = source; this.predicate = predicate; }
        public IDisposable Subscribe(IObserver<T> observer)
        {
            // Unlike UniRx's Where, this stub does not pass on the source's errors or completion.
            return source.Subscribe(new ActionObserver<T>(x => { if (predicate(x)) observer.OnNext(x); }));
        }
    }

    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
        {
            return source.Subscribe(new ActionObserver<T>(onNext));
        }
    }

    public static class Observable
    {
        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate)
        {
            return new WhereObservable<T>(source, predicate);
        }
    }

    public static class UnityUIComponentExtensions
    {
        public static IObservable<Unit> OnClickAsObservable(this Button button)
        {
            var sbj = new Subject<Unit>();
            // The handler is added on this call and never removed; UniRx adds the listener on
            // Subscribe and removes it on Dispose.
            button.clicked += () => sbj.OnNext(Unit.Default);
            return sbj;
        }
    }
}

namespace UniRx.Triggers
{
    /// <summary>
    /// Added to a GameObject on first use; it turns the pointer events that reach the object into
    /// streams.
    /// </summary>
    public class ObservablePointerTrigger : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler, IDropHandler
    {
        internal readonly Subject<PointerEventData> click = new Subject<PointerEventData>();
        internal readonly Subject<PointerEventData> enter = new Subject<PointerEventData>();
        internal readonly Subject<PointerEventData> exit = new Subject<PointerEventData>();
        internal readonly Subject<PointerEventData> drop = new Subject<PointerEventData>();

        public void OnPointerClick(PointerEventData ped) { click.OnNext(ped); }
        public void OnPointerEnter(PointerEventData ped) { enter.OnNext(ped); }
        public void OnPointerExit(PointerEventData ped) { exit.OnNext(ped); }
        public void OnDrop(PointerEventData ped) { drop.OnNext(ped); }
    }

    public static class ObservableTriggerExtensions
    {
        private static ObservablePointerTrigger tGetTrigger(Component c)
        {
            // Here one component serves all four streams, while UniRx adds a separate trigger
            // component for each event.
            return c.GetComponent<ObservablePointerTrigger>() ?? c.gameObject.AddComponent<ObservablePointerTrigger>();
        }

        public static IObservable<PointerEventData> OnPointerClickAsObservable(this Component c) { return tGetTrigger(c).click; }
        public static IObservable<PointerEventData> OnPointerEnterAsObservable(this Component c) { return tGetTrigger(c).enter; }
        public static IObservable<PointerEventData> OnPointerExitAsObservable(this Component c) { return tGetTrigger(c).exit; }
        public static IObservable<PointerEventData> OnDropAsObservable(this Component c) { return tGetTrigger(c).drop; }
    }
}
