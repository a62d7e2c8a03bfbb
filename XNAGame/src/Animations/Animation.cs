/*
 * Keeps an ordered list of frames, each paired with an integer count, that can be built and edited
 * by index. Add, insert, edit and remove write to the list; GetAnimationFrame and
 * GetNumberOfFrames let a player step through it.
 */
using System.Collections.Generic;

namespace XNAGame.Animations
{
    /// <summary>
    /// Pairs a Frame with the integer count supplied for it. Being a struct, it is copied when
    /// stored in the list or returned.
    /// </summary>
    public struct AnimationFrame
    {
        public Frame frame;
        public int numFrames;

        public AnimationFrame(Frame newFrame, int  newNumFrames)
        {
            frame = newFrame;
            numFrames = newNumFrames;
        }
    }

    /// <summary>
    /// Index arguments go straight to List, so an index outside 0..Count-1 throws (Insert also
    /// accepts Count) instead of being clamped.
    /// </summary>
    public class Animation
    {
        protected List<AnimationFrame> mFrames;

        public Animation()
        {
            mFrames = new List<AnimationFrame>();
        }

        public void AddFrame(Frame frame, int numFrames)
        {
            mFrames.Add(new AnimationFrame(frame, numFrames));
        }

        public void InsertFrame(Frame frame, int index, int numFrames)
        {
            mFrames.Insert(index, new AnimationFrame(frame, numFrames));
        }

        public void EditFrame(Frame frame, int index, int numFrames)
        {
            mFrames[index] = new AnimationFrame(frame, numFrames);
        }

        public void RemoveFrame(int index)
        {
            mFrames.RemoveAt(index);
        }

        /// <summary>
        /// Builds a new AnimationFrame from the stored fields, so changing the returned value does
        /// not change the stored entry.
        /// </summary>
        public AnimationFrame GetAnimationFrame(int index)
        {
            AnimationFrame temp = new AnimationFrame();
            temp.frame = mFrames[index].frame;
            temp.numFrames = mFrames[index].numFrames;
            return temp;
        }

        public int GetNumberOfFrames()
        {
            return mFrames.Count;
        }
    }
}
