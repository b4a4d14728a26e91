/*
 * Carries the PlayerIndex of the player who raised an event; it is set once in the constructor.
 */
using System;
using Microsoft.Xna.Framework;

namespace Selvavan.Microbes
{
    class PlayerIndexEventArgs : EventArgs
    {
        public PlayerIndexEventArgs(PlayerIndex playerIndex)
        {
            PlayerIndex = playerIndex;
        }

        public PlayerIndex PlayerIndex { get; private set; }
    }
}
