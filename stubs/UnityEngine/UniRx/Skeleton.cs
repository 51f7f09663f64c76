// Stand-in for UniRx, the reactive extensions for Unity.
namespace UniRx { }
namespace UniRx { public interface IObservable<T> { } }
