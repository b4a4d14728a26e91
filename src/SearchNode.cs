/*
 * A node that pairs a world position with a short array named List. The constructor stores both as
 * given, with no checks.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Selvavan.Microbes
{
    public class SearchNode 
    {
        public Vector2 Position { get; set; }

        public short[] List { get; set; } 

        public SearchNode(Vector2 position, short[] list)
        {
            Position = position;
            List = list;
        }
    }
}
