using System;
using System.Collections.Generic;

namespace Selvavan.Microbes
{
    /// <summary>
    /// Updates all updateable objects
    /// </summary>
    public sealed class UpdateManager
    {
        #region Properties
        /// <summary>
        /// Indicates if the update manager is running
        /// </summary>
        public bool IsStarted { get; private set; }
        #endregion

        #region Constructors
        #endregion

        #region Public methods
        /// <summary>
        /// Start the update manager
        /// </summary>
        public bool Start()
        {
            // Initialize (this happens every game play start, after level load)
            Initialize();

            // Set started to true and return it
            this.IsStarted = true;
            // Initialize runs before the flag is set, so per-level state is ready before the first
            // Update.
            return this.IsStarted;
        }

        /// <summary>
        /// Stop the update manager
        /// </summary>
        public bool Stop()
        {
            // Set started to false and return it
            this.IsStarted = false;
            return this.IsStarted;
        }

        /// <summary>
        /// Initialize variables associated with the current Level being updated
        /// </summary>
        public void Initialize()
        {
            
        }
        
        /// <summary>
        /// Update the updatable objects
        /// </summary>
        public void Update(TimeSpan updateTime, float gameTimeScale)
        {
            // Because the list of updateable objects can be changed during an update,
            // we first create a copy of the original list, then iterate through this list
            List<IUpdateableObject> copy =
                new List<IUpdateableObject>(Microbes.ObjectManager.UpdatableObjects);

            // Iterate through the updatable object list
            foreach (IUpdateableObject updatableObject in copy)
            {
                // Objects added during this loop are first updated next frame. Objects removed
                // during it are still updated this frame because they remain in the copy. Objects
                // are updated in list order.
                updatableObject.Update(updateTime, gameTimeScale);
            }
        }
        #endregion

        #region Private methods
        #endregion
    }
}
