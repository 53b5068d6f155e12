// Stand-in for the Spine runtime (Spine, Spine.Unity): plain data holders, nothing is drawn or animated.
// Every animation lasts 1 s; the skeleton remembers its skin so the player can show it.
using UnityEngine;
using UnityEngine.UI;

namespace Spine
{
    public class Animation
    {
        public Animation(string name, float duration) { Name = name; Duration = duration; }
        public string Name { get; }
        public float Duration { get; }
    }

    public class TrackEntry
    {
        public Animation Animation { get; internal set; }
        public bool Loop { get; internal set; }
    }

    public class AnimationState
    {
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            return new TrackEntry { Animation = new Animation(animationName, 1f), Loop = loop };
        }
    }

    public class Skin
    {
        public Skin(string name) { Name = name; }
        public string Name { get; }
    }

    public class SkeletonData
    {
        public Animation FindAnimation(string animationName) { return new Animation(animationName, 1f); }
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

    public class SkeletonGraphic : MaskableGraphic
    {
        public string startingAnimation;
        public bool startingLoop;
        private Skeleton m_Skeleton;
        private AnimationState m_State;
        public Skeleton Skeleton => m_Skeleton ??= new Skeleton();
        public AnimationState AnimationState => m_State ??= new AnimationState();
    }
}
