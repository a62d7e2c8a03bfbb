/*
 * Actor that spins a looping portal animation and, on each update, moves its box to its current
 * position and checks every game actor. The first colliding player makes it ask the game state to
 * load its stored level path, and then it stops checking.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using XNAGame.Animations;

namespace XNAGame.Gameplay
{
    class Teleporter : Actor
    {
        bool HasBeenCalled;
        String LevelPath;
        MainGameState GameState;

        float Timer;
        public Teleporter(String path, MainGameState GameState)
        {
            ActorType = ACTOR_TYPES.TELEPORTER;
            
            // HasBeenCalled is a per-instance field that starts false, so this sprite sheet load
            // runs for each new teleporter.
            if (!HasBeenCalled)
            {
                SpellCircle.Instance.assets.LoadSpriteSheet("BallAnimation");
                HasBeenCalled = true;
                
            }
            
            LevelPath = path;
            this.GameState = GameState;
            Position = new Vector2(0,0);
            Scale = new Vector2(1,1);
            Color = Microsoft.Xna.Framework.Color.White;
            ObjectSprite = new Sprite(new AnimationPlayer(), Position,Scale , 0  );
            
            ObjectSprite.SpriteAnimation.StartAnimation(true, SpellCircle.Instance.assets.GetAnimation("Portal1"));
            PhysicsShape = new PhysicsObjects.AABB(Position, Scale);
        }


        public override void Update(float frameTime)
        {
            base.Update(frameTime);
            Timer += frameTime;
            // Rotation is ten times the summed frame time, so a Timer of 0.5 gives a rotation of
            // 5.
            ObjectSprite.Rotation = 10*Timer;
            ((PhysicsObjects.AABB)PhysicsShape).SetAABB(Position, Scale);

            List<XNAGame.Actor> Actors = GameState.GameActors;

            for (int i =0; i < Actors.Count; i++)
            {
                if (CheckCollision(Actors[i]))
                {
                    if (Actors[i].ActorType == Actor.ACTOR_TYPES.PLAYER)
                    {
                        GameState.LoadNewLevel(LevelPath);
                        // Returning at once ends the scan after the load request, so a level is
                        // requested at most once per update.
                        return;
                    }
                }
            }


        }






    }
}
