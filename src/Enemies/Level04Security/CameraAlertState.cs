/*
 * Alert state for a security camera. Entry swaps to the alerted texture, picks up to 1 +
 * Difficulty guards, and sends each one a SecurityAlert carrying the player's position. While the
 * player stays in view, Execute turns the camera toward them; once they leave view, it returns to
 * CameraScanState.
 */
namespace Selvavan.Microbes.Enemies.Level04Security
{
  using System.Collections.Generic;
  using Selvavan.Math;

	public class CameraAlertState : State<Camera>
	{
	  #region State<Camera> Members

		#region Singleton

		private static CameraAlertState _instance;

		private CameraAlertState()
		{
			if (_instance != null)
				throw new System.Exception("Singleton already created.");

		  _instance = this;
		}

		#endregion

		public static CameraAlertState Instance
		{
			get
			{
				if (_instance == null)
          new CameraAlertState();
				return _instance;
			}
		}

		public override string Name
		{
			get { return "Camera Alert State"; }
		}

		public override void Enter(Camera enemy)
		{
		  enemy.TextureFileName = "Textures/Enemies/04-Security1/CameraAlerted";
		  List<IGameObject> securityPersonnel = Microbes.ObjectManager.FindObjects(ObjectType.SecurityPersonnel);
		  var secGuards = new List<IGameObject>();

		  // Pick guards near Gork, more on higher difficulty
		  foreach (IGameObject guard in securityPersonnel)
		  {
		    // The first guards found fill the list. Each later guard replaces the first listed
		    // guard that is farther from the player. With Difficulty 1, guards at distances 300,
		    // 500, then 200 leave the list as [200, 500].
		    if (secGuards.Count < 1 + Microbes.Options.Difficulty)
		      secGuards.Add(guard);
		    else
		    {
          for (int i = 0; i < secGuards.Count; ++i)
		      {
		        if (Microsoft.Xna.Framework.Vector2.Distance(guard.Position, GameplayScreen.PlayerGork.Position) <
		            Microsoft.Xna.Framework.Vector2.Distance(secGuards[i].Position,
		                                                     GameplayScreen.PlayerGork.Position))
		        {
		          secGuards[i] = guard;
              break;
            }
		      }
		    }
		  }

		  foreach (IGameObject secGuard in secGuards)
		  {
		    MessageDispatcher.Instance.DispatchMsg(0, 0, secGuard.Id, MessageTypes.SecurityAlert,
		                                           GameplayScreen.PlayerGork.Position);
		  }
      enemy.IsAlerted = true;
    }

		public override void Execute(Camera enemy)
		{
		  // The camera turns a fifth of the remaining angle toward the player each frame.
		  if (enemy.GorkIsInView)
      {
        //	Orient towards Gork
        enemy.Rotation = enemy.Rotation +
                         Selvavan.Math.Math.AngleBetweenVectors(
                                         Selvavan.Math.Math.VectorFromAngle(enemy.Rotation),
                                         GameplayScreen.PlayerGork.Position - enemy.Position) *
                         0.2f;
      }
      else
        enemy.StateMachine.ChangeState(CameraScanState.Instance);
    }

		public override void Exit(Camera enemy)
		{
		}

		public override bool OnMessage(Camera enemy, Telegram msg)
		{
			return false;
		}
		#endregion
	}
}
