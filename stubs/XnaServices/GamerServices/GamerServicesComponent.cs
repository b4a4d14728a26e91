// Stand-in for XNA 4.0's Microsoft.Xna.Framework.GamerServices.GamerServicesComponent, which MonoGame
// lacks. XNA's ran the sign-in and system-guide service each frame; that service is not rebuilt here,
// so this component only takes its place in Game.Components and does nothing.
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// Plain stand-in for the gamer services component: there is no sign-in service to run.
    /// </summary>
    public class GamerServicesComponent : GameComponent
    {
        /// <summary>
        /// Creates the component for the given game.
        /// </summary>
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }
}
