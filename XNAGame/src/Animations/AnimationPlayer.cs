using System;

namespace XNAGame.Animations
{
    public class AnimationPlayer
    {
        //current anim being plaerd
        Animation RootAnimation;

        protected int mFrameCounter; //how long the current frame has been displayed for

        protected int mFrameIndex; //the current frame count for the animation
        protected AnimationFrame mCurrFrame; //the current frame for the animation

        protected bool mIsFinished; //set when nonlooped animations complete
        protected bool mIsLooped;
        Random Rand = new Random();



        //sets various data for a animation to be played
        public void StartAnimation(bool isLooped,Animation rootAnimation)
        {
            mFrameCounter = 0;
            mFrameIndex = 0;

            // The first frame is shown right away, so an animation needs at least one frame.
            mCurrFrame = rootAnimation.GetAnimationFrame( 0 );
            mIsFinished = false;
            mIsLooped = isLooped;
            mIsPaused = false;

            RootAnimation = rootAnimation;
        }


        protected bool mIsPaused;
        //play random frames flag
        protected bool mRandomFramePlayer;

        //do we want to play random frames?
        public void PlayRandomFrames( bool random )
        {
            mRandomFramePlayer = random;
        }


        //used to Pause and unpuse the current animation if required
        public void Pause()
        {
            mIsPaused = true;
        }
        public void Unpause()
        {
            mIsPaused = false;
        }


        //updates the animation timer and frame if required
        public void Update()
        {
            if( mIsFinished || mIsPaused )
                return;
     
            // A frame is held until the counter goes past numFrames, so it stays for numFrames + 1
            // updates; with numFrames 3 that is four updates.
            if( mFrameCounter > mCurrFrame.numFrames )
            {
                //choose next frame randomly if special flag set
                if( mRandomFramePlayer )
                {
                    // A random pick never ends the animation, even when looping is off.
                    int oldFrame = mFrameIndex;
                    //make sure we don't repeat a frame
                    mFrameIndex = ( Rand.Next( RootAnimation.GetNumberOfFrames() - 1 ) );

                    if( mFrameIndex >= oldFrame && RootAnimation.GetNumberOfFrames() > 1 )
                        ++mFrameIndex; 

                    mCurrFrame = RootAnimation.GetAnimationFrame( mFrameIndex );

                    //reset frame counters
                    mFrameCounter = 0;
                }
                else //standard ordered animation
                {
                    // Reaching the last frame ends a one-shot animation and keeps its last frame
                    // shown.
                    if( mFrameIndex == RootAnimation.GetNumberOfFrames() - 1 )
                    {
                        if( !mIsLooped ) //ended without loop so mark as done
                            mIsFinished = true;
                        else
                        {
                            //reset frames and loop again
                            mFrameIndex = 0;
                            // The counter restarts so the first frame gets its full time again.
                            mFrameCounter = 0;

                            mCurrFrame = RootAnimation.GetAnimationFrame( mFrameIndex );
                        }
                    }
                    else 
                    {
                        //go to next frame of animation
                        ++mFrameIndex;
                        mCurrFrame = RootAnimation.GetAnimationFrame( mFrameIndex );

                        //reset frame time counter
                        mFrameCounter = 0;
                    }
                }
            }
            else
                ++mFrameCounter; //animation frame needs more time
        }

        //accessors to obtain info about the animation state
        public bool IsFinished()
        {
            // This is only ever true for a non-looped animation played in order.
            return mIsFinished;
        }
        public Frame GetCurrentFrame()
        {
           return mCurrFrame.frame;
        }
        
    }

}
