// Stand-in for the Spine runtime (Spine, Spine.Unity): plain data holders, nothing is drawn or animated.
// Every animation lasts 1 s; the skeleton remembers its skin so the player can show it.
using UnityEngine;
using UnityEngine.UI;

namespace Spine
{
    public class Animation
    {
        public float Duration { get; } = 1f;
    }

    public class TrackEntry { }

    public class AnimationState
    {
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) { return new TrackEntry(); }
    }

    public class Skin
    {
        public Skin(string name) { Name = name; }
        public string Name { get; }
    }

    public class SkeletonData
    {
        public Animation FindAnimation(string animationName) { return new Animation(); }
    }

    public class Skeleton
    {
        public SkeletonData Data { get; } = new SkeletonData();
        public Skin Skin { get; private set; }
        public void SetSkin(string skinName) { Skin = new Skin(skinName); }
        public void SetSlotsToSetupPose() { }
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimator : MonoBehaviour
    {
        private Skeleton m_Skeleton;
        public Skeleton skeleton => m_Skeleton ??= new Skeleton();
    }

    public class SkeletonGraphic : Graphic
    {
        public string startingAnimation;
        public bool startingLoop;
        private Skeleton m_Skeleton;
        private AnimationState m_State;
        public Skeleton Skeleton => m_Skeleton ??= new Skeleton();
        public AnimationState AnimationState => m_State ??= new AnimationState();
    }
}
