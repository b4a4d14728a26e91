#region Using Statements
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

using Microsoft.Xna.Framework;
using Selvavan.Math;
#endregion

namespace Selvavan.Microbes
{
	/// <summary>
	/// Static utility class that reads and populates
	/// objects from a .map XML file.	
	/// </summary>
	public static class LevelReader
	{
		#region Constants
		
		/// <summary>
		/// Inset, in world units, of the four edge barriers from the level border. With extentX =
		/// 1000 the top edge starts at (20, 20) and spans (960, 0), so it ends at x = 980, 20 units
		/// from the right border.
		/// </summary>
		private const int EDGE_BARRIER_INSET = 20;
		
		#endregion

		#region Fields

		private static StaticSprite _background;
		private static StaticSprite _foreground;
		
		#endregion
		
		#region Public Methods

		/// <summary>
		/// Searches for a ".map" file with the given level name and parses it
		/// for sprites, barriers, and enemies. Also contructs the Gork instance.
		/// </summary>
		/// <param name="level">The level to load.</param>
		/// <returns>True if the level is created successfully; false otherwise</returns>
		public static bool LoadLevel(string level, out LevelSuccessEvaluator successEvaluator)
		{
			// Set up variables.
			successEvaluator = null;
			bool success = true;
			string filename = level + ".map";

			// check to see if a file exists.
			if (!File.Exists(filename))
			{
				// Fall back to the Content folder when the map is not found next to the
				// executable.
				filename = "Content/" + filename;
			}

			// if none exists, return false.
			if (!File.Exists(filename))
			{
				return false;
			}

			// Set reader settings
			XmlReaderSettings settings = new XmlReaderSettings();
			settings.IgnoreWhitespace = true;
			settings.IgnoreComments = true;

			// Create an XML Reader, pointed at the file.
			// The using declaration closes the file also when a conversion below throws.
			using XmlReader reader = XmlReader.Create(filename, settings);

			// As long as there is more to read, loop through
			// and create XMLElements out of each item in the file.
			while (reader.Read())
			{
				// The level element must come before every barrier element. It creates the
				// BarrierManager and sets LevelExtents, which the edge barriers below and every
				// later barrier element depend on.
				if (reader.IsStartElement("level"))
				{
					// Results are combined with &=, so a failing element does not stop the parse.
					// Later elements still load, and only the overall result reports the failure.
					success &= LoadLevelAttributes(reader);

					// Add the level boundaries
					// top barrier
					Microbes.BarrierManager.AddBarrier(new LineBarrier(
						new Vector2(EDGE_BARRIER_INSET, EDGE_BARRIER_INSET), 
						new Vector2(GameplayScreen.LevelExtents.X - EDGE_BARRIER_INSET * 2, 0),
						Color.Pink,
						1,
						"TopEdge"));
	                // side barrier
					Microbes.BarrierManager.AddBarrier(new LineBarrier(
						new Vector2(EDGE_BARRIER_INSET, EDGE_BARRIER_INSET), 
						new Vector2(0, GameplayScreen.LevelExtents.Y - EDGE_BARRIER_INSET * 2),
						Color.Pink,
						1,
						"LeftEdge"));
					// side barrier
					Microbes.BarrierManager.AddBarrier(new LineBarrier(
						new Vector2(GameplayScreen.LevelExtents.X - EDGE_BARRIER_INSET, EDGE_BARRIER_INSET), 
						new Vector2(0, GameplayScreen.LevelExtents.Y - EDGE_BARRIER_INSET * 2),
						Color.Pink,
						1,
						"RightEdge"));
					// bottom barrier
					Microbes.BarrierManager.AddBarrier(new LineBarrier(
						new Vector2(EDGE_BARRIER_INSET, GameplayScreen.LevelExtents.Y - EDGE_BARRIER_INSET), 
						new Vector2(GameplayScreen.LevelExtents.X - EDGE_BARRIER_INSET * 2, 0),
						Color.Pink, 1,
						"BottomEdge"));
				}

				// if the node we just read was the success condition,
				// then load the success evaluator
				if (reader.IsStartElement("Success"))
				{
					// If several Success elements appear, only the last one read ends up in
					// successEvaluator.
					success &= LoadSuccessEvaluator(reader, out successEvaluator);
				}

				if (reader.IsStartElement("Background"))
				{
					success &= LoadBackground(reader);
				}

				if (reader.IsStartElement("Foreground"))
				{
					success &= LoadForegound(reader);
				}

				// if the node we just read was the Players' start node,
				// then load the Player
				if (reader.IsStartElement("Player"))
				{
					success &= LoadPlayer(reader);
				}				

				// if  the node we just read was the definition of a
				// LineBarrier, then create that LineBarrier.
				if (reader.IsStartElement("LineBarrier"))
				{
					success &= LoadLineBarrier(reader);
				}

				// if  the node we just read was the definition of a
				// Circle barrier then create that Circle Barrier
				if (reader.IsStartElement("CircleBarrier"))
				{
					success &= LoadCircleBarrier(reader);
				}

				// if the element that was just read was the definition of 
				// a spline barrier then load the spline barrier as defined.
				if (reader.IsStartElement("SplineBarrier"))
				{
					success &= LoadSplineBarrier(reader);
				}

				// if the element that was just read was the PathTable
				// for the level, build the table, and set it up.
				if (reader.IsStartElement("PathfindingTable"))
				{
					success &= LoadPathTable(reader);
				}

				if (reader.IsStartElement("Route"))
				{
					success &= LoadRoute(reader);
				}

				// if the element that was just read was the definition of an
				// Enemy, instantiate the type of enemy specified and add it to
				// the object manager.
				if (reader.IsStartElement("Enemy"))
				{
					success &= LoadEnemy(reader);
				}

				// if the element that was just read was the definition of an
				// Powerup, instantiate the type of powerup specified and add it to
				// the object manager.
				if (reader.IsStartElement("Powerup"))
				{
					success &= LoadPowerUp(reader);
				}
			}

			reader.Close();
			return success;
		}

		
		/// <summary>
		/// Loads the power up from the reader stream, and adds it to the object manager.
		/// The element should be in the form:
		/// <Powerup>
		/// 	<PowerupAttributes>
		/// </Powerup> 
		/// </summary>
		/// <param name="reader">The xml reader</param>
		/// <returns>True if the power up is created, false otherwise</returns>
		public static bool LoadPowerUp(XmlReader reader)
		{
			int x = 0, y = 0;
			int type = 0;
			// Default name uses the current millisecond (0 to 999), so unnamed power-ups created
			// in the same millisecond share a name.
			string name = "powerup" + DateTime.Now.Millisecond;
			int respawnTime = 0;			

			// Missing numeric attributes default to 0. Present attributes must be integer text, or
			// Convert throws.
			if (reader.MoveToAttribute("x") && reader.HasValue)
			{
				x = Convert.ToInt32(reader.Value);
			}

			if (reader.MoveToAttribute("y") && reader.HasValue)
			{
				y = Convert.ToInt32(reader.Value);
			}

			if (reader.MoveToAttribute("type") && reader.HasValue)
			{
				type = Convert.ToInt32(reader.Value);
			}

			if (reader.MoveToAttribute("name") && reader.HasValue)
			{
				name = reader.Value;
			}

			if (reader.MoveToAttribute("respawnTime") && reader.HasValue)
			{
				respawnTime = Convert.ToInt32(reader.Value);
			}

			// Make the power-up of the appropriate type, set its attributes, and load it
			Microbes.ObjectManager.AddObject(PowerUpFactory.CreatePowerUp(new Vector2(x,y), (PowerUpType)type, name, respawnTime));
			return true;
		}

		/// <summary>
		/// Loads the route from the reader stream into the route dictionary.
		/// The element will be in the form:
		/// <Route Name="">
		///		<WayPoint>
		///	</Route>
		/// </summary>
		/// <param name="reader">The xml reader</param>
		/// <returns>True if the route is created, false otherwise</returns>
		public static bool LoadRoute(XmlReader reader)
		{
			bool success = true;
			// The name is read from the parent reader before the subtree is advanced, so it still
			// comes from the Route element itself.
			XmlReader subtree = reader.ReadSubtree();
			
			// Read the name
			if (reader.MoveToAttribute("name") && reader.HasValue)
			{			
				string routeName = reader.Value;
				List<Vector2> route = new List<Vector2>();
				
				// While there is another element in this route
				while (subtree.Read())
				{
					// if the node is a waypoint, enqueue it in the queue.
					if (subtree.IsStartElement("Waypoint"))
					{					
						success &= LoadWayPoint(subtree, ref route);
					}
				}
				
				// If all loaded properly, create the route
				if (success)
				{
					// Dictionary.Add throws if a route with this name is already registered, for
					// example when two Route elements share a name.
					PathManager.Routes.Add(routeName, route);
				}
				
				// return success
				return success;
			}
			
			// Required attributes not found
			return false;
		}

		/// <summary>
		/// Adds a point to the passed in list. WayPointS are in the form:
		/// <Waypoint x="" y="">
		/// </summary>
		/// <param name="reader">The given reader</param>
		/// <param name="route">The current route</param>
		/// <returns>True upon success, false otherwise</returns>
		public static bool LoadWayPoint(XmlReader reader, ref List<Vector2> route)
		{
			float x = 0, y = 0;
			
			// Set the x value
			if (reader.MoveToAttribute("x") && reader.HasValue)
			{				
				x = Convert.ToSingle(reader.Value);
			}

			// Set the y value
			if (reader.MoveToAttribute("y") && reader.HasValue)
			{				
				y = Convert.ToSingle(reader.Value);
			}
			
			// Add the point to the route
			route.Add(new Vector2(x, y));
			return true;
		}

		/// <summary>
		/// Loads the enemy from the reader stream, and adds it to the object manager.
		/// The element should be in the form:
		/// <Enemy>
		/// 	<EnemyAttributes>
		/// </Enemy>
		/// </summary>
		/// <param name="reader">The xml reader</param>
		/// <returns>True if the enemy is created, false otherwise</returns>
		public static bool LoadEnemy(XmlReader reader)
		{
			int enemyType = 0;
			float posX = 0, posY = 0;
			float scaleAmount = 0;
			string routeName = string.Empty;
			float rotation = 0;
			float visionDist = 0;
			string routeNames = string.Empty;
			// Default holds a single entry, so the random pick below always has at least one name
			// when no routeName attribute is given.
			string[] allRouteNames = { routeNames };
			string name = string.Empty;
			string idToFollow = string.Empty;

			// Read the type of the enemy
			if (reader.MoveToAttribute("type") && reader.HasValue)
			{
				enemyType = Convert.ToInt32(reader.Value);
			}
			// Read the x-position of the enemy
			if (reader.MoveToAttribute("x") && reader.HasValue)
			{
				posX = Convert.ToSingle(reader.Value);
			}
			// Read the y position of the enemy
			if (reader.MoveToAttribute("y") && reader.HasValue)
			{
				posY = Convert.ToSingle(reader.Value);
			}
			// Read the scale of the enemy
			if (reader.MoveToAttribute("scale") && reader.HasValue)
			{
				scaleAmount = Convert.ToSingle(reader.Value);
			}
			// Read the vision distance of the enemy
			if (reader.MoveToAttribute("visionDistance") && reader.HasValue)
			{
				// visionDistance must be integer text even though it is stored as a float; text
				// such as "2.5" makes Convert.ToInt32 throw.
				visionDist = Convert.ToInt32(reader.Value);
			}
			// Read the name of the enemy.
			if (reader.MoveToAttribute("name") && reader.HasValue)
			{
				name = reader.Value;
			}
			// Read the routeNames if the enemy has a route(s)
			if (reader.MoveToAttribute("routeName") && reader.HasValue)
			{
				// split the routes into unique strings
				allRouteNames = reader.Value.Split(new char[] {','}, StringSplitOptions.RemoveEmptyEntries);

				// trim out any left over whitespace
				for (int i = 0; i < allRouteNames.Length; i++)
				{
					allRouteNames[i] = allRouteNames[i].Trim();
				}
			}
			if (reader.MoveToAttribute("rotation") && reader.HasValue)
			{
				rotation = Convert.ToSingle(reader.Value);
			}
			if (reader.MoveToAttribute("following") && reader.HasValue)
			{
				idToFollow = reader.Value;
			}

			// Index of the randomly selected route
			int routeIndex = 0;
			
			// Get the next route name to use,
			if (allRouteNames.Length > 0)
			{
				// Get a random index, that's in the bounds of the array,
				// And choose the route that's at that index 
				routeIndex = Microbes.Random.Next(allRouteNames.Length);
				// One name is picked at random, uniformly, from the comma-separated list as the
				// enemy's active route.
				routeName = allRouteNames[routeIndex];
			}
			
			// Grab the route with the given route name
			List<Vector2> route = 
				PathManager.Routes.ContainsKey (routeName) ? 
					new List<Vector2>(PathManager.Routes[routeName]) :
						null;

			// Begin at the 1st node of the route
			Vector2 position = new Vector2(posX, posY);
			
			// value that captures the index of the position
			// we end up starting at in the route
			int routeNodeIndex = 0;
			
			// if this particular route is reversed for replayability
			bool reversed = false;

			// if this enemy patrols its route from a random node
			bool startsAtRandomNode = false;

			// If there is a route, and it's a patroller start it at a random node in the route
			// and randomize the direction it is pointed.
			if (route != null)
			{
				switch (enemyType)
				{
					// Spotlight and beam enemies always start somewhere along their route.
					case (int)EnemyType.SpotLight:
					case (int)EnemyType.Beam:
						startsAtRandomNode = true;
						break;
					case (int)EnemyType.Security:
						// Security enemies start at a random node only on this one level;
						// elsewhere they keep their x/y position.
						startsAtRandomNode = GameplayScreen.CurrentLevel == Level.L05Security2;
						break;
				}

				if (startsAtRandomNode)
				{
                    // choose a random node in the route to start at.
					routeNodeIndex = Microbes.Random.Next(route.Count - 1);
					
					// decide if the path order should be reversed
					reversed = Microbes.Random.Next(2) == 0 ? false : true;
					
					if (reversed)
					{
						// Reversing happens before indexing, so the start index counts from the
						// new first node.
						route.Reverse();
					}
					
					// Use the route node index as a position.
					position = route[routeNodeIndex];
				}
			}
			
			// Create the enemy that was specified by the type
		    GameObject enemy = EnemyFactory.MakeEnemy((EnemyType)enemyType, position, scaleAmount, rotation, visionDist, name, route, idToFollow);
			Enemy thisEnemy = enemy as Enemy;
			// Set its collection of routes (for hound)
			if (thisEnemy != null)
			{
				// An unknown name adds a null entry, so Routes keeps the same count and order as
				// allRouteNames.
				thisEnemy.Routes = new List<List<Vector2>>();
				
				// Load the rest of the routes into the enemy
				foreach (string listedRouteName in allRouteNames)
				{
					List<Vector2> listedRoute = 
						PathManager.Routes.ContainsKey (listedRouteName) ? 
							new List<Vector2>(PathManager.Routes[listedRouteName]) :
								null;
					thisEnemy.Routes.Add(listedRoute);
				}
				
				// If there's a path, set it.
				if (startsAtRandomNode)
				{
                    // Copy the route into the enemy's path Q
					thisEnemy.FollowingRoute = true;
					// Only the nodes from the start index to the end are queued, not the nodes
					// before it.
					for (int i = routeNodeIndex; i < route.Count; i++)
					{
						thisEnemy.Path.Enqueue(route[i]);
					}
				}
				else if (enemyType == (int)EnemyType.Hound && route != null && route.Count > 0)
				{
					thisEnemy.FollowingRoute = true;
					for (int i = 0; i < route.Count; i++)
					{
						thisEnemy.Path.Enqueue(route[i]);
					}
					// The hound is moved onto the first route node, overriding the x/y attributes.
					thisEnemy.Position = route[0];
				}
			}
			
			// Add the enemy to the object manager.
			Microbes.ObjectManager.AddObject(enemy);
			return true;
		}

		/// <summary>
		/// Loads the level attributes from a reader.
		/// The element should be in the form:
		/// <level maxPlayerSize="" startTitle="" startMsg="" hint="" extentX="" extentY=""
		///        barrierBins="" timeOut=""/>
		/// </summary>
		/// <param name="reader">The reader to pull data from</param>
		/// <returns></returns>
		public static bool LoadLevelAttributes(XmlReader reader)
		{
			// Read the Max player size
			if (!(reader.MoveToAttribute("maxPlayerSize") && reader.HasValue))
			{
				// Every level attribute is required. A missing one returns false at once, and any
				// values already assigned to GameplayScreen stay set.
				return false;
			}		
			GameplayScreen.MaximumPlayerSize = Convert.ToSingle(reader.Value);

			// Read the start title
			if (!(reader.MoveToAttribute("startTitle") && reader.HasValue))
			{
				return false;
			}		
			GameplayScreen.StartTitle = reader.Value;

			// Read the start message
			if (!(reader.MoveToAttribute("startMsg") && reader.HasValue))
			{
				return false;
			}		
			string startMsg = reader.Value;

			// Read the hint
			if (!(reader.MoveToAttribute("hint") && reader.HasValue))
			{
				return false;
			}		
			string hint = reader.Value;

			// Read the level extents
			if (!(reader.MoveToAttribute("extentX") && reader.HasValue))
			{
				return false;
			}	
			int extentX = Convert.ToInt32(reader.Value);
						
			if (!(reader.MoveToAttribute("extentY") && reader.HasValue))
			{
				return false;
			}
			int extentY = Convert.ToInt32(reader.Value);

			// Read the number of bins in the systems broad-phase
			if (!(reader.MoveToAttribute("barrierBins") && reader.HasValue))
			{
				return false;
			}
			int barrierBins = Convert.ToInt32(reader.Value);

			// Set up the barrier manager
			Microbes.BarrierManager = new BarrierManager(extentX, extentY, barrierBins);
			GameplayScreen.LevelExtents = new Vector2(extentX, extentY);

			// Set up the start message
			GameplayScreen.StartMessageList = new List<string>(
				startMsg.Split(new char[] {'\n'}));

			// Set up the hint
			GameplayScreen.HintMessageList = new List<string>(
				hint.Split(new char[] {'\n'}));

            // Read the time limit in seconds
            if (!(reader.MoveToAttribute("timeOut") && reader.HasValue))
            {
                return false;
            }
            // timeOut must be whole seconds given as integer text.
            GameplayScreen.TimeRemaining = TimeSpan.FromSeconds(Convert.ToInt32(reader.Value));
			
			return true;
		}	

		/// <summary>
		/// Reads the success evaluator specified by the level file.
		/// There can be no subtree. Available success evaluators:
		/// <Success type="becomeLargest"/>
		/// <Success type="eatMass" massToEat=""/>
		/// <Success type="collectPowerUps" powerUpsToCollect=""/>
		/// <Success type="eatScientists" scientistsToEat=""/>
		/// <Success type="getToPoint" x="" y="" marginOfError=""/>
		/// <Success type="killTarget" targetId=""/>
        /// <Success type="killThreshold" killThreshold=""/>
        /// <Success type="lastManStanding"/>
        /// <Success type="survival" survivalTime=""/>
        /// <Success type="getAwayFromPoint" x="" y="" distance=""/>
		/// </summary>
		private static bool LoadSuccessEvaluator(XmlReader success, out LevelSuccessEvaluator successEvaluator)
		{
			// Get the type of success evaluator.
			switch (success.GetAttribute("type"))
			{
				case "becomeLargest":
					{
						successEvaluator = new BecomeLargest();
						return true;
					}
				case "eatMass":
					{
						float massToEat = Convert.ToSingle(success.GetAttribute("massToEat"));

						successEvaluator = new EatMass
						{
							MassToEat = massToEat
						};
						return true;
					}	
				case "collectPowerUps":
					{
						int powerUpsToCollect = Convert.ToInt32(success.GetAttribute("powerUpsToCollect"));

						successEvaluator = new CollectPowerUps
						{
							PowerUpsToCollect = powerUpsToCollect
						};
						return true;
					}
				case "eatScientists":
					{
						int scientistsToEat = Convert.ToInt32(success.GetAttribute("scientistsToEat"));
						
						successEvaluator = new EatScientists
						{
							ScientistsToEat = scientistsToEat
						};
						return true;
					}	
				case "getToPoint":
					{
						float marginOfError = Convert.ToSingle(success.GetAttribute("marginOfError"));
						int posX = Convert.ToInt32(success.GetAttribute("x"));
						int posY = Convert.ToInt32(success.GetAttribute("y"));

						successEvaluator = new GetToPoint(new Vector2(posX, posY), marginOfError);
						return true;
					}
				case "killTarget":
					{
						string id = success.GetAttribute("targetId");
               
						successEvaluator = new KillTarget (id);
						return true;
					}	
				case "killThreshold":
					{
						int enemiesToKill = Convert.ToInt32(success.GetAttribute("killThreshold"));
	                
						successEvaluator = new KillThreshold (enemiesToKill);
						return true;
					}
				case "lastManStanding":
					{
						successEvaluator = new LastManStanding ();
						return true;
					}	
				case "survival":
					{
						successEvaluator = new Survival
						{
							SurvivalTime = 
								TimeSpan.FromSeconds(Convert.ToDouble(success.GetAttribute("survivalTime")))
						};
						return true;
					}
				case "getAwayFromPoint":
					{
						float distance = Convert.ToSingle(success.GetAttribute("distance"));
						int posX = Convert.ToInt32(success.GetAttribute("x"));
						int posY = Convert.ToInt32(success.GetAttribute("y"));
						
						successEvaluator = new GetAwayFromPoint(new Vector2 (posX, posY), distance);
						return true;
					}
			}	
			
			// unknown success sub element
			successEvaluator = null;
			// An unknown or missing type leaves successEvaluator null and makes the whole load
			// report failure.
			return false;
		}

		/// <summary>
		/// Reads the background element, and sets a background.
		/// The element should be of the form:
		/// <Background Name="" X="" Y="" Scale=""/>
		/// </summary>
		/// <param name="reader">The xml reader containing the data</param>
		/// <returns>True upon success, false otherwise</returns>
		private static bool LoadBackground(XmlReader reader)
		{
			// Unlike most elements here, all four background attributes are required.
			if (!(reader.MoveToAttribute("name") && reader.HasValue))
			{
				return false;
			}		
			string name = reader.Value;
			
			if (!(reader.MoveToAttribute("scale") && reader.HasValue))
			{
				return false;
			}
			float scale = Convert.ToSingle(reader.Value);
			
			if (!(reader.MoveToAttribute("x") && reader.HasValue))
			{
				return false;
			}
			int posX = Convert.ToInt32(reader.Value);
			
			if (!(reader.MoveToAttribute("y") && reader.HasValue))
			{
				return false;
			}
			int posY = Convert.ToInt32(reader.Value);
			
			Vector2 position = new Vector2(posX, posY);
			
			_background = new StaticSprite("Textures/LevelBackground/" + name, 
				position, 0, scale, false);
			// The name is built from the position, so two backgrounds at the same x/y get the same
			// name.
			_background.Name = "background_" + posX + "_" + posY;
			
			Microbes.ObjectManager.AddObject(_background);
			
			return true;

		}

		/// <summary>
		/// Reads the foreground element, and sets a foreground.
		/// The element should be of the form:
		/// <Foreground Name="" X="" Y="" Scale=""/>
		/// </summary>
		/// <param name="reader">The xml reader containing the data</param>
		/// <returns>True upon success, false otherwise</returns>
		private static bool LoadForegound(XmlReader reader)
		{
			if (!(reader.MoveToAttribute("name") && reader.HasValue))
			{
				return false;
			}		
			string name = reader.Value;
			
			if (!(reader.MoveToAttribute("scale") && reader.HasValue))
			{
				return false;
			}
			float scale = Convert.ToSingle(reader.Value);
			
			if (!(reader.MoveToAttribute("x") && reader.HasValue))
			{
				return false;
			}
			int posX = Convert.ToInt32(reader.Value);
			
			if (!(reader.MoveToAttribute("y") && reader.HasValue))
			{
				return false;
			}
			int posY = Convert.ToInt32(reader.Value);
			
			Vector2 position = new Vector2(posX, posY);
			
			_foreground = new StaticSprite("Textures/LevelBackground/" + name, 
				position, 0, scale, false);
			_foreground.Name = "foreground_" + posX + "_" + posY;
			// High draw order places the foreground above the other objects shown here.
			_foreground.DrawOrder = 999;
			// Half-intensity, half-alpha tint lets objects beneath the foreground show through.
			_foreground.Color = new Color(.5f, .5f, .5f, .5f);
			Microbes.ObjectManager.AddObject(_foreground);
			
			return true;

		}

		/// <summary>
		/// Loads the Gork from a reader stream. The element should
		/// be in the form of 
		///
		/// <Player Name="" X="" Y=""/>
		/// </summary>
		/// <param name="reader">The given reader loaded at the gork node</param>
		/// <returns></returns>
		private static bool LoadPlayer(XmlReader reader)
		{
			float posX = 0, posY = 0;
			
			// Read the name of the player
			if (!(reader.MoveToAttribute("name") && reader.HasValue))
			{
				// The name attribute is required, but the player object is always named "player".
				return false;
			}
			string name = reader.Value;

			// Read the x-position of the player
			if (reader.MoveToAttribute("x") && reader.HasValue)
			{
				posX = Convert.ToSingle(reader.Value);
			}

			// Read the y-position of the player
			if (reader.MoveToAttribute("y") && reader.HasValue)
			{
				posY = Convert.ToSingle(reader.Value);
			}

			Gork gork = new Gork(new Vector2(posX, posY), "player", 0, 1.0f);
			// Draw order 2 places the player above barriers with the default draw order of 1.
			gork.DrawOrder = 2;
			gork.ObjectType = ObjectType.Microbe;

			Microbes.ObjectManager.AddObject(gork);
			return true;
		}

		/// <summary>
		/// Loads the lineBarrier from a reader stream. The element should
		/// be in the form of 
		///
		/// <LineBarrier X1="" Y1="" X2="" Y2="" Weight="" R="" G="" B="" A="" />
		/// </summary>
		/// <param name="reader">The given reader loaded at the lineBarrier node</param>
		/// <returns></returns>
		private static bool LoadLineBarrier(XmlReader reader)
		{
			int barrierDrawOrder = 1;
			float posX = 0, posY = 0;
			float width = 0, height = 0;
			int barrierWeight = 1;

			// Bytes are 0-255
			byte red = 0;
			byte green = 0;
			byte blue = 0;
			string name = string.Empty;
			
			// Read the name of the line barrier
			if (reader.MoveToAttribute("name") && reader.HasValue)
			{
				name = reader.Value;
			}

			// Read the X of the linebarrier
			if (reader.MoveToAttribute("x1") && reader.HasValue)
			{
				posX = Convert.ToSingle(reader.Value);
			}

			// Read the Y of the linebarrier
			if (reader.MoveToAttribute("y1") && reader.HasValue)
			{
				posY = Convert.ToSingle(reader.Value);
			}

			// Read the X2 of the linebarrier
			if (reader.MoveToAttribute("x2") && reader.HasValue)
			{
				width = Convert.ToSingle(reader.Value);
			}

			// Read the Y2 of the linebarrier
			if (reader.MoveToAttribute("y2") && reader.HasValue)
			{
				height = Convert.ToSingle(reader.Value);
			}

			// Read the weight of the linebarrier
			if (reader.MoveToAttribute("weight") && reader.HasValue)
			{
				barrierWeight = Convert.ToInt32(reader.Value);
			}

			// Read the red color value
			if (reader.MoveToAttribute("r") && reader.HasValue)
			{
				red = Convert.ToByte(reader.Value);
			}

			// Read the green color value
			if (reader.MoveToAttribute("g") && reader.HasValue)
			{
				green = Convert.ToByte(reader.Value);
			}

			// Read the blue color value
			if (reader.MoveToAttribute("b") && reader.HasValue)
			{
				blue = Convert.ToByte(reader.Value);
			}

			// Read the draw order of the linebarrier
			if (reader.MoveToAttribute("drawOrder") && reader.HasValue)
			{
				barrierDrawOrder = Convert.ToInt32(reader.Value);
			}

			// x2/y2 are passed as the second vector, the same argument slot that the level edges
			// fill with a span from the start point.
			LineBarrier lineBarrier = new LineBarrier(new Vector2(posX, posY),
				new Vector2(width, height), new Color(red, green, blue), barrierWeight, barrierDrawOrder);
			lineBarrier.Name = name;

			Microbes.BarrierManager.AddBarrier(lineBarrier);
			return true;
		}

		/// <summary>
		/// Loads a circle barrier. The element is of the form:
		/// <CircleBarrier X="", Y="", Radius="", R="", G="", B="", DrawOrder="", Weight=""/>
		/// </summary>
		/// <param name="reader">The reader, at the correct location</param>
		/// <returns>True if the operation succeeds, false otherwise.</returns>
		private static bool LoadCircleBarrier(XmlReader reader)
		{
			int barrierDrawOrder = 1;
			float posX = 0, posY = 0;
			float radius = 0;
			// Weight is read and passed to the barrier, unlike in LoadSplineBarrier.
			int barrierWeight = 1;
			
			// Bytes are values between 0 - 255
			byte red = 0;
			byte green = 0;
			byte blue = 0;
			string name = string.Empty;
			
			// Read the name of the circle barrier
			if (reader.MoveToAttribute("name") && reader.HasValue)
			{
				name = reader.Value;
			}
			
			if (reader.MoveToAttribute("x") && reader.HasValue)
			{
				posX = Convert.ToSingle(reader.Value);
			}
			
			if (reader.MoveToAttribute("y") && reader.HasValue)
			{
				posY = Convert.ToSingle(reader.Value);
			}
			
			if (reader.MoveToAttribute("radius") && reader.HasValue)
			{
				radius = Convert.ToSingle(reader.Value);
			}
			
			if (reader.MoveToAttribute("weight") && reader.HasValue)
			{
				barrierWeight = Convert.ToInt32(reader.Value);
			}
			
			if (reader.MoveToAttribute("r") && reader.HasValue)
			{
				red = Convert.ToByte(reader.Value);
			}
			
			if (reader.MoveToAttribute("g") && reader.HasValue)
			{
				green = Convert.ToByte(reader.Value);
			}
			
			if (reader.MoveToAttribute("b") && reader.HasValue)
			{
				blue = Convert.ToByte(reader.Value);
			}
			
			if (reader.MoveToAttribute("drawOrder") && reader.HasValue)
			{
				barrierDrawOrder = Convert.ToInt32(reader.Value);
			}
			
			CircleBarrier circleBarrier = new CircleBarrier(new Vector2(posX, posY),
			                                                radius,
			                                                new Color (red, green, blue), 
			                                                barrierWeight, 
			                                                barrierDrawOrder);
			circleBarrier.Name = name;
			
			Microbes.BarrierManager.AddBarrier(circleBarrier);
			return true;
		}
		
		/// <summary>
		/// Reads in a line barrier from a reader, where the element is of the form: 
		/// <SplineBarrier interpolationPoints="" weight="" r="" g="" b="">
		/// 	<ControlPoint x="" y=""/>
		/// </ SplineBarrier>
		/// 
		/// There must be at least 4 control points.
		/// </summary>
		/// <param name="reader">The </param>
		/// <returns>True if the barrier was loaded properly, false otherwise</returns>
		private static bool LoadSplineBarrier(XmlReader reader)
		{
			bool success = true;
			int barrierDrawOrder = 1;
			int interpolationPoints = 10;
			
			// Bytes are 0-255
			byte red = 0;
			byte green = 0;
			byte blue = 0;
			// Default name uses the current millisecond, so unnamed splines created within the
			// same millisecond can share a name.
			string name = "splineBarrier" + DateTime.Now.Millisecond;

			// Read hte interpolation points
			if (reader.MoveToAttribute("interpolationPoints") && reader.HasValue)
			{
				interpolationPoints = Convert.ToInt32(reader.Value);
			}
			
			// Read the weight
			if (reader.MoveToAttribute("weight") && reader.HasValue)
			{
				// The value of the weight attribute is stored as the draw order.
				barrierDrawOrder = Convert.ToInt32(reader.Value);
			}
			
			// red
			if (reader.MoveToAttribute("r") && reader.HasValue)
			{
				red = Convert.ToByte(reader.Value);
			}

			// green
			if (reader.MoveToAttribute("g") && reader.HasValue)
			{
				green = Convert.ToByte(reader.Value);
			}

			// blue
			if (reader.MoveToAttribute("b") && reader.HasValue)
			{
				blue = Convert.ToByte(reader.Value);
			}
			
			// name
			if (reader.MoveToAttribute("name") && reader.HasValue)
			{
				name = reader.Value;
			}
			
			// A collection of points for the spline.
			List<Vector2> barrierPoints = new List<Vector2>();

			//read the control points			
			reader.MoveToElement();			
			XmlReader subtree = reader.ReadSubtree();
			// Control points are added in document order, which fixes the shape of the spline.
			while (subtree.Read())
			{
				// Load each control point
				if (subtree.IsStartElement("ControlPoint"))
				{
					success &= ReadControlPoint(subtree, barrierPoints);
				}
			}

			// Create the line barrier
			Microbes.BarrierManager.AddBarrier(new SplineBarrier(barrierPoints,
				interpolationPoints, new Color(red, green, blue), 
				barrierDrawOrder, name));
			
			return success;
		}

		/// <summary>
		/// Helper function for reading spline barriers.
		/// Takes a reader and a points list to insert the point into.
		/// <ControlPoint x="" y="">
		/// </summary>
		/// <param name="reader">The reader</param>
		/// <param name="points">The list of other control points.</param>
		/// <returns>True if able to load the number of points, false otherwise</returns>
		private static bool ReadControlPoint(XmlReader reader, List<Vector2> points)
		{
			float x = 0, y = 0;
			
			// Read the x id
			if (reader.MoveToAttribute("x") && reader.HasValue)
			{
				x = Convert.ToSingle(reader.Value);
			}
			
			// Read the y id
			if (reader.MoveToAttribute("y") && reader.HasValue)
			{
				y = Convert.ToSingle(reader.Value);
			}
			
			points.Add(new Vector2(x, y));
			return true;
		}	

		/// <summary>
		/// Loads the pathfinding table, reading from the reader, and setting it in the
		/// path manager.
		/// </summary>
		/// <param name="reader">The xml reader, positioned at the pathfindingTable element</param>
		/// <returns>True if table loads properly, false otherwise.</returns>
		private static bool LoadPathTable(XmlReader reader)
		{
			// Each node's position in pathGraph is its index. The "a" lists refer to these
			// indices, so the n elements must stay in their index order.
			bool success = true;
			XmlReader subtree = reader.ReadSubtree();
			List<SearchNode> pathGraph = new List<SearchNode>();

			// While there is another element in this pathTable
			while (subtree.Read())
			{
				// if the node is a node in the path graph, construct it
				if (subtree.IsStartElement("n"))
				{					
					success &= LoadAdjacencyList(subtree, ref pathGraph);
				}
			}

			// If all loaded properly, convert the list to an array, and set it
			// in the pathmanager.
			if (success)
			{
				// The search graph is replaced only if every node loaded. One bad node leaves the
				// previous graph in place.
				PathManager.SearchGraph = pathGraph.ToArray();
			}

			return success;
		}

		/// <summary>
		/// Loads an adjacency list from an element in the form:
		/// <n x = "" y = "" a = "" />
		/// </summary>
		/// <param name="reader">The reader, located at the n element</param>
		/// <param name="searchGraph">The list to put the nodes into</param>
		/// <returns></returns>
		private static bool LoadAdjacencyList(XmlReader reader, ref List<SearchNode> searchGraph)
		{	
			// Read the adjacent node indices
			if (!(reader.MoveToAttribute("a") && reader.HasValue))
			{
				// A node without an adjacency list fails the whole table.
				return false;
			}	
			{
				Vector2 position = Vector2.Zero;
				List<short> adjacencyNodeIndices = new List<short>();
				
				// Split the string into multiple edges
				string edgeListString = reader.Value;
				// "3,7," yields ["3", "7", ""]; the trailing empty entry is skipped below.
				string[] edgeStrings = edgeListString.Split(new char[] { ',' });
				
				// For every edge in the list
				foreach (string edge in edgeStrings)
				{
					// Construct an edge
					if (!string.IsNullOrEmpty(edge))
					{
						// Indices must fit in a short, from -32768 to 32767.
						adjacencyNodeIndices.Add(Convert.ToInt16(edge));
					}
				}

				// if there's no x position in the list file
				if (!(reader.MoveToAttribute("x") && reader.HasValue))
				{
					return false;
				}	
				// set the x position
				position.X = Convert.ToSingle(reader.Value);	
				
				// if there's no y position in the list file
				if (!(reader.MoveToAttribute("y") && reader.HasValue))
				{
					return false;
				}	
				
				// set the y-position
				position.Y = Convert.ToSingle(reader.Value);

				// Add the node to the adjacency list
				searchGraph.Add(new SearchNode(position, adjacencyNodeIndices.ToArray()));
			}
			
			return true;
		}

		#endregion
	}
}
