// Stand-in for the Spine animation runtime (Spine, Spine.Unity): a blank skeleton whose animations
// last no time, so an entry queued with AddAnimation starts on the next frame.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class Animation
    {
        public string name;
    }

    public class TrackEntry
    {
        public Animation Animation { get; internal set; }
    }

    public class AnimationStateData
    {
        public float defaultMix;
    }

    public class AnimationState
    {
        private readonly Queue<TrackEntry> _queue = new Queue<TrackEntry>();

        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        public event TrackEntryDelegate Start;

        public float TimeScale { get; set; } = 1;
        public AnimationStateData Data { get; } = new AnimationStateData();

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            _queue.Clear();
            return Begin(new TrackEntry { Animation = new Animation { name = animationName } });
        }

        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            var entry = new TrackEntry { Animation = new Animation { name = animationName } };
            _queue.Enqueue(entry);
            return entry;
        }

        /// <summary>
        /// The current entry has ended by the next frame, so the next queued one starts.
        /// </summary>
        internal void Update()
        {
            if (_queue.Count > 0)
            {
                Begin(_queue.Dequeue());
            }
        }

        private TrackEntry Begin(TrackEntry entry)
        {
            Start?.Invoke(entry);
            return entry;
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        public AnimationState state { get; } = new AnimationState();

        private void Update()
        {
            state.Update();
        }
    }
}
