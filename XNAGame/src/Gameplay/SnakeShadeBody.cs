/*
 * One segment of a snake's body. Segments form a chain through Parent and Child, with the first
 * one following Head, and each frame a segment is pulled back to within 0.9 units of the one
 * ahead. Only a segment marked WeakPoint loses health from spell particles. When it dies it drops
 * a mineral, sets the tail behind it fading one segment after another, speeds up the head and
 * moves the weak point up the chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace XNAGame.Gameplay
{
    using Microsoft.Xna.Framework.Audio;

    public class SnakeShadeBody : Enemy
    {
        private const float StartingHealth = 5.0f;
        private const float HurtTime = 0.5f;
        private const float SoundTime = 0.5f;
        /// <summary>
        /// Seconds each dying segment takes to fade, and also the delay between neighbouring
        /// segments starting to fade.
        /// </summary>
        private const float DeathTime = 0.5f;

        private MainGameState GameState;

        public SnakeShade   Head;
        public SnakeShadeBody Parent;
        public SnakeShadeBody Child;
        public bool         WeakPoint;

        /// <summary>
        /// Copied up the chain by MakeNewWeakPoint, so the next weak point's mineral is one level
        /// above this.
        /// </summary>
        public int          MineralLevel = 1;
        public MineralProperties MineralProperties;
        public System.Random rand = new System.Random();

        public float        Health = StartingHealth;
        public float        HurtTimer = HurtTime;
        private float       SoundTimer = SoundTime;
        /// <summary>
        /// How many segments toward the head the next weak point is placed; the weak point created
        /// from this one gets twice the value.
        /// </summary>
        public int WeakPointStep = 5;

        private Cue         ShadeSounds;
        private float       MaxFollowingDistance;
        private bool        Dying;
        private float       DeathTimer;
        /// <summary>
        /// Seconds a dying segment waits before it starts to fade.
        /// </summary>
        private float       WaitForDeath;
        

        public SnakeShadeBody(MainGameState GameState)
            : base()
        {
            this.GameState = GameState;
            ActorType = ACTOR_TYPES.SHADE;

            ObjectSprite = new Sprite(new Animations.AnimationPlayer(), Position, Scale);
            ObjectSprite.SpriteAnimation.PlayRandomFrames(true);
            ObjectSprite.SpriteAnimation.StartAnimation(true, SpellCircle.Instance.assets.GetAnimation("SnakeShadeBody"));
            Scale = new Vector2(0.9f, 0.9f);
            // The starting collision box is 0.1 narrower and shorter than the sprite, 0.8 by 0.8.
            PhysicsShape = new PhysicsObjects.AABB(Position, new Vector2(Scale.X - 0.1f, Scale.Y - 0.1f));

            // With scale 0.9 this is 0.9.
            MaxFollowingDistance = (Scale.X + Scale.Y) / 2.0f;

            Color = Color.Black;
        }

        /// <summary>
        /// Picks a random mineral from row level of MineralTypes and gives the segment that
        /// mineral's colour.
        /// </summary>
        public void SetWeakPoint(int level)
        {
            WeakPoint = true;

            // This is just to protect us from going over the max level of minerals
            level = Math.Min(level, SpellCircle.Levels - 1);

            this.MineralLevel = level;

            // Get a new mineral
            this.MineralProperties = SpellCircle.Instance.MineralTypes[level, rand.Next(0, SpellCircle.NumberOfMineralTypes)];
            this.Color = MineralProperties.Color;
        }

        /// <summary>
        /// Marks tail and every segment after it as dying and unlinks them. Each waits its parent's
        /// WaitForDeath plus DeathTime, read before Parent is cleared. Example: when a killed
        /// segment sets its own wait to -0.5, its child waits 0, the next 0.5 and the next 1.0, so
        /// they fade in sequence. A segment with no parent keeps its current WaitForDeath.
        /// Recursion depth equals the tail length.
        /// </summary>
        public void DestroyTail(SnakeShadeBody tail)
        {
            if (tail == null) return;

            tail.Dying = true;
            tail.DeathTimer = 0f;
            if (tail.Parent != null)
            {
                tail.WaitForDeath = tail.Parent.WaitForDeath + SnakeShadeBody.DeathTime;
            }
            tail.Parent = null;
            tail.Head = null;
            // The recursion must come before Child is cleared, or the rest of the tail would be
            // lost.
            DestroyTail(tail.Child);
            tail.Child = null;
        }

        public override void Update(float frameTime)
        {
            base.Update(frameTime);

            // The result is unused; segments only follow and never turn.
            GameState.CollisionGrid.SnapToGrid(this);

            // Unlike in the head, this grows every frame with no cap.
            HurtTimer += frameTime;

            if (SoundTimer > 0.0f)
            {
                SoundTimer -= frameTime;
            }

            // Dying segments skip following and collisions: they wait out WaitForDeath, then fade
            // for DeathTime and remove themselves.
            if (Dying)
            {
                if (WaitForDeath > 0.0f)
                {
                    WaitForDeath -= frameTime;
                    return;
                }
                
                DeathTimer += frameTime;
                if (DeathTimer > DeathTime)
                {
                    GameState.GameActors.Remove(this);
                }
                return;
            }

            //Get the actor that comes before this one
            Vector2 parentPos;
            // The first segment follows the head; the others follow their parent.
            if (Parent == null)
            {
                parentPos = Head.Position;
            }
            else
            {
                parentPos = Parent.Position;
            }

            //find out what the limit is of how far we can be away from the parent
            //if we exceed it, then correct our position forcefully
            if (Vector2.Distance(Position, parentPos) > MaxFollowingDistance)
            {
                // Example: parent at (0, 0) and this segment at (2, 0) gives distance 2 > 0.9, so
                // the segment is pulled back to (0.9, 0) along the same line; closer segments stay
                // put.
                Vector2 directionVect;
                directionVect = Position - parentPos;
                directionVect.Normalize();
                Position = parentPos + directionVect * MaxFollowingDistance;
            }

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
                    // Stepping back keeps the loop on the actor that moved into slot e after the
                    // removal.
                    e--;

                    // End of dead check
                    if (Health <= 0.0f)
                    {
                        // Stop the actors deletion timer
                        WaitForDeath = -SnakeShadeBody.DeathTime;

                        // Mark all the tails after this one to be removed from the level
                        DestroyTail(Child);
                        Child = null;

                        // This guy needs to become the new weak point
                        MakeNewWeakPoint(this, 0, WeakPointStep);

                        // This segment leaves the actor list at once instead of fading.
                        actors.Remove(this);

                        // Each destroyed weak segment makes the head one unit faster, up to 8.
                        Head.Speed++;
                        if (Head.Speed >= 8.0f)
                        {
                            Head.Speed = 8.0f;
                        }

                        // Generate a mineral where the body part died
                        Actor mineral = new Mineral(Position, this.MineralProperties);
                        actors.Add(mineral);
                        
                        ShadeSounds = SpellCircle.Instance.SoundBank.GetCue("ShadeDeath");
                        ShadeSounds.Play();
                        return;
                    }
                }
            }

            ((PhysicsObjects.AABB)PhysicsShape).SetAABB(Position, Scale);
        }

        /// <summary>
        /// Walks up from body toward the head, copying body's MineralLevel into each parent on the
        /// way. Reaching the head first makes the head the weak point; otherwise the segment
        /// MaxWeakPointStep links up becomes one at MineralLevel + 1, with its own step doubled.
        /// Example: a level 2 weak point with step 5 dies, and the segment 5 links up becomes a
        /// level 3 weak point with step 10. Setting Head.WeakPoint directly leaves its red
        /// animation until its next turn.
        /// </summary>
        private void MakeNewWeakPoint(SnakeShadeBody body, int step, int MaxWeakPointStep)
        {
            if (body.Parent == null)
            {
                body.Head.WeakPoint = true;
                return;
            }

            if (step == MaxWeakPointStep )
            {
                body.SetWeakPoint(body.MineralLevel + 1);
                body.WeakPointStep = MaxWeakPointStep * 2;
                return;
            }

            body.Parent.MineralLevel = body.MineralLevel;

            MakeNewWeakPoint(body.Parent, step + 1, MaxWeakPointStep);
        }

        /// <summary>
        /// Starts from the segment's own colour, its mineral colour once it is a weak point and
        /// black before that; it is half alpha while hurt, and while dying alpha falls linearly, so
        /// at DeathTimer 0.25 it is 127.
        /// </summary>
        public override void Draw()
        {
            Color color = Color;
            if (HurtTimer < HurtTime)
            {
                color.A = 127;
            }
            if (Dying)
            {
                color.A = (byte)(255.0f * (SnakeShadeBody.DeathTime - DeathTimer) / SnakeShadeBody.DeathTime);
            }
            SpellCircle.Instance.DrawSprite(ObjectSprite, color);
        }
    }
}
