/*
 * Hurt state for Gork. Entering plays the hurt animation and sound, then waits for the animation's
 * end event. Gork is then sent to the moving state if it still has velocity, or to the idle state
 * if it is at rest. Exit removes the handler.
 */
using System;
using Microsoft.Xna.Framework;

namespace Selvavan.Microbes
{
	public class MicrobeInjuredState : State<Gork>
	{
		private MicrobeInjuredState()
		{
			if (_instance != null)
			{
				throw new Exception("Singleton already created.");
			}
			_instance = this;
		}

		private static MicrobeInjuredState _instance;
		public static MicrobeInjuredState Instance
		{
			get
			{
				if (_instance == null)
				{
					new MicrobeInjuredState();
				}
				return _instance;
			}
		}

		public override string Name
		{
			get { return "Gork Injured State"; }
		}

		public override void Enter(Gork gork)
		{
			gork.SetAnimationTexture("Textures/Gork/GorkHurt", 5, 6, 30, true, false, false);
			gork.AnimationEndedEvent += AnimationComplete;
			Microbes.AudioManager.PlaySoundEffectInstance(AudioManager.SoundEffectKeys.GorkHurt);
		}

		public override void Execute(Gork gork)
		{
		}

		public override void Exit(Gork gork)
		{
			gork.AnimationEndedEvent -= AnimationComplete;
		}

		public override bool OnMessage(Gork gork, Telegram msg)
		{
			return false;
		}

		private void AnimationComplete(object sender, EventArgs args)
		{
			// This is a hard cast, so the handler expects Gork as the sender.
			Gork gork = (Gork)sender;
			// Any nonzero velocity counts as moving.
			if (gork.LinearVelocity.LengthSquared() > 0)
			{
				gork.StateMachine.ChangeState(MicrobeMovingState.Instance);
			}
			else
			{
				gork.StateMachine.ChangeState(MicrobeIdleState.Instance);
			}
		}
	}
}
