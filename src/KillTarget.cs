/*
 * Treats the level goal as met once the named object is marked for death. Success looks the object
 * up by ObjectToDestroy until it is found and then reports its MarkedForDeath flag, and
 * GoalPosition follows the object once it has been found.
 */
namespace Selvavan.Microbes
{
    using Microsoft.Xna.Framework;

    public class KillTarget : LevelSuccessEvaluator
    {
        private IGameObject target;

        public string ObjectToDestroy { get; set; }

        public KillTarget()
        {
        }

        public KillTarget(string objectToDestoy)
        {
            ObjectToDestroy = objectToDestoy;
        }

        
        /// <summary>
        /// The call that first finds the target still returns false. If FindObject returns null,
        /// the lookup repeats on every later call.
        /// </summary>
        public override bool Success
        {
            get
            {
                if (target == null)
                {
                    target = Microbes.ObjectManager.FindObject(ObjectToDestroy);
                }
                else
                {
                    return target.MarkedForDeath;
                }

                return false;
            }
        }
        public override void Update(GameTime gameTime)
        {
        }

        public override Vector2? GoalPosition 
        {
            get
            {
                return target == null ? (Vector2?)null : target.Position;
            }
        }

        public override string GoalText
        {
            get
            {
                return "Kill " + ObjectToDestroy;
            }
        }
    }
}
