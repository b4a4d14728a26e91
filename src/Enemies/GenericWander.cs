/*
 * Wander behaviour used by enemies: each update it hands control to GenericRespond as soon as the
 * player is in vision, and otherwise picks a random destination whenever the current path has been
 * used up. A single lazily created instance is shared by every enemy in this state, so all
 * per-enemy data lives on the Enemy itself.
 */
using System;
using Microsoft.Xna.Framework;
using Selvavan.Math;

namespace Selvavan.Microbes.Enemies
{   
    public class GenericWander : State<Enemy>
    {
        #region Singleton Template
        private GenericWander()
        {
            if (_instance != null)
                throw new Exception("Singleton already created.");

            _instance = this;
        }

        static GenericWander _instance;
        public static GenericWander Instance
        {
            get
            {
                if (_instance == null)
                    new GenericWander();

                return _instance;
            }
        }
        #endregion

        public override string Name
        {
            get
            {
                return "GenericWander State";
            }
        }

        public override void Enter(Enemy entity)
        {

        }

        public override void Execute(Enemy enemy)
        {
            if (enemy.GorkInVisionRadius)
            {
                enemy.StateMachine.ChangeState(GenericRespond.Instance);
                return;
            }

            // New paths are only made once the queue is empty, so an enemy walks its route to the
            // end. Targets fall in the middle three quarters of each axis: for an X extent of 800,
            // X is drawn from [100, 700), because Random.Next excludes its upper bound.
            if (enemy.Path.Count == 0)
                enemy.Path = PathManager.Path(enemy.Position, new Vector2(Microbes.Random.Next((int)GameplayScreen.LevelExtents.X / 8, (int)GameplayScreen.LevelExtents.X / 8 * 7), Microbes.Random.Next((int)GameplayScreen.LevelExtents.Y / 8, (int)GameplayScreen.LevelExtents.Y / 8 * 7)), enemy.CollisionCircle.Radius);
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
