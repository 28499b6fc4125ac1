// Stand-in for DG.Tweening.TweenCallback (DOTween): the delegate of callbacks.
namespace DG.Tweening
{
    public delegate void TweenCallback();
}
