/*
 * Transition state for the mech. Entering plays the put-away animation and subscribes to its end
 * event, and when the animation ends the mech moves to the standing state. Execute and Exit do
 * nothing, so the state waits on the animation alone.
 */
using System;

namespace Selvavan.Microbes.Enemies.Level12Pentagon
{
	public class MechSecretPutAway : State<Enemy>
	{
		private MechSecretPutAway()
		{
			if (_instance != null)
			{
				throw new Exception("Singleton already created.");
			}
			_instance = this;
		}

		private static MechSecretPutAway _instance;
		public static MechSecretPutAway Instance
		{
			get
			{
				if (_instance == null)
				{
					new MechSecretPutAway();
				}
				return _instance;
			}
		}

		public override string Name
		{
			get { return "Mech Secret Put Away State"; }
		}

		public override void Enter(Enemy enemy)
		{
			enemy.SetAnimationTexture("Textures/Enemies/12-Pentagon/MechSecretPutAway", 5, 6, 30, true, false, false);
			enemy.AnimationEndedEvent += AnimationEnded;
		}

		void AnimationEnded(object sender, EventArgs e)
		{
			Enemy enemy = sender as Enemy;
			if(enemy != null)
			{
				enemy.StateMachine.ChangeState(MechStand.Instance);
				// The handler removes itself after the state change rather than in Exit. Because
				// the state is a singleton, this delegate matches the one added in Enter.
				enemy.AnimationEndedEvent -= AnimationEnded;
			}
		}

		public override void Execute(Enemy enemy)
		{
		}

		public override void Exit(Enemy enemy)
		{
		}

		public override bool OnMessage(Enemy enemy, Telegram msg)
		{
			return false;
		}
	}
}
