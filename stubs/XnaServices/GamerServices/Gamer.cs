// Stand-in for XNA 4.0's Microsoft.Xna.Framework.GamerServices.Gamer, SignedInGamer and
// SignedInGamerCollection, which MonoGame lacks. The sign-in service is not rebuilt: every
// controller is played by one plain local profile, never signed in to LIVE and not a guest.
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// A player profile.
    /// </summary>
    public abstract class Gamer
    {
        private static readonly SignedInGamerCollection _signedInGamers = new SignedInGamerCollection();

        /// <summary>
        /// The profiles signed in on this machine, by controller.
        /// </summary>
        public static SignedInGamerCollection SignedInGamers
        {
            get { return _signedInGamers; }
        }
    }

    /// <summary>
    /// The local profile: signed in on this machine only.
    /// </summary>
    public sealed class SignedInGamer : Gamer
    {
        /// <summary>
        /// There is no LIVE service here.
        /// </summary>
        public bool IsSignedInToLive
        {
            get { return false; }
        }

        /// <summary>
        /// The local profile is the machine's own user, not a guest.
        /// </summary>
        public bool IsGuest
        {
            get { return false; }
        }
    }

    /// <summary>
    /// The signed-in profiles by controller.
    /// </summary>
    public sealed class SignedInGamerCollection
    {
        private readonly SignedInGamer _localGamer = new SignedInGamer();

        /// <summary>
        /// The profile playing on the given controller: the one local profile for every controller.
        /// </summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get { return _localGamer; }
        }
    }
}
