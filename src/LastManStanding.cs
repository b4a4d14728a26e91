/*
 * Level goal that is met when every Enemy-type object is the player, which includes having no
 * enemies left. GoalPosition instead searches Microbe-type objects and returns the first one that
 * is not the player, or null when there is none. Update does nothing.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace Selvavan.Microbes
{
    public class LastManStanding : LevelSuccessEvaluator
    {
        public override bool Success
        {
            get 
            {
                List<IGameObject> enemies = Microbes.ObjectManager.FindObjects(ObjectType.Enemy);
                // All returns true on an empty list, so a level with no enemies left counts as a
                // success.
                return enemies.All(gameObject => gameObject == GameplayScreen.PlayerGork);
            }
        }

        public override void Update(GameTime gameTime)
        {
        }

        public override Vector2? GoalPosition
        {
            get
            {
                List<IGameObject> enemies = Microbes.ObjectManager.FindObjects(ObjectType.Microbe);
                
                // The loop returns on its first match, so at most one position is ever produced.
                foreach (IGameObject enemy in enemies.Where(gameObject => gameObject != GameplayScreen.PlayerGork))
                {
                    return enemy.Position;
                }

                return null;
            }
        }

        public override string GoalText
        {
            get { return "Kill All Enemies"; }
        }
    }
}
