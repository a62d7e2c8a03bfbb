/*
 * An enemy that wanders in one of four directions, turns toward a nearby player, is damaged and
 * knocked back by spell particles, and becomes a Mineral when its health drops below zero. It
 * works directly on the MainGameState actor list: Update scans it, removes each particle that
 * hits, and on death removes itself and adds the Mineral. Direction changes wait on a one-second
 * timer, a hit opens a short knockback window, and a collision-grid snap forces a new random
 * heading. SetLevel scales size, health, speed, aggro radius and drop rate after construction.
 */
using System;
using System.Collections.Generic;
using XNAGame.Animations;
using Microsoft.Xna.Framework;
using Level;

namespace XNAGame.Gameplay
{
    class Shade : Enemy
    {
        //Statics
        static private bool HasBeenCalled = false;
        /// <summary>
        /// One generator shared by every shade, used for the starting mineral, the mineral column
        /// in SetLevel and each random direction.
        /// </summary>
        static Random rand = new Random();

        //Structs and Enums
        [FlagsAttribute]
        enum DIRECTIONS
        {
            /// <summary>
            /// Bit values, but the code only ever assigns one direction at a time and compares with
            /// ==.
            /// </summary>
            UP = 1,
            DOWN = 2,
            RIGHT = 4,
            LEFT = 8,
        }

        //Fixed Constants
        const float BaseSpeed = 1.5f;
        const float BaseAggroRadius = 5f;
        const float BaseHealth = 5f;
        /// <summary>
        /// Counted in Update calls, not seconds: HurtTimer rises by one per frame.
        /// </summary>
        const int HurtTime = 5;
        const float SoundTime = 0.5f;

        private float Speed = BaseSpeed;
        private DIRECTIONS Direction = DIRECTIONS.DOWN;
        private float DirectionResetTime = 1f;
        private float DirectionReset;
        private float AggroRadius = BaseAggroRadius;
        private float Health = BaseHealth;

        public MineralProperties MineralProperties;
        public int Level = 1;
        public float CrystalDropRate = 1f;

        /// <summary>
        /// Starts above HurtTime so a new shade is neither knocked back nor drawn translucent.
        /// </summary>
        int HurtTimer = HurtTime + 1;

        private Vector2 KnockBackVelocity;
        /// <summary>
        /// Knockback distance per second, applied away from the particle that hit.
        /// </summary>
        float KnockBackSpeed = 5.0f;

        private Microsoft.Xna.Framework.Audio.Cue ShadeSounds;
        private float SoundTimer = SoundTime;

        MainGameState GameState;

        public Shade(MainGameState gameState)
        {
            if (!HasBeenCalled)
            {
                SpellCircle.Instance.assets.LoadSpriteSheet("Shade");
                Animation shadeAnim = SpellCircle.Instance.assets.GetAnimation("ShadeAnimationLeft");
                shadeAnim.AddFrame(SpellCircle.Instance.assets.GetFrame("ShadeLeft"), 4);

                shadeAnim = SpellCircle.Instance.assets.GetAnimation("ShadeAnimationRight");
                shadeAnim.AddFrame(SpellCircle.Instance.assets.GetFrame("ShadeRight"), 4);

                shadeAnim = SpellCircle.Instance.assets.GetAnimation("ShadeAnimationUp");
                shadeAnim.AddFrame(SpellCircle.Instance.assets.GetFrame("ShadeUp"), 4);

                shadeAnim = SpellCircle.Instance.assets.GetAnimation("ShadeAnimationDown");
                shadeAnim.AddFrame(SpellCircle.Instance.assets.GetFrame("ShadeDown"), 4);

                HasBeenCalled = true;

            }

            GameState = gameState;

            ActorType = ACTOR_TYPES.SHADE;
            // Next's upper bound is exclusive, so this picks any row and column of MineralTypes.
            MineralProperties = SpellCircle.Instance.MineralTypes[rand.Next(0,SpellCircle.Levels), rand.Next(0,SpellCircle.NumberOfMineralTypes)];
            
            Position = new Vector2(0, -.1f);
            Scale = new Vector2(1.5f, 1.5f);

            Direction = GetRandomDirection();

            ObjectSprite = new Sprite(new AnimationPlayer(), Position, Scale, 0);

            ObjectSprite.SpriteAnimation.StartAnimation(true, SpellCircle.Instance.assets.GetAnimation("ShadeAnimationDown"));

            // Narrows the collision box to 70% width after the sprite has taken its copy of Scale,
            // so the sprite stays 1.5 wide while the box is 1.05.
            Scale.X = Scale.X * .7f;

            PhysicsShape = new XNAGame.PhysicsObjects.AABB(Position, Scale);
        }

        public override void Update(float frameTime)
        {
            ObjectSprite.SpriteAnimation.Update();
            DIRECTIONS newDirection = 0;
            // Cleared only when the chase branch picks a direction this frame, which skips the
            // random pick below.
            bool needNewDir = true;

            DirectionReset += frameTime;

            // Stops counting one past HurtTime.
            if(HurtTimer <= HurtTime)
                HurtTimer++;

            if (SoundTimer > 0.0f)
                SoundTimer -= frameTime;

            List<Actor> actors = GameState.GameActors;

            for (int i = 0; i < actors.Count; ++i)
            {
                if (CheckCollision(actors[i]) && actors[i].ActorType == ACTOR_TYPES.SPELL_PARTICLE)
                {
                    //Damage the enemy.
                    SpellParticle particle = (SpellParticle)actors[i];
                    Health -= particle.Damage;

                    // Throttles the hurt sound to once per SoundTime seconds, however many
                    // particles land.
                    if (SoundTimer <= 0)
                    {
                        ShadeSounds = SpellCircle.Instance.SoundBank.GetCue("ShadeHurt");
                        ShadeSounds.Play();
                        SoundTimer = SoundTime; 
                    }

                    // Points from the particle to the shade and is scaled to KnockBackSpeed, so
                    // the shade is pushed away.
                    KnockBackVelocity = Position - actors[i].Position;
                    KnockBackVelocity.Normalize();
                    KnockBackVelocity *= KnockBackSpeed;

                    // Restarts the hurt window: this frame and the next four (HurtTime 5) use
                    // knockback instead of walking and are drawn translucent.
                    HurtTimer = 0;
                    
                    // The particle is consumed; stepping i back keeps the loop on the actor that
                    // slid into this index.
                    actors.Remove(actors[i]);
                    i--;
                    // Strictly below zero: a fresh shade with 5 health survives a 5-damage hit at
                    // exactly 0.
                    if (Health < 0)
                    {
                        actors.Remove(this);

                        //Spawn a mineral crystal in its place.
                        Mineral mineral = new Mineral(Position, MineralProperties);
                        actors.Add(mineral);

                        ShadeSounds = SpellCircle.Instance.SoundBank.GetCue("ShadeDeath");
                        ShadeSounds.Play();
                        // Returning skips movement and grid updates for a shade that is no longer
                        // in the actor list.
                        return;
                    }
                }
                else if (actors[i].ActorType == ACTOR_TYPES.PLAYER && Vector2.Distance(Position, actors[i].Position) < AggroRadius)
                {
                    // Chasing also waits out DirectionResetTime, so the shade re-aims at most once
                    // a second.
                    if (DirectionReset > DirectionResetTime)
                    {
                        DirectionReset = 0.0f;
                        needNewDir = false;

                        Vector2 targetPosition = actors[i].Position;

                        float x = targetPosition.X - Position.X;
                        float y = targetPosition.Y - Position.Y;

                        // Moves along whichever axis has the larger gap, and ties go vertical. A
                        // player 2 to the right and 3 below gives |y| > |x| with y < 0, so DOWN.
                        if (Math.Abs(x) > Math.Abs(y))
                        {
                            if (x > 0)
                            {
                                this.Direction = DIRECTIONS.RIGHT;
                            }
                            else
                                this.Direction = DIRECTIONS.LEFT;
                        }
                        else
                        {
                            if (y > 0)
                                this.Direction = DIRECTIONS.UP;
                            else
                                this.Direction = DIRECTIONS.DOWN;
                        }
                    }
                }
                
            }
            
            // Random wandering once the timer expires, unless the chase branch already chose a
            // direction this frame.
            if ( DirectionReset > DirectionResetTime )
            {
                if (needNewDir)
                {
                    DirectionReset = 0;
                    newDirection = GetRandomDirection();

                    Direction = newDirection;
                }
            }

            // Walks only outside the hurt window; inside it, the knockback velocity moves the
            // shade instead.
            if (HurtTimer >= HurtTime)
            {
                // Each direction sets its animation and moves Speed units per second along one
                // axis; UP adds to Y and DOWN subtracts.
                if (Direction == DIRECTIONS.RIGHT)
                {
                    ObjectSprite.SpriteAnimation.StartAnimation(true, SpellCircle.Instance.assets.GetAnimation("ShadeAnimationRight"));
                    Position.X += Speed * frameTime;
                }

                if (Direction == DIRECTIONS.LEFT)
                {
                    ObjectSprite.SpriteAnimation.StartAnimation(true, SpellCircle.Instance.assets.GetAnimation("ShadeAnimationLeft"));
                    Position.X -= Speed * frameTime;
                }

                if (Direction == DIRECTIONS.UP)
                {
                    ObjectSprite.SpriteAnimation.StartAnimation(true, SpellCircle.Instance.assets.GetAnimation("ShadeAnimationUp"));
                    Position.Y += Speed * frameTime;
                }

                if (Direction == DIRECTIONS.DOWN)
                {
                    ObjectSprite.SpriteAnimation.StartAnimation(true, SpellCircle.Instance.assets.GetAnimation("ShadeAnimationDown"));
                    Position.Y -= Speed * frameTime;
                }
            }
            else
            {
                Position += KnockBackVelocity * frameTime;
            }

            // When the grid reports a snap, the shade takes a fresh random direction, which may
            // repeat the old one, and the timer restarts.
            bool snapped = GameState.CollisionGrid.SnapToGrid(this);
            if (snapped)
            {
                DirectionReset = 0;
                newDirection = GetRandomDirection();

                Direction = newDirection;
            }

            ObjectSprite.Pos = Position;
            ((XNAGame.PhysicsObjects.AABB)this.PhysicsShape).SetAABB(Position, Scale);

            // Refreshed each frame so a mineral changed by SetLevel shows in the tint.
            Color = MineralProperties.Color;
        }

        public override void Draw()
        {
            // While hurt, the shade is drawn in half-transparent white instead of its mineral
            // tint.
            Color color = new Color(1f, 1f, 1f, 0.5f);
            if (HurtTimer < HurtTime)
                SpellCircle.Instance.DrawSprite(ObjectSprite, color);
            else
                SpellCircle.Instance.DrawSprite(ObjectSprite, Color);
        }

        /// <summary>
        /// Expects a level of 1 or more, since Math.Log of 0 is negative infinity. Level 1 keeps
        /// the base values (scale 1.5, health 5, speed 1.5, aggro 5) with a drop rate of 2; level
        /// 10 gives scale 2.5, health 95, speed about 4.82, aggro about 6.43 and a drop rate of
        /// 0.2.
        /// </summary>
        public void SetLevel(int level)
        {
            int MineralLevel = level;

            // Capped at the last mineral row.
            if (level >= SpellCircle.Levels)
                MineralLevel = SpellCircle.Levels - 1;

            MineralProperties = SpellCircle.Instance.MineralTypes[MineralLevel, rand.Next(0, SpellCircle.NumberOfMineralTypes)];

            Scale = new Vector2(1.5f + (float)Math.Log(level, 10), 1.5f + (float)Math.Log(level, 10));
            // The sprite takes the full scale before X is narrowed to 70% for the collision box,
            // as in the constructor.
            ObjectSprite.Scale = Scale;
            Health = BaseHealth + 10 * (level - 1);
            Scale.X = Scale.X * .7f;
            Speed = BaseSpeed + (float)Math.Log(level, 2);

            CrystalDropRate = 2f / level;

            AggroRadius = BaseAggroRadius + (float)Math.Log(level, 5);

            PhysicsShape = new XNAGame.PhysicsObjects.AABB(Position, Scale);
        }

        /// <summary>
        /// Returns each of the four directions with equal chance; Next(0, 4) yields 0 to 3, so the
        /// default case is not reached.
        /// </summary>
        DIRECTIONS GetRandomDirection()
        {
            DIRECTIONS retVal;
            int r = rand.Next(0,4);
            switch (r)
            {
                case 0:
                    retVal = DIRECTIONS.RIGHT;
                    break;
                case 1:
                    retVal = DIRECTIONS.LEFT;
                    break;
                case 2:
                    retVal = DIRECTIONS.UP;
                    break;
                case 3:
                    retVal = DIRECTIONS.DOWN;
                    break;
                default:
                    retVal = DIRECTIONS.RIGHT;
                    break;
            }
            return retVal;
        }
    }
}
