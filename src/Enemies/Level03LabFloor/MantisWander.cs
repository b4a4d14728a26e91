/*
 * Idle behaviour for the mantis: it clears the alerted flag on entry, and switches to MantisPursue
 * the moment the player comes into vision. Otherwise it roams between random points, but new
 * wander targets are only chosen while the mantis is smaller than the player. When that is not the
 * case, an emptied path stays empty.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Selvavan.Math;

namespace Selvavan.Microbes.Enemies.Level03LabFloor
{   
    public class MantisWander : State<Enemy>
    {
        #region Singleton Template
        private MantisWander()
        {
            if (_instance != null)
                throw new Exception("Singleton already created.");

            _instance = this;
        }

        static MantisWander _instance;
        public static MantisWander Instance
        {
            get
            {
                if (_instance == null)
                    new MantisWander();

                return _instance;
            }
        }
        #endregion

        public override string Name
        {
            get
            {
                return "MantisWander State";
            }
        }

        public override void Enter(Enemy entity)
        {
            entity.IsAlerted = false;
        }

        public override void Execute(Enemy enemy)
        {
            if (enemy.GorkInVisionRadius)
            {
                enemy.StateMachine.ChangeState(MantisPursue.Instance);
                return;
            }

            // All three conditions must hold: a path exists, it has been used up, and the mantis's
            // EffectiveSize is strictly below the player's. An equal size does not pick a new
            // target.
            if (enemy.Path != null && enemy.Path.Count == 0 && enemy.EffectiveSize < GameplayScreen.PlayerGork.EffectiveSize)
            {
                // Integer division happens before the multiply, and Random.Next's upper bound is
                // exclusive. For an X extent of 1000 this gives 125 and 1000/8*7 = 875, so destX
                // lies in [125, 875).
                int destX = Microbes.Random.Next((int)GameplayScreen.LevelExtents.X / 8, (int)GameplayScreen.LevelExtents.X / 8 * 7);
                int destY = Microbes.Random.Next((int)GameplayScreen.LevelExtents.Y / 8, (int)GameplayScreen.LevelExtents.Y / 8 * 7);

                Vector2 dest = new Vector2(destX, destY);
                enemy.Path = PathManager.Path(enemy.Position, dest, enemy.CollisionCircle.Radius);
            }
        }

        public override void Exit(Enemy entity)
        {
            
        }

        public override bool OnMessage(Enemy entity, Telegram msg)
        {
            return false;
        }
    }
}
