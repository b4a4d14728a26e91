// Stand-in for XNA 4.0's Microsoft.Xna.Framework.GamerServices.Guide, which MonoGame lacks.
// There is no system guide here: nothing is ever shown, so IsVisible is false and ShowSignIn and
// ShowMarketplace show nothing. IsTrialMode is a purchase check with no store behind it: it answers
// trial (unpaid), and only the tests (InternalsVisibleTo) can set it otherwise.
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// Plain stand-in for the system guide.
    /// </summary>
    public static class Guide
    {
        /// <summary>
        /// Whether the game runs unpaid. No purchase can be made here, so it stays true; the setter
        /// is for the tests only.
        /// </summary>
        public static bool IsTrialMode { get; internal set; } = true;

        /// <summary>
        /// Whether a guide overlay is on screen; none is ever shown.
        /// </summary>
        public static bool IsVisible
        {
            get { return false; }
        }

        /// <summary>
        /// Would show the sign-in panes; the local profile is always signed in, so nothing is shown.
        /// </summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
        }

        /// <summary>
        /// Would show the store for the player; there is no store, so nothing is shown.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
        }
    }
}
