/*
 * Drives one spider enemy that moves along a single axis at a time. Each Update scans the shared
 * GameActors list: an overlapping spell particle deals damage, knocks the spider back and is
 * removed. When health falls below zero, the spider is replaced in that list by a Mineral carrying
 * its MineralProperties. A player within AggroRadius turns the spider toward them. Otherwise it
 * picks a random direction every DirectionResetTime seconds, or whenever the collision grid snaps
 * it. SetLevel rescales size, health, speed, aggro range and mineral tier after construction, and
 * Draw shows the hurt state as translucent white.
 */
using System;
using System.Collections.Generic;
using XNAGame.Gameplay;
using Level;
using XNAGame.PhysicsObjects;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace XNAGame.Gameplay
{
    public class SpiderShade : Enemy
    {
        /// <summary>
        /// Values are used one at a time; movement in Update tests each with ==, so a combined
        /// value would leave the spider still.
        /// </summary>
        [Flags]
        enum DIRECTIONS
        {
            UP = 1,
            DOWN = 2,
            RIGHT = 4,
            LEFT = 8,
        };
        private const float BaseSpeed = 1;
        private const float BaseAggroRadius = 5f;
        private const float BaseHealth = 3f;
        private const float BaseJumpSpeed = 5f;
        /// <summary>
        /// One unseeded generator is shared by every spider, for directions and mineral picks.
        /// </summary>
        static Random rand = new System.Random();
        private MainGameState GameState;
        private float DirectionReset;
        private float Speed = BaseSpeed;
        private DIRECTIONS Direction = DIRECTIONS.DOWN;
        private float DirectionResetTime = 1;
        private float AggroRadius = BaseAggroRadius;
        private float Health = BaseHealth;
        public int Level = 1;
        public MineralProperties MineralProperties;
        public float CrystalDropRate = 1;
        /// <summary>
        /// Counts Update calls rather than seconds, and stops climbing at HurtTime + 1, so a fresh
        /// spider starts unhurt.
        /// </summary>
        private int HurtTimer = HurtTime + 1; //Spiders are hurt while this timer is below HurtTime
        private const int HurtTime = 5;
        private Vector2 KnockBackVelocity;
        private float KnockBackSpeed = 5;
        private float JumpSpeed = BaseJumpSpeed;
        private const float JumpTime = .5f;
        private float JumpTimer;
        private Cue ShadeSounds;
        /// <summary>
        /// Limits the hurt cue to at most one play per half second, however many particles hit.
        /// </summary>
        private const float SoundTime = .5f;
        private float SoundTimer = SoundTime;

        public SpiderShade(MainGameState gameState)
        {
            GameState = gameState;
            ActorType = Actor.ACTOR_TYPES.SHADE;
            // Upper bounds are exclusive, so this covers every level and type of the mineral table.
            MineralProperties = SpellCircle.Instance.MineralTypes[rand.Next(0, SpellCircle.Levels), rand.Next(0, SpellCircle.NumberOfMineralTypes)];
            Position = new Vector2(0, -.1f);
            Scale = new Vector2(1.5f, 1.5f);
            Direction = GetRandomDirection();
            ObjectSprite = new Sprite(new XNAGame.Animations.AnimationPlayer(), Position, Scale, 0.0f);

            ObjectSprite.SpriteAnimation.StartAnimation(true, SpellCircle.Instance.assets.GetAnimation("SpiderShade"));
            Scale.X *= .7f;
            PhysicsShape = new AABB(Position, Scale);
        }

        public override void Update(float frameTime)
        {
            ObjectSprite.SpriteAnimation.Update();
            DIRECTIONS NewDir = 0;
            bool NeedNewDir = true;
            DirectionReset += frameTime;
            // After a hit sets this to 0, Update moves the spider by knockback until the count
            // reaches 5, while Draw tints it for counts 0 to 4.
            if (HurtTimer <= HurtTime)
                HurtTimer++;
            if (SoundTimer > 0)
                SoundTimer -= frameTime;
            // Get a list of the actors the spider might have collided with
            var actorList = GameState.GameActors;
            for (int i = 0; i < actorList.Count; i++)
            {
                // If it collided with a bullet, take that into account
                if (CheckCollision(actorList[i]) && actorList[i].ActorType == ACTOR_TYPES.SPELL_PARTICLE)
                {
                    var particle = (SpellParticle)actorList[i];
                    Health -= particle.Damage;

                    if (SoundTimer <= 0)
                    {
                        ShadeSounds = SpellCircle.Instance.SoundBank.GetCue("ShadeHurt");
                        ShadeSounds.Play();
                        SoundTimer = SoundTime;
                    }
                    // Points from the particle to the spider, then is scaled to KnockBackSpeed
                    // units per second.
                    KnockBackVelocity = Position - actorList[i].Position;
                    KnockBackVelocity.Normalize();
                    KnockBackVelocity *= KnockBackSpeed;
                    HurtTimer = 0;
                    actorList.Remove(actorList[i]);
                    // Removing shifts the next actor into index i, so stepping back keeps it from
                    // being skipped.
                    i--;
                    // Strictly below zero: with 3 health, a hit of exactly 3 leaves 0 and the
                    // spider lives.
                    if (Health < 0)
                    {
                        actorList.Remove(this);
                        // Drop a crystal
                        var mineral = new Mineral(Position, MineralProperties);
                        actorList.Add(mineral);
                        // Returns at once, since this spider is no longer in the list being
                        // walked.
                        return;
                    }
                }
                // If the wizard is within range, it aggros on the wizard
                else if (actorList[i].ActorType == ACTOR_TYPES.PLAYER && Vector2.Distance(this.Position, actorList[i].Position) < AggroRadius && DirectionReset > DirectionResetTime)
                {
                    DirectionReset = 0.0f;
                    NeedNewDir = false;
                    var targetPosition = actorList[i].Position;
                    var xComponent = targetPosition.X - Position.X;
                    var yComponent = targetPosition.Y - Position.Y;
                    JumpTimer = 0;
                    // Chases along the larger gap, and ties go vertical. Example: player offset
                    // (3, -4) gives |3| < |4| and negative y, so DOWN, which lowers Y.
                    if (Math.Abs(xComponent) > Math.Abs(yComponent))
                    {
                        if (xComponent > 0)
                            Direction = DIRECTIONS.RIGHT;
                        else
                            Direction = DIRECTIONS.LEFT;
                    }
                    else
                    {
                        if (yComponent > 0)
                            Direction = DIRECTIONS.UP;
                        else
                            Direction = DIRECTIONS.DOWN;
                    }

                }
            }

            // NeedNewDir is still true only if no player was in range this frame.
            if (DirectionReset > DirectionResetTime && NeedNewDir)
            {
                DirectionReset = 0.0f;
                NewDir = GetRandomDirection();
                Direction = NewDir;
            }

            if (HurtTimer >= HurtTime)
            {
                float finalSpeed;
                // JumpTimer starts at 0 and is reset on each aggro, so the first half second of
                // each chase runs at JumpSpeed.
                if (JumpTimer < JumpTime)
                {
                    JumpTimer += frameTime;
                    finalSpeed = JumpSpeed;
                }
                else
                {
                    finalSpeed = Speed;
                }
                if (Direction == DIRECTIONS.RIGHT)
                    Position.X += finalSpeed * frameTime;
                if (Direction == DIRECTIONS.LEFT)
                    Position.X -= finalSpeed * frameTime;
                if (Direction == DIRECTIONS.UP)
                    Position.Y += finalSpeed * frameTime;
                if (Direction == DIRECTIONS.DOWN)
                    Position.Y -= finalSpeed * frameTime;
            }
            else
            {
                Position += KnockBackVelocity * frameTime;
            }
            // When the grid reports a snap, a new random direction is drawn, which may repeat the
            // old one.
            var snapped = GameState.CollisionGrid.SnapToGrid(this);

            if (snapped)
            {
                DirectionReset = 0.0f;
                NewDir = GetRandomDirection();
                Direction = NewDir;
            }

            ObjectSprite.Pos = Position;
            ((AABB)PhysicsShape).SetAABB(Position, Scale);
            // Copied every frame, so a MineralProperties change from SetLevel shows without
            // further calls.
            Color = MineralProperties.Color;
        }

        public override void Draw()
        {
            var translucentWhite = new Color(1, 1, 1, .5f);
            if (HurtTimer < HurtTime)
                SpellCircle.Instance.DrawSprite(ObjectSprite, translucentWhite, 0);
            else
                SpellCircle.Instance.DrawSprite(ObjectSprite, Color, 0);
        }

        /// <summary>
        /// Level must be at least 1: Math.Log of 0 is negative infinity, and a negative level would
        /// index below the mineral table. Example at level 10: scale 2.5, then 1.75 wide for
        /// collision; health 93; speed about 4.32; drop rate 0.2; aggro radius about 6.43.
        /// </summary>
        public void SetLevel(int level)
        {
            var mineralLevel = level;
            // Levels past the table's last row reuse row Levels - 1.
            if (level >= SpellCircle.Levels)
            {
                mineralLevel = SpellCircle.Levels - 1;
            }
            MineralProperties = SpellCircle.Instance.MineralTypes[mineralLevel, rand.Next(0, SpellCircle.NumberOfMineralTypes)];
            Scale = new Vector2(1.5f + (float)Math.Log(level, 10), 1.5f + (float)Math.Log(level, 10));
            // Vector2 is a value type, so the sprite keeps the full width while the narrowing
            // below affects only the collision box.
            ObjectSprite.Scale = Scale;
            Health = BaseHealth + 10 * (level - 1);
            Scale.X *= .7f;
            Speed = BaseSpeed + (float)Math.Log(level, 2);
            JumpSpeed = BaseJumpSpeed + (float)Math.Log(level, 2);
            CrystalDropRate = 2f / level;
            AggroRadius = BaseAggroRadius + (float)Math.Log(level, 5);
            PhysicsShape = new AABB(Position, Scale);
        }


        DIRECTIONS GetRandomDirection()
        {
            // Next(0, 4) yields 0 to 3, so each direction is equally likely and the default branch
            // is never reached.
            switch (rand.Next(0, 4))
            {
                case 0:
                    return DIRECTIONS.RIGHT;
                case 1:
                    return DIRECTIONS.LEFT;
                case 2:
                    return DIRECTIONS.UP;
                case 3:
                    return DIRECTIONS.DOWN;
                default:
                    return DIRECTIONS.RIGHT;
            }
        }
    }
}
