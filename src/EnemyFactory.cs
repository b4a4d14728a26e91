/*
 * Builds enemy objects from an EnemyType. Each case picks a texture, a constructor (Enemy,
 * FlyingCamera, EnemyShooter, Camera, Tractor or Car), a starting state singleton and a set of
 * per-type numbers, then sets further properties through object initializers. Some values depend
 * on the current level, the difficulty option or the shared random generator, and the police case
 * reads civilians that already exist in the object manager. After the switch, each created object
 * receives the given name and has the Enemy flag added to its ObjectType; a type with no case
 * produces null.
 */
namespace Selvavan.Microbes
{
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Selvavan.Math;
using Selvavan.Microbes.Enemies;
using Selvavan.Microbes.Enemies.Level01Petri;
using Selvavan.Microbes.Enemies.Level02LabTable;
using Selvavan.Microbes.Enemies.Level03LabFloor;
using Selvavan.Microbes.Enemies.Level04Security;
using Selvavan.Microbes.Enemies.Level06Farm;
using Selvavan.Microbes.Enemies.Level07Road;
using Selvavan.Microbes.Enemies.Level09City1;
using Selvavan.Microbes.Enemies.Level11Park;
using Selvavan.Microbes.Enemies.Level12Pentagon;

    public static class EnemyFactory
    {
        /// <summary>
        /// Create an enemy.
        /// </summary>
        /// <param name="type">The type of enemy to create.</param>
        /// <param name="position">The position to place the enemy.</param>
        /// <param name="scale">The scale to give the enemy.</param>
        /// <param name="rotation">The rotation to give the enemy.</param>
        /// <param name="visionDistance">The distance the enemy can see.</param>
        /// <param name="name">The name to give the enemy.</param>
        /// <param name="route">The patrol route of the enemy.</param>
        /// <param name="following">The name of the thing to follow.</param>
        /// <returns>A new enemy, or null if the type is not handled.</returns>
        public static GameObject MakeEnemy(EnemyType type, Vector2 position, float scale, float rotation, float visionDistance, string name, List<Vector2> route, string following)
        {
            // Remains null for any EnemyType without a case below, and that null is what the
            // caller receives.
            GameObject enemy = null;
            
            switch (type)
            {
                case EnemyType.L1Blobylizer:
                    enemy = new Enemy("Textures/Enemies/01-Petri/Blobylizer", position, 6, 10, rotation, scale, 30, BlobylizerWander.Instance, visionDistance, 4, route, following, type);
                    break;
                case EnemyType.L1Orbitus:
                    enemy = new Enemy("Textures/Enemies/01-Petri/Orbitus", position, 6, 10, rotation, scale, 30, OrbitusWait.Instance, visionDistance, 4, route, following, type);
                    break;
                case EnemyType.L1Sheer:
                    enemy = new Enemy("Textures/Enemies/01-Petri/Sheer", position, 6, 10, rotation, scale, 30, Sheer.Instance, visionDistance, 2, route, following, type);
                    break;
                case EnemyType.L1Rollover:
                    enemy = new Enemy("Textures/Enemies/01-Petri/Rollover", position, 6, 10, rotation, scale, 30, GenericWander.Instance, visionDistance, 3, route, following, type);
                    break;
                case EnemyType.L1Shitel:
                    enemy = new Enemy("Textures/Enemies/01-Petri/Shitels", position, 6, 4, rotation, scale, 30, GenericWander.Instance, visionDistance, 3, route, following, type);
                    break;
                case EnemyType.L1Dna:
                    enemy = new Enemy("Textures/Enemies/01-Petri/Dna", position, 6, 5, rotation, scale, 30, GenericWander.Instance, visionDistance, 3, route, following, type);
                    break;
                case EnemyType.L2Ant:
                    enemy = new Enemy("Textures/Enemies/02-LabTable/Ant", position, 3, 5, rotation, scale, 30, GenericWander.Instance, visionDistance, 1.5f, route, following, type);
                    break;
                case EnemyType.L2Cockroach:
                    enemy = new Enemy("Textures/Enemies/02-LabTable/CockRoach", position, 4, 7, rotation, scale, 30, CockRoachWander.Instance, visionDistance, 4, route, following, type);
                    break;
                case EnemyType.L2Fly:
                    // Flies is set by the object initializer, so it takes effect only after the
                    // constructor has finished.
                    enemy = new Enemy("Textures/Enemies/02-LabTable/Fly", position, 4, 7, rotation, scale, 30, FlyWander.Instance, visionDistance, 4, route, following, type)
                        {
                            Flies = true
                        };
                    break;
                case EnemyType.L2PotatoBug:
                    enemy = new Enemy("Textures/Enemies/02-LabTable/PotatoBug", position, 5, 6, rotation, scale, 30, GenericWander.Instance, visionDistance, 1, route, following, type);
                    break;
                case EnemyType.L2Spider:
                    // The fully qualified name selects the LabTable SpiderWander; Level03LabFloor
                    // also has a SpiderWander, and both namespaces are imported.
                    enemy = new Enemy("Textures/Enemies/02-LabTable/Spider", position, 5, 6, rotation, scale, 30, Selvavan.Microbes.Enemies.Level02LabTable.SpiderWander.Instance, visionDistance, 4, route, following, type);
                    break;
                case EnemyType.L3Rat:
                    // SizeAdjustment is set after construction; the rat uses 0.7, while the
                    // LabFloor spider below uses 0.5.
                    enemy = new Enemy("Textures/Enemies/03-LabFloor/Rat", position, 5, 6, rotation, scale, 30, GenericWander.Instance, visionDistance, 2.5f, route, following, type)
                        {
                            SizeAdjustment = .7f
                        };
                    break;
                case EnemyType.L3Mouse:
                    enemy = new Enemy("Textures/Enemies/03-LabFloor/Mouse", position, 3, 5, rotation, scale, 30, GenericWander.Instance, visionDistance, 3, route, following, type);
                    break;
                case EnemyType.L3Spider:
                    enemy = new Enemy("Textures/Enemies/03-LabFloor/Spider", position, 4, 7, rotation, scale, 30, Selvavan.Microbes.Enemies.Level03LabFloor.SpiderWander.Instance, visionDistance, 3, route, following, type)
                        {
                            SizeAdjustment = .5f
                        };
                    break;
                case EnemyType.L3Mantis:
                    enemy = new Enemy("Textures/Enemies/03-LabFloor/Mantis", position, 5, 6, rotation, scale, 30, MantisWander.Instance, visionDistance, 4, route, following, type);
                    break;
                case EnemyType.L4FlyingCamera:
                    // On level L05Security2 the flying camera gets a Laser weapon and 4 in the
                    // argument slot where other levels pass 3. Elsewhere it gets no weapons
                    // dictionary. In both branches the scale argument is fixed at 1 instead of
                    // using the scale parameter.
                    if (GameplayScreen.CurrentLevel == Level.L05Security2)
                    {
                        // The 3f makes this a float division; a Difficulty of 1 gives about 0.67,
                        // and a Difficulty of 2 gives about 0.33.
                        var weapons = new Dictionary<string, WeaponStatus>(3) { { "Laser", new WeaponStatus(1f - Microbes.Options.Difficulty / 3f) } };
                        enemy = new FlyingCamera("Textures/Enemies/04-Security1/FlyingCamera", position, 1, 1, rotation, 1, 30, FlyingCameraPatrol.Instance, visionDistance, 4, route, weapons, following, type)
                        {
                            CausesContactInjury = false
                        };
                    }
                    else
                    {
                        enemy = new FlyingCamera("Textures/Enemies/04-Security1/FlyingCamera", position, 1, 1, rotation, 1, 30, FlyingCameraPatrol.Instance, visionDistance, 3, route, null, following, type)
                        {
                            CausesContactInjury = false
                        };
                    }
                    break;
                case EnemyType.L4Robot:
                    // The robot's Laser uses the same difficulty formula as the armed flying
                    // camera, so both get the same value at any difficulty.
                    var weaponsRobot = new Dictionary<string, WeaponStatus>(3) { { "Laser", new WeaponStatus(1f - Microbes.Options.Difficulty / 3f) } };
                    // Like the flying camera, the robot ignores the scale parameter and uses 1.
                    // Its SecurityPersonnel type is kept when the Enemy flag is added at the end.
                    enemy = new EnemyShooter(
                        "Textures/Enemies/04-Security1/Robot",
                        position,
                        1,
                        1,
                        rotation,
                        1,
                        30,
                        RobotWaiting.Instance,
                        visionDistance,
                        4,
                        route,
                        weaponsRobot,
                        following,
                        type)
                               {
                                   ObjectType = ObjectType.SecurityPersonnel,
                                   CausesContactInjury = false
                               };
                    break;
                case EnemyType.L4Camera:
                    // The camera is built with a fixed scale of 1 and takes no route, following
                    // name or state argument; its constructor chooses its starting state itself.
                    enemy = new Camera("Textures/Enemies/04-Security1/Camera", position, rotation, 1, visionDistance, type);
                    break;
                case EnemyType.L6Chicken:
                    // The chicken passes 15 and the goat below passes 8 in the slot where most
                    // cases pass 30.
                    enemy = new Enemy("Textures/Enemies/06-Farm/Chicken", position, 3, 4, rotation, scale, 15, Selvavan.Microbes.Enemies.Level06Farm.ChickenWander.Instance, visionDistance, 2, route, following, type);
                    break;
                case EnemyType.L6Goat:
                    enemy = new Enemy("Textures/Enemies/06-Farm/Goat", position, 4, 4, rotation, scale, 8, GoatWander.Instance, visionDistance, 2, route, following, type);
                    break;
                case EnemyType.L6Pumpkin:
                    enemy = new Enemy("Textures/Enemies/06-Farm/Pumpkin", position, 3, 5, rotation, scale, 30, Pumpkin.Instance, visionDistance, 1, route, following, type);
                    break;
                case EnemyType.L6Tractor:
                    // The value passed after visionDistance grows with difficulty; for example, a
                    // Difficulty of 1 gives 3.
                    enemy = new Tractor(
                        "Textures/Enemies/06-Farm/Tractor",
                        position,
                        5,
                        6,
                        rotation,
                        scale,
                        30,
                        TractorPatrol.Instance,
                        visionDistance,
                        2 + Microbes.Options.Difficulty,
                        route,
                        null,
                        following,
                        type);
                    break;
                case EnemyType.L6Sheep:
                    enemy = new Enemy("Textures/Enemies/06-Farm/Sheep", position, 4, 3, rotation, scale, 8, Selvavan.Microbes.Enemies.Level06Farm.SheepWander.Instance, visionDistance, 1, route, following, type);
                    break;
                case EnemyType.L7Car:
                    // Next(1, 8) returns a value from 1 to 7 because the upper bound is exclusive;
                    // Car takes this number in place of a texture path.
                    int carOffset = Microbes.Random.Next(1, 8);
                    // NextDouble is in [0, 1), so this argument falls in [3, 6); each car gets its
                    // own value.
                    enemy = new Car(carOffset, position, 1, 1, rotation, scale, 30, VehicleDrive.Instance, visionDistance, 3 + ((float)Microbes.Random.NextDouble() * 3), route, following, type)
                    {
                        Flies = true,
                        CausesContactInjury = false,
                        GorkCanEatMe = false
                    };
                    break;
                case EnemyType.L9Civilian:
                    // Next(1, 7) picks Civilian1 through Civilian6, so the Civilian7 texture is
                    // used only by the scientist case.
                    int image = Microbes.Random.Next(1, 7);
                    enemy = new Enemy("Textures/Enemies/09-City1/Civilian" + image, position, 4, 6, rotation, scale, 30, CivilianWander.Instance, visionDistance, 1 + ((float)Microbes.Random.NextDouble() / 2), route, following, type)
                        {
                            SizeAdjustment = .6f,
                            Flies = true,
                            ViewAngle = MathHelper.PiOver2,
                            ObjectType = ObjectType.Civilian
                        };
                    ((Enemy)enemy).SetRandomFrame();
                    break;
                case EnemyType.L9Scientist:
                    // Same setup as a civilian, except for the fixed Civilian7 texture and the
                    // Scientist object type.
                    enemy = new Enemy("Textures/Enemies/09-City1/Civilian" + 7, position, 4, 6, rotation, scale, 30, CivilianWander.Instance, visionDistance, 1 + ((float)Microbes.Random.NextDouble() / 2), route, following, type)
                        {
                            SizeAdjustment = .6f,
                            Flies = true,
                            ViewAngle = MathHelper.PiOver2,
                            ObjectType = ObjectType.Scientist
                        };
                    ((Enemy)enemy).SetRandomFrame();
                    break;
                case EnemyType.L9Police:
                    enemy = new Enemy("Textures/Enemies/09-City1/PoliceWalk", position, 3, 7, rotation, scale, 30, PolicePatrol.Instance, visionDistance, 1, route, following, type);
                    // The police enemy copies its routes from the first civilian found, so
                    // civilians must already be registered when police are created. Otherwise the
                    // police keep whatever Routes the constructor set. If that first object is not
                    // an Enemy, Routes is left as an empty list.
                    var civilians = Microbes.ObjectManager.FindObjects(ObjectType.Civilian);
                    if (civilians.Count > 0)
                    {
                        ((Enemy)enemy).Routes = new List<List<Vector2>>();
                        var civilian = civilians[0] as Enemy;
                        if (civilian != null)
                        {
                            foreach (var civilianRoute in civilian.Routes)
                            {
                                ((Enemy)enemy).Routes.Add(new List<Vector2>(civilianRoute));
                            }
                        }
                    }

                    break;
                case EnemyType.L9PoliceCar:
                    enemy = new Enemy("Textures/Enemies/09-City1/PoliceCar", position, 1, 1, rotation, scale, 30, PoliceCarPatrol.Instance, visionDistance, 2, route, following, type)
                               {
                                   ObjectType = ObjectType.SecurityPersonnel,
                                   CausesContactInjury = false
                               };
                    break;
                case EnemyType.L11SoldierStationary:
                    enemy = new Enemy("Textures/Enemies/11-Park/SoldierStand", position, 1, 1, rotation, scale, 30, Selvavan.Microbes.Enemies.Level11Park.SoldierWait.Instance, visionDistance, 2, route, following, type)
                        {
                            Flies = true
                        };
                    break;
                case EnemyType.L11SoldierRoaming:
                    enemy = new Enemy("Textures/Enemies/11-Park/SoldierWalk", position, 5, 5, rotation, scale, 30, Selvavan.Microbes.Enemies.Level11Park.SoldierWalk.Instance, visionDistance, 2, route, following, type)
                        {
                            Flies = true
                        };
                    break;
                case EnemyType.L11Jet:
                    enemy = new Enemy("Textures/Enemies/11-Park/Jet", position, 1, 1, rotation, scale, 30, Selvavan.Microbes.Enemies.Level11Park.Jet.Instance, visionDistance, 7, route, following, type)
                        {
                            Flies = true,
                            CausesContactInjury = false,
                            GorkCanEatMe = false
                        };
                    break;
                case EnemyType.L11Tank:
                    enemy = new Enemy("Textures/Enemies/11-Park/Tank", position, 1, 1, rotation, scale, 30, Tank.Instance, visionDistance, 2, route, following, type)
                    {
                        Flies = true,
                        CausesContactInjury = false
                    };
                    break;
                case EnemyType.L12Mech:
                    // The mech gets three named weapons, with 2 for each gun and 10 for "Secret";
                    // it keeps CausesContactInjury false like the other shooters.
                    var weaponsMech = new Dictionary<string, WeaponStatus>(3)
                                          {
                                              { "RightGun", new WeaponStatus(2f) }, { "LeftGun", new WeaponStatus(2f) }, { "Secret", new WeaponStatus(10f) }
                                          };
                    enemy = new EnemyShooter(
                        "Textures/Enemies/12-Pentagon/MechStand",
                        position,
                        1,
                        1,
                        rotation,
                        scale,
                        30,
                        MechStand.Instance,
                        visionDistance,
                        1.5f,
                        route,
                        weaponsMech,
                        following,
                        type)
                               {
                                   CausesContactInjury = false
                               };
                    break;
            }

            // The name and flag are applied only to objects that were created. The |= keeps any
            // flags set in the initializers; for example, Civilian becomes Civilian plus Enemy.
            if (enemy != null)
            {
                enemy.Name = name;
                enemy.ObjectType |= ObjectType.Enemy;
            }
            return enemy;
        }
    }
}
