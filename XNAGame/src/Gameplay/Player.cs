/*
 * MineralProperties is a plain bag of spell stats that minerals carry and the player equips.
 * Player is the controllable wizard: each Update it regenerates health, counts down a hurt period,
 * and moves with WASD or slides along a knockback. It also keeps the camera following, fires spell
 * particles while Space or the left button is held, and handles contact with enemies and minerals
 * in MainGameState.GameActors. A fired spell blends the stats of up to three equipped minerals,
 * falling back to built-in defaults when none are equipped. Direction is saved at the end of
 * Update, so animation changes and keyboard aiming compare against the previous frame.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using XNAGame;
using XNAGame.Animations;
using XNAGame.PhysicsObjects;
using System.Collections.Generic;
using System;
using Microsoft.Xna.Framework.Audio;

namespace XNAGame.Gameplay
{
    public class MineralProperties
    {
        public string Name;
        public Color Color = Color.White;
        public float Speed;
        public float Life;
        public int RecursionDepth;
        /// <summary>
        /// Defaults: every recursion succeeds, with one branch per step, a 60 degree (pi/3) spread,
        /// damage 1 and level 1.
        /// </summary>
        public float RecursionSuccessRate = 1.0f;
        public int RecursionBreadth = 1;
        public float FireRate = 1.0f;
        public float SpreadAngle = (float)Math.PI / 3.0f;
        public float Homing;
        public float Damage = 1.0f;
        public int Level = 1;
    }


    public class Player : Actor
    {
        /// <summary>
        /// Flag bits combine, so holding W and D gives UP | RIGHT = 5; opposite keys set both bits.
        /// </summary>
        [Flags]
        enum DIRECTIONS
        {
            UP = 1,
            DOWN = 2,
            RIGHT = 4,
            LEFT = 8
        }

        MainGameState GameState;
        Cue AttackSound;
        Vector2 KnockBackVelocity;
        float Speed = 5.0f;
        const float MaxHealth = 5.0f;
        float Health = MaxHealth;
        /// <summary>
        /// Measured in Update calls, not seconds: a hit locks out movement input for about 20
        /// frames.
        /// </summary>
        const int HurtTime = 20;
        /// <summary>
        /// Starts above HurtTime so the player begins unhurt and able to move.
        /// </summary>
        int HurtTimer = HurtTime + 1;
        LifeBar LifeBar = new LifeBar();
        DIRECTIONS Direction = DIRECTIONS.DOWN;
        float KnockBackSpeed = 5.0f;
        /// <summary>
        /// Three equipped mineral slots feed spells; twelve inventory slots hold the overflow.
        /// </summary>
        public const int MaxNumMinerals = 3;
        public const int MaxInvMinerals = 12;
        public MineralProperties[] Minerals = new MineralProperties[MaxNumMinerals];
        public MineralProperties[] Inventory = new MineralProperties[MaxInvMinerals];
        MineralProperties defaultSpellProperties = new MineralProperties();
        /// <summary>
        /// At most one shot per 0.5 s; the timer starts at 0.5 so the first press fires at once.
        /// </summary>
        float SpellRateOfFire = 0.5f;
        float SpellTimeSinceLastFire = 0.5f;

        public Player(MainGameState gameState)
        {
            this.GameState = gameState;
            // Spell stats used when no mineral is equipped; breadth and spread keep the class
            // defaults of 1 and pi/3.
            defaultSpellProperties.Color = new Color(255,255,255);
            defaultSpellProperties.Life = 0.2f;
            defaultSpellProperties.Name = "";
            defaultSpellProperties.RecursionDepth = 1;
            defaultSpellProperties.Speed = 0.4f;
            defaultSpellProperties.RecursionSuccessRate = 1.0f;
            Position = new Vector2(0.0f, 0.0f);
            Scale = new Vector2(1.0f, 1.0f);
            ObjectSprite = new Sprite(new AnimationPlayer(), Position, Scale, 0.0f);
            ObjectSprite.SpriteAnimation.StartAnimation(true, SpellCircle.Instance.assets.GetAnimation("WizardAnimationDown"));
            // The collision box is sized 0.4 times the scale on each axis and is moved to Position
            // every Update.
            this.PhysicsShape = new AABB(this.Position, new Vector2(this.Scale.X * 0.4f, this.Scale.Y * 0.4f));
        }

        public override void Update(float frameTime)
        {
            DIRECTIONS direction = 0;
            Input input = SpellCircle.Instance.Input;
            AssetManager assets = SpellCircle.Instance.assets;

            // Regenerates 0.12 health per second, capped at 5; going from 4 to full takes about
            // 8.3 s.
            Health += 0.12f * frameTime;
            if (Health > MaxHealth)
            {
                Health = MaxHealth;
            }

            LifeBar.SetLifeRatio(Health / MaxHealth);

            // HurtTimer counts up one per frame and stops at HurtTime + 1, which re-enables input.
            if (HurtTimer <= HurtTime)
            {
                HurtTimer++;
            }

            if (HurtTimer > HurtTime)
            {
                // The animation is paused by default and unpaused by any movement key, so the
                // standing wizard holds a still frame.
                ObjectSprite.SpriteAnimation.Pause();

                if (input.IsKeyPressed(Keys.D))
                {
                    // Speed is 5 world units per second along each axis held.
                    Position.X += Speed * frameTime;
                    direction |= DIRECTIONS.RIGHT;
                    ObjectSprite.SpriteAnimation.Unpause();
                }

                if (input.IsKeyPressed(Keys.A))
                {
                    Position.X -= Speed * frameTime;
                    direction |= DIRECTIONS.LEFT;
                    ObjectSprite.SpriteAnimation.Unpause();
                }

                if (input.IsKeyPressed(Keys.W))
                {
                    Position.Y += Speed * frameTime;
                    direction |= DIRECTIONS.UP;
                    ObjectSprite.SpriteAnimation.Unpause();
                }

                if (input.IsKeyPressed(Keys.S))
                {
                    Position.Y -= Speed * frameTime;
                    direction |= DIRECTIONS.DOWN;
                    ObjectSprite.SpriteAnimation.Unpause();
                }

                // Restarts the walk animation only when the set of held keys changes. Left wins
                // over right, then up, and anything else, including no keys, shows the down
                // animation; e.g. W+A plays the left animation.
                if (Direction != direction)
                {
                    AnimationPlayer aPlayer = ObjectSprite.SpriteAnimation;

                    if ((direction & DIRECTIONS.LEFT) == DIRECTIONS.LEFT)
                    {
                        aPlayer.StartAnimation(true, assets.GetAnimation("WizardAnimationLeft"));
                    }
                    else if ((direction & DIRECTIONS.RIGHT) == DIRECTIONS.RIGHT)
                    {
                        aPlayer.StartAnimation(true, assets.GetAnimation("WizardAnimationRight"));
                    }
                    else if ((direction & DIRECTIONS.UP) == DIRECTIONS.UP)
                    {
                        aPlayer.StartAnimation(true, assets.GetAnimation("WizardAnimationUp"));
                    }
                    else
                    {
                        aPlayer.StartAnimation(true, assets.GetAnimation("WizardAnimationDown"));
                    }
                }
            }
            else
            {
                // During the hurt period, movement input is ignored and the player slides along
                // the knockback velocity instead.
                Position += KnockBackVelocity * frameTime;
            }

            if (input.IsKeyPressed(Keys.O))
            {
                ObjectSprite.Rotation += 1.0f;
            }
            else if (input.IsKeyPressed(Keys.K))
            {
                ObjectSprite.Rotation -= 1.0f;
            }

            // Grid snapping runs before the camera and the collision box read Position, so both
            // see the value after snapping.
            GameState.CollisionGrid.SnapToGrid(this);

            UpdateCamera(frameTime);
            ((AABB)this.PhysicsShape).UpdatePosition(Position);

            // Accumulates every frame, firing or not, so the rate check in SpellAttack measures
            // real elapsed time.
            SpellTimeSinceLastFire += frameTime;

            // Held input (pressed, not triggered) fires repeatedly, limited by SpellRateOfFire.
            if (SpellCircle.Instance.Input.IsKeyPressed(Keys.Space) || input.IsMouseButtonPressed(MouseButton.Left))
            {
                SpellAttack(frameTime);
            }

            UpdateCollisions();

            // base.Update copies the final Position and Scale into the sprite after all movement
            // this frame.
            base.Update(frameTime);

            // Saved last, so the animation check above and keyboard aiming in GetAttackDirection
            // both use the previous frame's keys.
            Direction = direction;
        }

        private void UpdateCamera(float frameTime)
        {
            // The camera stays put while the player is within a box of 10% of the projection plane
            // around its centre; beyond that it moves half the overshoot per frame. E.g. a plane
            // width of 20 with the camera at x 0 gives limits of plus or minus 1, so a player at x
            // 3 overshoots by 2 and the camera moves to x 1.
            Camera2D cam = SpellCircle.Instance.Camera;
            float clampFrac = 0.1f;
            float leftLimit = cam.Position.X - clampFrac * cam.ProjectionPlaneWidth / 2.0f;
            float rightLimit = cam.Position.X + clampFrac * cam.ProjectionPlaneWidth / 2.0f;
            float topLimit = cam.Position.Y + clampFrac * cam.ProjectionPlaneHeight / 2.0f;
            float bottomLimit = cam.Position.Y - clampFrac * cam.ProjectionPlaneHeight / 2.0f;

            Vector2 diff = new Vector2(0.0f, 0.0f);
            if (this.Position.X > rightLimit)
            {
                diff.X = this.Position.X - rightLimit;
            }
            else if (this.Position.X < leftLimit)
            {
                diff.X = this.Position.X - leftLimit;
            }

            if (this.Position.Y > topLimit)
            {
                diff.Y = this.Position.Y - topLimit;
            } 
            else if (this.Position.Y < bottomLimit)
            {
                diff.Y = this.Position.Y - bottomLimit;
            }
            
            cam.Position += diff / 2.0f;
        }

        private void SpellAttack(float frameTime)
        {
            float red = 0;
            float green = 0;
            float blue = 0;
            float speed = 0;
            float life = 0;
            float homing = 0;
            int depth = 0;
            int breadth = 1;
            float spreadAngle = 0;
            float recSucc = 0;
            float damage = 0;
            int hash = 0;
            
            bool mineralPresent = false;
            float numMinerals = 0;

            // Minerals are counted first so each one's share can be divided in as it is summed.
            for (int i = 0; i < MaxNumMinerals; i++)
            {
                if (Minerals[i] != null)
                {
                    numMinerals++;
                }
            }

            for (int i = 0; i < MaxNumMinerals; i++)
            {
                if (Minerals[i] != null)
                {
                    mineralPresent = true;

                    float tempF = Minerals[i].Color.R / 255.0f;
                    // Colour, speed, success rate, spread, life, damage and homing are averaged
                    // over the equipped minerals, while depth and breadth are summed, with breadth
                    // starting at 1. E.g. two minerals with speeds 0.4 and 0.8 give 0.6, and two
                    // with breadth 1 give breadth 3.
                    red += tempF / numMinerals;

                    tempF = Minerals[i].Color.G / 255.0f;
                    green += tempF / numMinerals;

                    tempF = Minerals[i].Color.B / 255.0f;
                    blue += tempF / numMinerals;

                    depth += Minerals[i].RecursionDepth;
                    breadth += Minerals[i].RecursionBreadth;
                    speed += Minerals[i].Speed / numMinerals;
                    recSucc += Minerals[i].RecursionSuccessRate / numMinerals;
                    spreadAngle += Minerals[i].SpreadAngle / numMinerals;
                    life += Minerals[i].Life / numMinerals;
                    damage += Minerals[i].Damage / numMinerals;

                    // hash mixes the running averages, the depth, the slot index and the mineral
                    // object's own hash code; it picks the particle colour below.
                    hash += spreadAngle.GetHashCode() + recSucc.GetHashCode() + depth.GetHashCode() + i.GetHashCode() + Minerals[i].GetHashCode();

                    homing += Minerals[i].Homing / numMinerals;
                }
            }
            // A palette of 15 colours indexed by |hash| mod 15; with no minerals, hash stays 0 and
            // the first entry is used.
            Color[] colorArray =
                {
                    Color.Red,
                    Color.Lime,
                    Color.Blue,
                    Color.Purple,
                    Color.SkyBlue,
                    Color.Yellow,
                    Color.Orange,
                    Color.BlueViolet,
                    Color.Cyan,
                    Color.Violet,
                    Color.Indigo,
                    Color.AliceBlue,
                    Color.White,
                    Color.OrangeRed,
                    Color.Crimson
                };

            // Without minerals the spell uses defaultSpellProperties, damage 1 and zero homing.
            if (!mineralPresent)
            {
                red = 1.0f;
                blue = 1.0f;
                green = 1.0f;
                speed = defaultSpellProperties.Speed;
                life = defaultSpellProperties.Life;
                depth = defaultSpellProperties.RecursionDepth;
                breadth = defaultSpellProperties.RecursionBreadth;
                spreadAngle = defaultSpellProperties.SpreadAngle;
                recSucc = defaultSpellProperties.RecursionSuccessRate;
                damage = 1.0f;
            }

            // Returns without firing until SpellRateOfFire seconds have passed since the last
            // shot.
            if (SpellTimeSinceLastFire < SpellRateOfFire)
            {
                return;
            }

            AttackSound = SpellCircle.Instance.SoundBank.GetCue("Whoosh");
            AttackSound.Play();

            SpellTimeSinceLastFire = 0.0f;

            Vector2 direction = GetAttackDirection();
            // With nothing to aim along (no walking key held, or opposite ones), the spell goes
            // down, the way the standing wizard faces.
            if (direction == Vector2.Zero)
            {
                direction = new Vector2(0.0f, -1.0f);
            }
            // Normalizing needs a non-zero vector, which the fallback above guarantees.
            direction.Normalize();

            SpellParticle particle = new SpellParticle(GameState);

            particle.LifeSpan = life;
            particle.Direction = direction;
            particle.Position = this.Position;
            particle.Color = colorArray[(System.Math.Abs(hash) % colorArray.Length)];
            particle.Speed = speed;
            particle.RecursionDepth = depth;
            particle.RecursionBreadth = breadth;
            particle.RecursionSuccessRate = recSucc;
            particle.SpreadAngle = spreadAngle;
            particle.Damage = damage;
            particle.Update(0.0f);
            // Homing is squared, so an average of 0.5 becomes 0.25.
            particle.Homing = homing * homing;
            particle.Player = this;
            // Descendants are spawned last, once every stat, Homing and the Player reference are
            // set.
            particle.SpawnDescendents();
        }

        public override void Draw()
        {
            // Tinted red for the first 20 frames after a hit; the frame where HurtTimer equals
            // HurtTime is drawn normally, though input is still locked.
            if (HurtTimer < HurtTime)
            {
                SpellCircle.Instance.DrawSprite(ObjectSprite, Color.Red, 0.0f);
            }
            else
            {
                SpellCircle.Instance.DrawSprite(ObjectSprite, Color, 0.0f);
            }
            LifeBar.Draw();
        }

        private void UpdateCollisions()
        {
            List<Actor> actors = GameState.GameActors;

            for (int i = 0; i < actors.Count; i++)
            {
                if (actors[i] is Enemy && CheckCollision(actors[i]))
                {
                    // Integer HurtTime / 4 is 5, so after a hit the player can be damaged again
                    // once HurtTimer reaches 6, while the knockback is still running.
                    if (HurtTimer > (HurtTime / 4))
                    {
                        Health -= 1;
                        HurtTimer = 0;
                        LifeBar.SetLifeRatio(Health / MaxHealth);
                        // Knockback points from the enemy to the player and is scaled to
                        // KnockBackSpeed, 5 units per second.
                        KnockBackVelocity = this.Position - actors[i].Position;
                        KnockBackVelocity.Normalize();
                        KnockBackVelocity *= KnockBackSpeed;

                        if (Health <= 0)
                        {
                            // At zero health, the current state is swapped for a GameOverState.
                            SpellCircle.Instance.GameStateManager.ChangeCurrentState(new GameOverState());
                        }
                    }
                }

                if (actors[i].ActorType == ACTOR_TYPES.MINERAL && CheckCollision(actors[i]))
                {
                    // A touched mineral fills the first empty equipped slot, or else the first
                    // empty inventory slot, and is removed from the actor list; if both are full
                    // it stays in the world.
                    bool mineralAdded = false;
                    for (int j = 0; j < MaxNumMinerals; j++)
                    {
                        if (Minerals[j] == null)
                        {
                            Minerals[j] = ((Mineral)actors[i]).MineralProperties;
                            actors.Remove(actors[i]);
                            // The decrement keeps the loop on the actor that shifted into the
                            // removed slot.
                            i--;
                            mineralAdded = true;
                            break;
                        }
                    }
                    if (!mineralAdded)
                    {
                        for (int j = 0; j < MaxInvMinerals; j++)
                        {
                            if (Inventory[j] == null)
                            {
                                Inventory[j] = ((Mineral)actors[i]).MineralProperties;
                                actors.Remove(actors[i]);
                                i--;
                                break;
                            }
                        }
                    }
                }
            }
        }

        private Vector2 GetAttackDirection()
        {
            Vector2 attackDir = new Vector2(0.0f, 0.0f);

            // Keyboard aiming sums unit vectors for the previous frame's direction bits; e.g. UP |
            // RIGHT gives (1, 1), normalized later to about (0.71, 0.71). Opposite keys cancel to
            // zero, and the spell then falls back to firing down.
            if (SpellCircle.Instance.CurrentAimingStyle == SpellCircle.AimingStyle.Keyboard)
            {
                if ((Direction & DIRECTIONS.RIGHT) != 0)
                {
                    attackDir += new Vector2(1.0f, 0.0f);
                }

                if ((Direction & DIRECTIONS.LEFT) != 0)
                {
                    attackDir += new Vector2(-1.0f, 0.0f);
                }

                if ((Direction & DIRECTIONS.UP) != 0)
                {
                    attackDir += new Vector2(0.0f, 1.0f);
                }

                if ((Direction & DIRECTIONS.DOWN) != 0)
                {
                    attackDir += new Vector2(0.0f, -1.0f);
                }
            }
            else
            {
                // Mouse aiming points from the player toward the cursor's world position.
                Vector2 mouseCoords = GetMouseCoordsWorldSpace();
                attackDir = mouseCoords - this.Position;
            }
            return attackDir;
        }
    }

}
