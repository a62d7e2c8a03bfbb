/*
 * The head of a snake enemy, moving along one of four axis directions. It turns at random every
 * two seconds without reversing, or to any direction whenever the collision grid's SnapToGrid
 * returns true. Each update it scans the shared actor list for spell particles: a hit always
 * consumes the particle but only costs health while WeakPoint is set. At zero health it has its
 * first body segment fade out the tail, replaces itself with a mineral and plays a death cue.
 * SetLevel resizes it and picks its drop, and WeakPoint, set directly or through SetWeakPoint,
 * makes it vulnerable and switches to red animations.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace XNAGame.Gameplay
{
    using Microsoft.Xna.Framework.Audio;

    public class SnakeShade : Enemy
    {
        /// <summary>
        /// Each value is a single bit so it can be tested with masks; CurrentDirection stores one
        /// of them cast to int.
        /// </summary>
        [Flags]
        enum DIRECTIONS { UP = 1, DOWN = 2, RIGHT = 4, LEFT = 8, ANY = 16};
        private const float     BaseSpeed = 1.0f;
        /// <summary>
        /// Seconds of travel before a timed random turn.
        /// </summary>
        private const float     MaxDirectionTime = 2.0f;
        /// <summary>
        /// Seconds a hit keeps the head drawn half transparent.
        /// </summary>
        private const float     HurtTime = 0.5f;
        /// <summary>
        /// Minimum seconds between two hurt sounds.
        /// </summary>
        private const float     SoundTime = 0.5f;

        private MainGameState   GameState;
        
        /// <summary>
        /// Holds one DIRECTIONS value as an int; SetVectorDirection turns it into Direction and a
        /// matching animation.
        /// </summary>
        private int             CurrentDirection;
        private int             LastDirection;
        private int             SecondToLastDirection;
        private float           DirectionTimer;
        private Vector2         Direction;
        private System.Random   rand = new System.Random();
        
        public float            Speed = BaseSpeed;
        /// <summary>
        /// Starts full so a newly spawned head is not drawn as hurt.
        /// </summary>
        public float            HurtTimer = HurtTime;
        public bool             WeakPoint;
        /// <summary>
        /// Each hit while WeakPoint is set subtracts the particle's Damage from this.
        /// </summary>
        private float           Health = 5.0f;
        private float           SoundTimer = SoundTime;
        /// <summary>
        /// First body segment; the head hands it to DestroyTail when it dies.
        /// </summary>
        public SnakeShadeBody   Child;
        private Cue             ShadeSounds;
        private MineralProperties MineralProperties;

        public SnakeShade(MainGameState GameState)
            : base()
        {
            this.GameState = GameState;
            ActorType = ACTOR_TYPES.SHADE;

            ObjectSprite = new Sprite(new Animations.AnimationPlayer(), Position, Scale);
            ObjectSprite.SpriteAnimation.PlayRandomFrames(true);
            ObjectSprite.SpriteAnimation.StartAnimation(true, SpellCircle.Instance.assets.GetAnimation("SnakeShadeUp"));
            // All three direction fields start as the same random direction, and
            // SetVectorDirection then swaps the Up animation for the one matching it.
            CurrentDirection = SecondToLastDirection = LastDirection = (int)GetRandomDirection(DIRECTIONS.ANY);
            SetVectorDirection();
            Scale = new Vector2(0.9f, 0.9f);
            PhysicsShape = new PhysicsObjects.AABB(Position, Scale);
            // A random mineral from row 2 is the drop until SetLevel chooses a row from the level.
            this.MineralProperties = SpellCircle.Instance.MineralTypes[2, rand.Next(0, SpellCircle.NumberOfMineralTypes)];
        }

        public override void Update(float frameTime)
        {
            base.Update(frameTime);

            DirectionTimer += frameTime;
            // Called every frame; a true result forces a turn this frame regardless of the timer.
            bool bSnapped = GameState.CollisionGrid.SnapToGrid(this);
            // This is used for making sure the snake doesn't try to turn back on itself after a wall bounce
            // as well as to give the direction variance
            if (DirectionTimer > MaxDirectionTime || bSnapped)
            {
                DirectionTimer = 0.0f;
                SecondToLastDirection = LastDirection;
                LastDirection = CurrentDirection;

                if (!bSnapped)
                {
                    // On a timed turn the opposite of the current direction is excluded, so a head
                    // moving RIGHT next moves RIGHT, UP or DOWN, never LEFT.
                    DIRECTIONS lastDir;

                    // This bit of overkill was for a bug that sometimes snakes would search for a random direction, then the opposite
                    // because I assumed random directions would always be randomly different
                    if (CurrentDirection == (int)DIRECTIONS.DOWN) { lastDir = DIRECTIONS.UP; }
                    else if (CurrentDirection == (int)DIRECTIONS.UP) { lastDir = DIRECTIONS.DOWN; }
                    else if (CurrentDirection == (int)DIRECTIONS.RIGHT) { lastDir = DIRECTIONS.LEFT; }
                    else { lastDir = DIRECTIONS.RIGHT; }

                    CurrentDirection = (int)GetRandomDirection(lastDir);
                }
                else
                {
                    // After a snap all four directions are allowed, the reverse included.
                    CurrentDirection = (int)GetRandomDirection(DIRECTIONS.ANY);
                }
                // Runs after every turn so the movement vector and animation stay matched to
                // CurrentDirection, restarting the animation even when the direction is unchanged.
                SetVectorDirection();
            }

            // Counts up from zero after a hit and stops once it reaches HurtTime, which ends the
            // half-transparent draw.
            if (HurtTimer < HurtTime)
            {
                HurtTimer += frameTime;
            }

            // Counts down to zero or below; the hurt cue can only play again once it has.
            if (SoundTimer > 0.0f)
            {
                SoundTimer -= frameTime;
            }

            // Direction is a unit vector, so the head moves Speed units per unit of frameTime: 0.5
            // units over a frameTime of 0.5 at Speed 1.
            Position += Direction * Speed * frameTime;

            // This is the game state's own actor list, edited in place by the loop below.
            List<Actor> actors = GameState.GameActors;
            // Collision checks
            for (int e = 0; e < actors.Count; e++)
            {
                // This can be made more efficient at the expense of list size
                if (actors[e].ActorType == ACTOR_TYPES.SPELL_PARTICLE &&
                    CheckCollision(actors[e]))
                {
                    SpellParticle hitParticle = (SpellParticle)actors[e];
                    // Without WeakPoint the particle is still removed below, but no health is
                    // lost.
                    if (WeakPoint)
                    {
                        Health -= hitParticle.Damage;
                        HurtTimer = 0.0f;

                        // Limits the hurt cue to at most one every SoundTime.
                        if (SoundTimer <= 0)
                        {
                            ShadeSounds = SpellCircle.Instance.SoundBank.GetCue("ShadeHurt");
                            ShadeSounds.Play();
                            SoundTimer = SoundTime;
                        }
                    }
                    if (HurtTimer < HurtTime)
                    {
                        HurtTimer += frameTime;
                    }

                    // Remove hit bullet
                    actors.Remove(actors[e]);
                    // Removal shifts later actors down one place, so stepping back makes the next
                    // pass read the actor that moved into slot e.
                    e--;

                    // Go through and make sure that all of the body parts are removed
                    // Plus leave a mineral for every body part
                    if (Health <= 0.0f)
                    {
                        // DestroyTail marks every segment from Child down as dying with staggered
                        // fade delays, and clearing Child drops the head's link to them.
                        if (Child != null)
                        {
                            Child.DestroyTail(Child);
                            Child = null;
                        }
                        actors.Remove(this);
                        // Generate a mineral where the body part died
                        Actor mineral = new Mineral(Position, this.MineralProperties);
                        actors.Add(mineral);

                        ShadeSounds = SpellCircle.Instance.SoundBank.GetCue("ShadeDeath");
                        ShadeSounds.Play();
                        // Returning here ends the update for a head no longer in the list, so its
                        // AABB is not refreshed.
                        return;
                    }
                }
            }

            ((PhysicsObjects.AABB)PhysicsShape).SetAABB(Position, Scale);
        }

        /// <summary>
        /// Picks uniformly among the four directions, or among the other three when notThis names
        /// one. RIGHT, LEFT, UP and DOWN map to 0 to 3; with one excluded the draw range shrinks by
        /// one and values at or past the excluded index shift up by one. Example: notThis UP (index
        /// 2) draws 0, 1 or 2, and 2 becomes 3, giving RIGHT, LEFT or DOWN, each one third of the
        /// time.
        /// </summary>
        private DIRECTIONS GetRandomDirection(DIRECTIONS notThis)
        {
            int excludedCount = 0;
            int excludedIndex = -1;
            if (notThis != DIRECTIONS.ANY)
            {
                excludedCount = 1;
            
                if ((notThis & DIRECTIONS.RIGHT) != 0) { excludedIndex = 0; }
                else if ((notThis & DIRECTIONS.LEFT) != 0){ excludedIndex = 1; }
                else if ((notThis & DIRECTIONS.UP) != 0) { excludedIndex = 2; }
                else if ((notThis & DIRECTIONS.DOWN) != 0) { excludedIndex = 3; }
            }

            int random = rand.Next(0, 4 - excludedCount);
            if (excludedIndex >= 0 && random >= excludedIndex)
            {
                random++;
            }

            switch(random)
            {
                case 0: return DIRECTIONS.RIGHT;
                case 1: return DIRECTIONS.LEFT;
                case 2: return DIRECTIONS.UP;
                case 3: return DIRECTIONS.DOWN;
            }

            // Never reached, since the switch covers every value drawn above; the compiler still
            // needs a return here.
            return DIRECTIONS.RIGHT;
        }

        /// <summary>
        /// Level sets the mineral row, clamped below SpellCircle.Levels, and size grows as 0.9 +
        /// log10(level): level 10 gives 1.9. Level must be at least 1, or the log is not finite.
        /// </summary>
        public void SetLevel(int level)
        {
            int mineralLevel = level;
            // Levels at or past SpellCircle.Levels use the last row, Levels - 1, so MineralTypes
            // is never indexed out of range.
            if (level >= SpellCircle.Levels)
            {
                mineralLevel = SpellCircle.Levels - 1;
            }

            // The column is a random index below NumberOfMineralTypes.
            this.MineralProperties = SpellCircle.Instance.MineralTypes[mineralLevel, rand.Next(0, SpellCircle.NumberOfMineralTypes)];
            Scale = new Vector2(0.9f + (float)Math.Log(level, 10.0), 0.9f + (float)Math.Log(level, 10.0));
            // The sprite keeps its own scale, so it is updated to match.
            ObjectSprite.Scale = Scale;

            Speed = 1 - level >= 1 ? 1 - level : 1;
            // A fresh AABB replaces the old one so collisions use the new size at once.
            PhysicsShape = new PhysicsObjects.AABB(Position, Scale);
        }

        /// <summary>
        /// Maps CurrentDirection to a unit vector, with UP as +Y, and restarts the matching
        /// animation, using the Red set while WeakPoint is set. Any value other than RIGHT, LEFT or
        /// UP counts as DOWN.
        /// </summary>
        void SetVectorDirection()
        {
            if (CurrentDirection == (int)DIRECTIONS.RIGHT)
            {
                Direction = new Vector2(1, 0);
                if (!WeakPoint)
                {
                    ObjectSprite.SpriteAnimation.StartAnimation(true, SpellCircle.Instance.assets.GetAnimation("SnakeShadeRight"));
                }
                else
                {
                    ObjectSprite.SpriteAnimation.StartAnimation(true, SpellCircle.Instance.assets.GetAnimation("SnakeShadeRightRed"));
                }
            }
            else if(CurrentDirection == (int)DIRECTIONS.LEFT)
            {
                Direction = new Vector2(-1, 0);
                if (!WeakPoint)
                {
                    ObjectSprite.SpriteAnimation.StartAnimation(true, SpellCircle.Instance.assets.GetAnimation("SnakeShadeLeft"));
                }
                else
                {
                    ObjectSprite.SpriteAnimation.StartAnimation(true, SpellCircle.Instance.assets.GetAnimation("SnakeShadeLeftRed"));
                }
            }
            else if(CurrentDirection == (int)DIRECTIONS.UP)
            {
                Direction = new Vector2(0, 1);
                if (!WeakPoint)
                {
                    ObjectSprite.SpriteAnimation.StartAnimation(true, SpellCircle.Instance.assets.GetAnimation("SnakeShadeUp"));
                }
                else
                {
                    ObjectSprite.SpriteAnimation.StartAnimation(true, SpellCircle.Instance.assets.GetAnimation("SnakeShadeUpRed"));
                }
            }
            else
            {
                Direction = new Vector2(0,-1);
                if (!WeakPoint)
                {
                    ObjectSprite.SpriteAnimation.StartAnimation(true, SpellCircle.Instance.assets.GetAnimation("SnakeShadeDown"));
                }
                else
                {
                    ObjectSprite.SpriteAnimation.StartAnimation(true, SpellCircle.Instance.assets.GetAnimation("SnakeShadeDownRed"));
                }
            }
        }

        /// <summary>
        /// Unlike assigning WeakPoint directly, this switches to the red animation at once rather
        /// than at the next turn.
        /// </summary>
        public void SetWeakPoint()
        {
            WeakPoint = true;
            if (CurrentDirection == (int)DIRECTIONS.RIGHT)
            {
                ObjectSprite.SpriteAnimation.StartAnimation(true, SpellCircle.Instance.assets.GetAnimation("SnakeShadeRightRed"));
            }
            else if (CurrentDirection == (int)DIRECTIONS.LEFT)
            {
                ObjectSprite.SpriteAnimation.StartAnimation(true, SpellCircle.Instance.assets.GetAnimation("SnakeShadeLeftRed"));
            }
            else if (CurrentDirection == (int)DIRECTIONS.UP)
            {
                ObjectSprite.SpriteAnimation.StartAnimation(true, SpellCircle.Instance.assets.GetAnimation("SnakeShadeUpRed"));
            }
            else
            {
                ObjectSprite.SpriteAnimation.StartAnimation(true, SpellCircle.Instance.assets.GetAnimation("SnakeShadeDownRed"));
            }
        }

        /// <summary>
        /// Ignores the actor's Color and draws in white, at alpha 127 while within HurtTime of a
        /// hit.
        /// </summary>
        public override void Draw()
        {
            Color color = Color.White;
            if (HurtTimer < HurtTime)
            {
                color.A = 127;
            }
            SpellCircle.Instance.DrawSprite(ObjectSprite, color);
        }
    }
}
