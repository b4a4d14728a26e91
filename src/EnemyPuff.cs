/*
 * Enemy puff animation sprite with fixed texture and playback settings, drawn at order 4.
 */
using Microsoft.Xna.Framework;

namespace Selvavan.Microbes
{
  public class EnemyPuff : AnimatedSprite
  {
    public EnemyPuff(Vector2 position, float rotation, float scale)
      : base("Textures/Enemies/EnemyPuff", position, 2, 4, rotation, scale, 30, false, true)
    {
      DrawOrder = 4;
    }
  }
}
