using System;

namespace Selvavan.Microbes
{
    /// <summary>
    /// A class that keeps track of a weapon's properties.
    /// </summary>
    public class WeaponStatus
    {
        /// <summary>
        /// The time that has passed since the last shot.
        /// </summary>
        private float _timeSinceLastShot;

        /// <summary>
        /// Initializes a new instance of the WeaponStatus class.
        /// </summary>
        /// <param name="secondsBetweenShots">The time that has to pass between successive shots.</param>
        public WeaponStatus(float secondsBetweenShots)
        {
            SecondsBetweenShots = secondsBetweenShots;
        }

        /// <summary>
        /// Gets or sets the time that has to pass between successive shots.
        /// </summary>
        public float SecondsBetweenShots { get; set; }

        /// <summary>
        /// Gets a value indicating whether the weapon is ready to fire.
        /// </summary>
        public bool ReadyToFire
        {
            // The comparison is strict, and the timer starts at zero, so a new weapon is not ready
            // until more than SecondsBetweenShots has passed.
            get { return _timeSinceLastShot > SecondsBetweenShots; }
        }

        /// <summary>
        /// Reset the reloading timer.
        /// </summary>
        public void Reload()
        {
            // Setting the timer to zero begins a fresh cooldown; callers do this right after
            // firing.
            _timeSinceLastShot = 0;
        }

        /// <summary>
        /// Update the weapon status. This will cause the cooldown timer to elapse.
        /// </summary>
        /// <param name="updateTime">The time that has passed since the prevous update.</param>
        /// <param name="gameTimeScale">The relative rate of time between this and the previous frame.</param>
        public void Update(TimeSpan updateTime, float gameTimeScale)
        {
            // gameTimeScale is ignored here, so the cooldown runs on unscaled time.
            _timeSinceLastShot += (float)updateTime.TotalSeconds;
        }
    }
}
