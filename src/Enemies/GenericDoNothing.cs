namespace Selvavan.Microbes.Enemies
{
    /// <summary>
    /// Just sort of sits there completely useless.
    /// </summary>
    /// <remarks>
    /// Why is this a state you ask?  There are times when using a state machine for every enemy
    /// would just be completely overly complex.  This class allows us to have a base enemy type
    /// that is just given a state of GenericDoNothing and never changes as long as the game is
    /// running.  This means that single or value-based enemies don't need to be completely independent
    /// special classes.
    /// </remarks>
    public class GenericDoNothing : State<Enemy>
    {
        static GenericDoNothing _instance;

        /// <summary>
        /// Singleton: a second construction throws, so use Instance.
        /// </summary>
        GenericDoNothing()
        {
            if (_instance != null)
                throw new System.Exception("Singleton already created.");
            _instance = this;
        }


        public static GenericDoNothing Instance
        {
            get
            {
                if (_instance == null)
                    new GenericDoNothing();
                return _instance;
            }
        }

        #region Overrides

        public override string Name
        {
            get { return "GenericDoNothing State"; }
        }


        public override void Enter(Enemy entity)
        {
            // Clearing both Path and Route stops any movement left over from an earlier state.
            entity.Path.Clear();
            entity.Route.Clear();
        }


        public override void Execute(Enemy enemy)
        {
        }


        public override void Exit(Enemy entity)
        {
        }


        public override bool OnMessage(Enemy entity, Telegram msg)
        {
            return false;
        }

        #endregion
    }
}
