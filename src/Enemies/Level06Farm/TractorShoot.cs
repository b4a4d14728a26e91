/*
 * One-shot firing state for the tractor. Entering plays the shooting animation and sound and
 * spawns one projectile at the tractor's position and heading. Nothing happens per tick; when the
 * animation ends, the handler switches the tractor back to TractorPatrol. While the tractor is in
 * this state, an end-of-route message resets its route index, moves it to a fixed far point and
 * stops it.
 */
using System;
using Microsoft.Xna.Framework;

namespace Selvavan.Microbes.Enemies.Level06Farm
{
    public class TractorShoot : State<Enemy>
    {
        private static TractorShoot _instance;

        private TractorShoot()
        {
            if (_instance != null)
                throw new Exception("Singleton already created.");

            _instance = this;
        }

        public static TractorShoot Instance
        {
            get
            {
                if (_instance == null)
                {
                    new TractorShoot();
                }

                return _instance;
            }
        }

        public override string Name
        {
            get { return "TractorShoot State"; }
        }

        public override void Enter(Enemy enemy)
        {
            enemy.SetAnimationTexture("Textures/Enemies/06-Farm/TractorShoot", 5, 6,
                30, true, false, false);

            // The handler is one instance method shared by all tractors, since the state is a
            // singleton; Exit unsubscribes it, so it fires once per visit.
            enemy.AnimationEndedEvent += FinishShooting;

            Microbes.AudioManager.PlaySoundEffect(AudioManager.SoundEffectKeys.PoohToss);

            // The projectile is half the tractor's scale, and the last argument grows with
            // difficulty: difficulty 2 gives 7.
            Microbes.ObjectManager.AddObject(
                new Projectile(enemy.Position, enemy.Rotation, enemy.Scale / 2,
                    5 + Microbes.Options.Difficulty));
        }

        public override void Execute(Enemy enemy)
        {
        }

        public override void Exit(Enemy enemy)
        {
            enemy.AnimationEndedEvent -= FinishShooting;
        }

        public override bool OnMessage(Enemy enemy, Telegram msg)
        {
            Tractor tractor = enemy as Tractor;

            // Messages for enemies that are not tractors are reported as unhandled.
            if (tractor == null)
            {
                return false;
            }

            switch (msg.MessageType)
            {
                case MessageTypes.ArrivedAtEndOfRoute:
                    tractor.CurrentRouteIndex = -1;
                    // Moving the tractor to a fixed point and zeroing its speed takes it out of
                    // play until something else repositions it.
                    enemy.Position = new Vector2(-1000, -1000);
                    enemy.Speed = 0;
                    return true;

                default:
                    return false;
            }
        }

        public void FinishShooting(object sender, EventArgs arguments)
        {
            Enemy enemy = sender as Enemy;

            if (enemy != null)
            {
                enemy.StateMachine.ChangeState(TractorPatrol.Instance);
            }
        }
    }
}
