using Microsoft.Xna.Framework;

namespace Selvavan.Microbes.Enemies.Level01Petri
{
    /// <summary>
    /// Orbitus idle state. It holds still until it sees the player or is told where the player is.
    /// </summary>
    public class OrbitusWait : State<Enemy>
    {
        private static OrbitusWait _instance;


        private OrbitusWait()
        {
            if (_instance != null)
            {
                throw new System.Exception("Singleton already created.");
            }

            _instance = this;
        }


        public static OrbitusWait Instance
        {
            get
            {
                if (_instance == null)
                {
                    // This uses lazy evaluation, creating the instance
                    // only when needed.
                    new OrbitusWait();
                }

                return _instance;
            }
        }


        public override string Name
        {
            get
            {
                return "OrbitusWait State";
            }
        }


        public override void Enter(Enemy entity)
        {
            // Drops any leftover path so the orbitus stays where it is while waiting. This assumes
            // Path is not null.
            entity.Path.Clear();
        }


        public override void Execute(Enemy enemy)
        {
            if (enemy.GorkInVisionRadius )
            {
                // Rolled every tick while the player is visible, so a higher AggressionFactor
                // means a quicker attack on average.
                if (Microbes.Random.NextDouble() <= enemy.AggressionFactor)
                {
                    enemy.StateMachine.ChangeState(OrbitusAttack.Instance);
                }
            }
        }


        public override void Exit(Enemy entity)
        {
        }


        public override bool OnMessage(Enemy entity, Telegram msg)
        {
            // A sighting message must carry the player's position as a Vector2 in ExtraInfo.
            // Messages without it are ignored.
            if (msg.MessageType == MessageTypes.PlayerSighted 
                && msg.ExtraInfo is Vector2 )
            {
                var path = PathManager.Path(entity.Position, (Vector2)msg.ExtraInfo, entity.CollisionCircle.Radius, false);
                entity.Path = PathManager.SmoothPath(entity.Position, path, entity.CollisionCircle.Radius);
                // The path is set before the state change, so OrbitusSeek.Enter sees the new path
                // when it runs.
                entity.StateMachine.ChangeState(OrbitusSeek.Instance);
            }

            // Returns false even when the message was acted on, so a caller treats it as
            // unhandled.
            return false;
        }
    }
}
