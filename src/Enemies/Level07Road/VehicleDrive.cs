/*
 * Road vehicle driving state: the car sound plays from Enter until Exit. Execute does nothing
 * while Path is null. When the path is down to one point, Execute clears it and sends the vehicle
 * back to Route[0] with a new speed.
 */
namespace Selvavan.Microbes.Enemies.Level07Road
{
	public class VehicleDrive : State<Enemy>
	{
	  #region State<Enemy> Members

		#region Singleton

		private static VehicleDrive _instance;

		private VehicleDrive()
		{
			if (_instance != null)
				throw new System.Exception("Singleton already created.");

		  _instance = this;
		}

		#endregion

		public static VehicleDrive Instance
		{
			get
			{
				if (_instance == null)
					new VehicleDrive();
				return _instance;
			}
		}

		public override string Name
		{
			get { return "VehicleDrive State"; }
		}

		public override void Enter(Enemy enemy)
		{
			Microbes.AudioManager.PlaySoundEffectInstance(AudioManager.SoundEffectKeys.Car);
		}

		public override void Execute(Enemy enemy)
		{
		  if (enemy.Path == null)
		    return;
      if (enemy.Path.Count == 1)
      {
        enemy.Path.Clear();
        enemy.Position = enemy.Route[0];
        // Speed is Difficulty*2 + 4 plus a random fraction below 1, so at Difficulty 2 it falls in
        // [8, 9).
        enemy.Speed = Microbes.Options.Difficulty * 2 + 4 + (float)Microbes.Random.NextDouble();
      }
		}
    
		public override void Exit(Enemy enemy)
		{
			Microbes.AudioManager.StopSoundEffectInstance(AudioManager.SoundEffectKeys.Car);
		}

		public override bool OnMessage(Enemy enemy, Telegram msg)
		{
			return false;
		}
		#endregion
	}
}
