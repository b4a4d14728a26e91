using Microsoft.Xna.Framework;

namespace Selvavan.Microbes.Enemies.Level06Farm
{
    public class Pumpkin : State<Enemy>
    {
        private static Pumpkin _instance;

        private Pumpkin()
        {
            if (_instance != null)
                throw (new System.Exception("Singleton already created."));

            _instance = this;
        }


        public static Pumpkin Instance
        {
            get
            {
                if (_instance == null)
                    new Pumpkin();

                return _instance;
            }
        }


        public override string Name
        {
            get { return "Pumpkin State"; }
        }

        /// <summary>
        /// Called when a microbe first enters the Pumpkin state
        /// </summary>
        public override void Enter(Enemy enemy)
        {
            // Kept as a singleton; the state holds no data for any single enemy.
            enemy.SetAnimationTexture("Textures/Enemies/06-Farm/Pumpkin", 3, 5, 30, true, true, false);
        }

        /// <summary>
        /// Called every frame
        /// </summary>
        public override void Execute(Enemy enemy)
        {
            // The roll is made against AggressionFactor every frame, so 0.1 triggers on about one
            // frame in ten. The trigger range scales with the player, not the pumpkin: player
            // scale 1 gives 128 units.
            if (Microbes.Random.NextDouble() <= enemy.AggressionFactor)
                if (Vector2.Distance(GameplayScreen.PlayerGork.Position, enemy.Position) < GameplayScreen.PlayerGork.Scale * 128) enemy.StateMachine.ChangeState(PumpkinExplode.Instance);

        }

        /// <summary>
        /// Called when a microbe first exits the Pumpkin state
        /// </summary>
        public override void Exit(Enemy enemy)
        {

        }

        /// <summary>
        /// Called when the microbe receives a message
        /// </summary>
        public override bool OnMessage(Enemy enemy, Telegram msg)
        {
            return false;
        }
    }
}
