#region Using Statements

using Selvavan.Math;

using Microsoft.Xna.Framework;
#endregion

namespace Selvavan.Microbes.Enemies.Level04Security
{
	/// <summary>
	/// State for flying cameras. They turn constantly to face Gork, and fire laser at him
	/// while he's in sight.
	/// </summary>
	public class FlyingCameraAttack : State<Enemy>
	{
		#region Fields

		private static FlyingCameraAttack _instance;
		
		#endregion
		
		private FlyingCameraAttack ()
		{
			// Guards the singleton: a second construction throws, and only the Instance getter
			// creates one.
			if (_instance != null)
			{
				throw new System.Exception ("Singleton already created.");
			}
			
			_instance = this;
		}
		
		#region Accessors
		
		public static FlyingCameraAttack Instance
		{
			get
			{
				if (_instance == null)
				{
					// The constructor stores itself in _instance, so the result of new is not
					// needed.
					new FlyingCameraAttack ();
				}
				return _instance;
			}
		}
		
		public override string Name
		{
			get
			{
				return "FlyingCameraAttack State";
			}
		}
		
		#endregion
		
		#region State Function Implementations
		
		/// <summary>
		/// Entering the attack state swaps in the alerted texture and sets IsAlerted; Exit restores
		/// Flies.
		/// </summary>
		public override void Enter (Enemy enemy)
		{
			// Set the color of the camera to indicate he's alerted
			// set the alert animation stuff.
			enemy.SetAnimationTexture ("Textures/Enemies/04-Security1/FlyingCameraAlerted", 
				1,
				1,
				30,
				true,
				true,
				false);
			
			enemy.IsAlerted = true;
			// Flying is switched off while attacking and restored in Exit.
			enemy.Flies = false;
		}
		
		public override void Execute (Enemy enemy)
		{
			// If the camera sees him:
			if (enemy.GorkIsInView)
			{
				// Gap at which the two collision circles just touch. With radii 10 and 15 this is
				// 25; the camera closes in once the distance exceeds 50.
				float desiredDistance = enemy.CollisionCircle.Radius 
					+ GameplayScreen.PlayerGork.CollisionCircle.Radius;
				
				// if they're too far away from each other, move towards each other.
				if (Vector2.Distance (enemy.Position, GameplayScreen.PlayerGork.Position) 
					> desiredDistance * 2f)
				{
					// Clear the current path
					enemy.Path.Clear ();
					
					// Over-ride the current path, and instead, 
					// head towards Gork!
					enemy.Path.Enqueue (GameplayScreen.PlayerGork.Position 
						+ Vector2.Normalize (enemy.Position - GameplayScreen.PlayerGork.Position)
						* desiredDistance);	
				}
				else
				{
					// Turn towards Gork
					enemy.Rotation += Math.Math.AngleBetweenVectors (
					                      Math.Math.VectorFromAngle (enemy.Rotation),
					                      GameplayScreen.PlayerGork.Position - enemy.Position) * 0.2f;
				}
				
				// Fire his gun!
				// Make sure enemy is actually a shooter!
				EnemyShooter shooter = enemy as EnemyShooter;			
				// Only EnemyShooter instances that have a "Laser" weapon fire; any other enemy in
				// this state just chases and turns.
				if (shooter != null 
				    && shooter.Weapons != null)
				{
					// Make sure the cameras laser is found in it's weaponry
					// and that his laser is ready
					if (shooter.Weapons.ContainsKey ("Laser") 
					    && shooter.Weapons["Laser"].ReadyToFire)
					{
						Microbes.AudioManager.PlaySoundEffect (AudioManager.SoundEffectKeys.Laser1);

						// Generate the laser
						Microbes.ObjectManager.AddObject (new Laser(
							enemy.Position,
							enemy.Rotation, 
							enemy.Scale * 0.5f)); 
						
						// Reloading right after the shot lets ReadyToFire limit the firing rate.
						shooter.Weapons["Laser"].Reload();
					}
				}
			}
				// if Gork isn't in view, return to your patrol state.
			else
			{
				// Make sure enemy isn't running along a path;
				if (!enemy.FollowingPath)
				{
					// if Gork isn't in his vision radius, revert to your previous
					// state: Flying Camera Patrolling!
					if (!enemy.GorkInVisionRadius)
					{
						// Back to patrol only once Gork has also left the vision radius. While he
						// is still inside it, the camera keeps turning toward him.
						enemy.StateMachine.ChangeState (FlyingCameraPatrol.Instance);
					}
					else
					{
						// Turn Towards Gork
						enemy.Rotation += Math.Math.AngleBetweenVectors (
							Math.Math.VectorFromAngle (enemy.Rotation),
						    GameplayScreen.PlayerGork.Position - enemy.Position) * 0.2f;
					}						
				}
			}
		}
		
		public override void Exit (Enemy enemy)
		{
			enemy.Flies = true;
		}
		
		public override bool OnMessage (Enemy enemy, Telegram message)
		{
			// This state handles no messages.
			return false;
		}
		
		#endregion
	}
}
