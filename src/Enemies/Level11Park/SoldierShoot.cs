/*
 * One-shot firing state for the park soldier. Enter starts the shooting animation and subscribes
 * to the enemy's animation-ended event. When that event fires, the soldier turns to face the
 * player, plays the bullet sound, spawns a bullet and returns to the state it came from. Exit
 * removes the handler again. Execute does nothing, because all the work is driven by the event.
 */
using System;
using Microsoft.Xna.Framework;
using Selvavan.Math;

namespace Selvavan.Microbes.Enemies.Level11Park
{
    public class SoldierShoot : State<Enemy>
    {
        #region Singleton Template
        private SoldierShoot()
        {
            if (_instance != null)
                throw new Exception("Singleton already created.");

            _instance = this;
        }

        static SoldierShoot _instance;
        public static SoldierShoot Instance
        {
            get
            {
                if (_instance == null)
                    new SoldierShoot();

                return _instance;
            }
        }
        #endregion

        public override string Name
        {
            get
            {
                return "Soldier Shoot State";
            }
        }

        public override void Enter(Enemy enemy)
        {
            enemy.SetAnimationTexture("Textures/Enemies/11-Park/SoldierShoot", 3, 3, 30, true, false, false);
            enemy.AnimationEndedEvent += enemy_AnimationEndedEvent;
        }

        void enemy_AnimationEndedEvent(object sender, EventArgs e)
        {
            Enemy source = sender as Enemy;
            if (source != null)
            {

                // Aim is taken when the animation ends, not when the state was entered, so the
                // shot follows a player who moved during the animation.
                source.Rotation = Selvavan.Math.Math.AngleFromVector(GameplayScreen.PlayerGork.Position - source.Position);

                Microbes.AudioManager.PlaySoundEffect(AudioManager.SoundEffectKeys.Bullet);
                // With this formula rotation 0 points along (0,1). The bullet spawns three Scale
                // units ahead of the soldier along that direction, and its other numeric arguments
                // are also scaled from the soldier's Scale.
                Vector2 firingDirection = new Vector2((float)-System.Math.Sin(source.Rotation), (float)System.Math.Cos(source.Rotation));
                Microbes.ObjectManager.AddObject(new Bullet(source.Position + firingDirection * source.Scale * 3f, source.Rotation, source.Scale * .5f, source.Scale * 7f, false, 3f));
                // Going back to PreviousState rather than a fixed state lets any state hand off to
                // shooting and resume afterwards.
                source.StateMachine.ChangeState(source.StateMachine.PreviousState);
            }
        }

        public override void Execute(Enemy enemy)
        {
        }

        public override void Exit(Enemy enemy)
        {
            enemy.AnimationEndedEvent -= enemy_AnimationEndedEvent;
        }

        public override bool OnMessage(Enemy enemy, Telegram msg)
        {
            return false;
        }
    }
}
