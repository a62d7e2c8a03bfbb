/*
 * A spell projectile moves each frame along a direction, with optional speed ramping, homing and a
 * circular wobble. It removes itself when its lifetime runs out or it touches the level grid. On
 * expiry it first spawns a fan of child particles, one level shallower, from its own position, so
 * a spell can split several times. Particles add and remove themselves in the game state's
 * GameActors list, which is also what homing searches.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using XNAGame.Animations;
using XNAGame.PhysicsObjects;

namespace XNAGame.Gameplay
{
    class SpellParticle : Actor
    {
        /// <summary>
        /// Static, so the WizardParticle sheet is loaded and its frame added only by the first
        /// particle ever built, not once per particle.
        /// </summary>
        private static bool HasBeenCalled = false;

        private MainGameState GameState;
        public float LifeSpan;
        public float Speed = 20f;
        private float TimeLived;
        public int RecursionDepth;
        public int RecursionBreadth = 1;
        public float RecursionSuccessRate = 1.0f;
        public float SinAmplitude = 0.8f;
        public float SpreadAngle = 30f;
        public float Period = 0.2f;
        public bool Sinusoidal;
        public Vector2 Direction;
        public float Homing;
        public float Damage = 1;
        public float SpeedRamp;

        public Player Player;

        static Random rand = new Random();

        public SpellParticle(MainGameState gameState)
        {
            GameState = gameState;
            LifeSpan = 0;
            TimeLived = 0;
            Direction = new Vector2(1, 0);
            Direction.Normalize();
            Position = new Vector2(0, 0);
            Scale = new Vector2(0.5f, 0.5f);
            ActorType = ACTOR_TYPES.SPELL_PARTICLE;

            if(!HasBeenCalled)
            {
                SpellCircle.Instance.assets.LoadSpriteSheet("WizardParticle");
                var anim = SpellCircle.Instance.assets.GetAnimation("WizardParticle");
                anim.AddFrame(SpellCircle.Instance.assets.GetFrame("WizardParticle"), 4);
                HasBeenCalled = true;
            }
            


            //Defines particle as an AABB
            PhysicsShape = new AABB(Position, Scale);
            ObjectSprite = new Sprite(new AnimationPlayer(), Position, Scale, 0);
            ObjectSprite.SpriteAnimation.StartAnimation(true, SpellCircle.Instance.assets.GetAnimation("WizardParticle"));

        }

        public override void Update(float frameTime)
        {
            Direction.Normalize();

            // LifeSpan starts at 0 and is set by the caller. ratio runs from 0 at spawn to 1 at
            // expiry.
            float ratio = TimeLived / LifeSpan;

            // Speed multiplier 1.5 * (1 - cos(pi * ratio - 0.4)). At ratio 0 this gives 1.5 * (1 -
            // 0.921) ≈ 0.118, and at ratio 1 it gives 1.5 * (1 + 0.921) ≈ 2.88, so the particle
            // speeds up over its life.
            float speedVar = (float)(-Math.Cos(Math.PI * ratio - 0.4f) + 1) * 1.5f;
            // SpeedRamp blends constant speed with ramped speed: 0 keeps Speed and 1 uses the full
            // curve. For example, Speed 20 and SpeedRamp 0.5 at ratio 0 give 20 * 0.118 * 0.5 + 10
            // ≈ 11.18.
            float speed = Speed * speedVar * SpeedRamp + (1 - SpeedRamp) * Speed;

            Position += speed * Direction * frameTime;

            Matrix rotationMatrix = Matrix.CreateRotationZ(MathHelper.PiOver2);
            Vector2.TransformNormal(Direction, rotationMatrix);

            // Homing below 0.2 turns steering off. Otherwise Homing is the lerp weight toward the
            // nearest enemy each frame.
            if(Homing >= 0.2f)
            {
                float shortestDist = float.MaxValue;
                Actor closestEnemy = null;
                foreach(Actor actor in GameState.GameActors)
                {
                    if(actor as Enemy != null)
                    {
                        // A SnakeShadeBody segment is a homing target only when its WeakPoint is
                        // set.
                        if(actor as SnakeShadeBody != null && !((SnakeShadeBody)actor).WeakPoint)
                        {
                            continue;
                        }
                        float dist = Vector2.Distance(actor.Position, Position);
                        if(dist < shortestDist)
                        {
                            shortestDist = dist;
                            closestEnemy = actor;
                        }
                    }
                    
                }
                if(closestEnemy != null)
                {
                    Vector2 enemyVec = closestEnemy.Position - Position;
                    enemyVec.Normalize();
                    // Direction moves the fraction Homing of the way toward the unit vector to the
                    // target, then is normalised again. At Homing 1 it points straight at the
                    // target.
                    Direction = Vector2.Lerp(Direction, enemyVec, Homing);
                    Direction.Normalize();
                }
            }

            // Adds an offset of length SinAmplitude that rotates at 2π/Period radians per second
            // of TimeLived, with its phase set by the heading. With the default Period of 0.2, it
            // makes one full turn every 0.2 seconds.
            if (Sinusoidal)
            {
                float sinPeriod = (2 * (float)Math.PI) / Period;
                float angle = (float)Math.Atan2(Direction.Y, Direction.X);
                Position += new Vector2((float)Math.Cos(TimeLived * sinPeriod + angle), (float)Math.Sin(TimeLived * sinPeriod + angle)) * SinAmplitude;
            }

            ObjectSprite.Pos = Position;
            ((AABB)PhysicsShape).SetAABB(Position, Scale);


            // TimeLived is advanced after moving, so the expiry test below sees this frame's time.
            TimeLived += frameTime;

            //Check For Expiration
            if (TimeLived > LifeSpan)
            {
                // The children copy this particle's position and direction before it is removed.
                // The return skips the grid check for an expiring particle.
                SpawnDescendents();
                GameState.GameActors.Remove(this);
                return;
            }

            //Checks for collision with the level grid

            var collided = GameState.CollisionGrid.SnapToGrid(this);

            // SnapToGrid also nudges the particle's position, but any grid contact, including
            // leaving the map, removes the particle.
            if (collided)
            {
                GameState.GameActors.Remove(this);
            }
        }

        /// <summary>
        /// Spawns up to RecursionBreadth children spread evenly across SpreadAngle degrees around
        /// the current direction, each with RecursionDepth one lower. A depth of 0 spawns nothing.
        /// </summary>
        public void SpawnDescendents()
        {
            List<Actor> gameActors = GameState.GameActors;

            if (RecursionDepth != 0)
            {
                float angleIncr;
                float angle;
                // With breadth 3 and SpreadAngle 30, the step is 15 and the angle starts at -30,
                // so children head at -15, 0 and 15 degrees.
                if (RecursionBreadth <= 1)
                {
                    angleIncr = 0;
                    angle = 0;
                }
                else
                {
                    angleIncr = SpreadAngle / (RecursionBreadth - 1);
                    // The start is one step before the left edge because the angle is increased
                    // before each child.
                    angle = -1 * SpreadAngle / 2 - angleIncr;
                }


                for (int i = 0; i < RecursionBreadth; ++i)
                {
                    // The roll is an integer 0..99 divided by 100. A child is skipped when the
                    // roll exceeds RecursionSuccessRate, so 1.0 never skips and 0.5 keeps 51 rolls
                    // out of 100.
                    float successChance = rand.Next(0, 100);
                    successChance /= 100f;
                    // The angle is increased before the skip test, so a skipped child leaves a gap
                    // in the fan rather than shifting the later ones.
                    angle += angleIncr;
                    if(successChance > RecursionSuccessRate)
                    {
                        continue;
                    }

                    Matrix rotationMatrix = Matrix.CreateRotationZ((angle / 180) * (float)Math.PI);
                    Vector2 newDirection = Vector2.TransformNormal(Direction, rotationMatrix);
                    newDirection.Normalize();

                    SpellParticle newParticle = new SpellParticle(GameState);

                    // Only the fields set here are passed on. RecursionBreadth, SpreadAngle,
                    // RecursionSuccessRate, Speed, SpeedRamp and Sinusoidal stay at their defaults
                    // in each child, so children do not split wider or wobble unless set
                    // elsewhere.
                    newParticle.LifeSpan = LifeSpan;
                    newParticle.Direction = newDirection;
                    newParticle.Position = Position;
                    newParticle.ObjectSprite.Pos = Position;
                    newParticle.Player = Player;
                    newParticle.RecursionDepth = RecursionDepth - 1;
                    // The wobble amplitude halves with each generation.
                    newParticle.SinAmplitude = SinAmplitude / 2f;
                    newParticle.Period = Period;
                    newParticle.Color = Color;
                    newParticle.Damage = Damage;
                    newParticle.Homing = Homing;
                    gameActors.Add(newParticle);
                }

            }
        }

        /// <summary>
        /// Draws the sprite five times: four passes in white with a last argument of 0, then one
        /// tinted with the particle's Color and 0.1.
        /// </summary>
        public override void Draw()
        {
            SpellCircle.Instance.DrawSprite(ObjectSprite, Color.White, 0);
            SpellCircle.Instance.DrawSprite(ObjectSprite, Color.White, 0);
            SpellCircle.Instance.DrawSprite(ObjectSprite, Color.White, 0);
            SpellCircle.Instance.DrawSprite(ObjectSprite, Color.White, 0);
            SpellCircle.Instance.DrawSprite(ObjectSprite, Color, 0.1f);
        }
    }
}
