// Stand-in for DG.Tweening.TweenCallback and DG.Tweening.Core.DOGetter/DOSetter (DOTween): the delegates of callbacks and getters/setters.
namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate void TweenCallback<in T>(T value);
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}
