/*
 * Jet flyover state. Whenever the path is empty, the jet is placed 5000 units from the player in a
 * random direction. It is then given one target point 5000 units past the player on the opposite
 * side. While within range, it drops bombs.
 */
namespace Selvavan.Microbes.Enemies.Level11Park
{
  using Microsoft.Xna.Framework;

	public class Jet : State<Enemy>
	{
	  #region State<Enemy> Members

		#region Singleton

		private static Jet _instance;

		private Jet()
		{
			if (_instance != null)
				throw new System.Exception("Singleton already created.");

		  _instance = this;
		}

		#endregion

		public static Jet Instance
		{
			get
			{
				if (_instance == null)
					new Jet();
				return _instance;
			}
		}

		public override string Name
		{
			get { return "Jet State"; }
		}

		public override void Enter(Enemy enemy)
		{
			enemy.IsAlerted = true;

			Microbes.AudioManager.PlaySoundEffectInstance(AudioManager.SoundEffectKeys.Jet);
			enemy.Path = new System.Collections.Generic.Queue<Vector2>();
		}

		public override void Execute(Enemy enemy)
		{
		  if (enemy.Path.Count == 0)
		  {
				Vector2 direction = new Vector2((float)Microbes.Random.NextDouble() - 0.5f, (float)Microbes.Random.NextDouble() - 0.5f);
        direction.Normalize();
        // Random offsets in [-0.5, 0.5) are normalized to a unit vector, so the start and target
        // are 10000 apart and centred on the player's position at that moment.
        enemy.Position = GameplayScreen.PlayerGork.Position - direction * 5000;

			  enemy.Path = new System.Collections.Generic.Queue<Vector2>();
        enemy.Path.Enqueue(GameplayScreen.PlayerGork.Position + direction * 5000);
		  }

		  // 50000 is a squared distance, about 224 units. A bomb and its sound are added on every
		  // Execute while the jet is inside it.
		  if (Vector2.DistanceSquared(enemy.Position, GameplayScreen.PlayerGork.Position) < 50000)
		  {
		    Microbes.AudioManager.PlaySoundEffectInstance(AudioManager.SoundEffectKeys.Bomb);
		    Microbes.ObjectManager.AddObject(new Bomb(enemy.Position, enemy.Rotation, enemy.Scale, 1, 1.0f));
		  }
		}
    
		public override void Exit(Enemy enemy)
		{
			Microbes.AudioManager.StopSoundEffectInstance(AudioManager.SoundEffectKeys.Jet);
		}

		public override bool OnMessage(Enemy enemy, Telegram msg)
		{
			return false;
		}
		#endregion
	}
}
