/*
 * Makes the NGUI alpha tween also fade every SkeletonAnimation under this object, since Spine
 * skeletons are not faded by the base tween. Play collects the child skeletons after starting the
 * base tween, and each update writes the tweened alpha into each skeleton.
 */
using UnityEngine;
using DG.Tweening;
using DarkTonic.MasterAudio;
using Spine.Unity;

[AddComponentMenu("NGUI/Tween/Tween Alpha Spine")]
public class TweenAlphaSpine : TweenAlpha
{
    private SkeletonAnimation[] _arrSpineAnimations;

    public void RefreshSpineAnimations()
    {
        _arrSpineAnimations = GetComponentsInChildren<SkeletonAnimation>();
    }

    public override void Play(bool forward)
    {
        base.Play(forward);
        // Skeletons are collected again on each Play, so any added since the last Play are picked
        // up.
        RefreshSpineAnimations();
    }
    
    protected override void OnUpdate(float factor, bool isFinished)
    {
        base.OnUpdate(factor, isFinished);

        // The array stays null until Play or RefreshSpineAnimations runs; destroyed skeletons in
        // it are skipped below.
        if (_arrSpineAnimations == null)
        {
            return;
        }

        foreach (var anima in _arrSpineAnimations)
        {
            if (anima)
            {
                // Skeleton alpha takes the base tween's alpha (from to to), not the raw factor.
                anima.skeleton.A = value;
            }
        }
    }
}
