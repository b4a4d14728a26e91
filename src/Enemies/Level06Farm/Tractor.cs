/*
 * Shooting enemy for the farm level that hands all its setup to EnemyShooter, marks itself as
 * flying and keeps a route index that starts at -1.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Selvavan.Microbes.Enemies.Level06Farm
{
    public sealed class Tractor : EnemyShooter
    {
        public Tractor(string textureFilename, Vector2 position, int animationRows, int animationColumns,
            float rotation, float scale, int framesPerSecond, State<Enemy> startState,
            float visionRadius, float speed, List<Vector2> route, Dictionary<string, WeaponStatus> weapons, string following, EnemyType enemyType) 
            : base(textureFilename, position, animationRows, animationColumns, 
                rotation, scale, framesPerSecond, startState, visionRadius, speed, route, weapons, following, enemyType)
        {
            CurrentRouteIndex = -1;
            Flies = true;
        }

        /// <summary>
        /// Set to -1 both here and by TractorShoot when the tractor reaches the end of its route.
        /// </summary>
        public int CurrentRouteIndex { get; set; }
    }
}
