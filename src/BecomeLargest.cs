/*
 * Reports level success once no Gork among the microbe objects has a larger Scale than the
 * player's. It also points the goal marker at the first microbe that is not the player.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Selvavan.Microbes
{
    public class BecomeLargest : LevelSuccessEvaluator
    {
        public override bool Success
        {
            get {
                List<IGameObject> gorks = Microbes.ObjectManager.FindObjects(ObjectType.Microbe);
                foreach (IGameObject gork in gorks)
                {
                    // The comparison is strict, so a Gork of exactly the player's Scale still
                    // counts as success.
                    if (gork is Gork && GameplayScreen.PlayerGork.Scale < gork.Scale)
                        return false;
                }
                return true;
            }
        }
        public override void Update(GameTime gameTime)
        {
        }

        public override Vector2? GoalPosition
        {
            get
            {
                List<IGameObject> gorks = Microbes.ObjectManager.FindObjects(ObjectType.Microbe);
                foreach (IGameObject gork in gorks)
                {
                    // Takes the first other microbe whatever its type or size, so the marker may
                    // point at one the player already outgrew. Returns null when the player is the
                    // only microbe.
                    if (gork != GameplayScreen.PlayerGork)
                        return gork.Position;
                }
                return null;
            }
        }

        public override string GoalText
        {
            get { return "Get Larger"; }
        }
    }
}
