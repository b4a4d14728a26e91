using System;
using System.Linq;
using Selvavan.Math;

namespace Selvavan.Microbes
{
    /// <summary>
    /// Base class for all game objects.  Game game objects have some common features
    /// serving as a starting point for any dervied type.
    /// </summary>
    public class GameObject : IUpdateableObject, IGameObject
    {
        /// <summary>
        /// Next Id available to a new game object.
        /// </summary>
        protected static uint _nextId;

        /// <summary>
        /// Human readable name for a game object.
        /// </summary>
        protected string _name;

        /// <summary>
        /// The type of game object.
        /// </summary>
        protected ObjectType _objectTypes;

        /// <summary>
        /// Should the object be updated?
        /// </summary>
        protected bool isUpdatingEnabled = true;

        /// <summary>
        /// The order in which the object should be updated.
        /// </summary>
        protected int updateOrder = int.MinValue;

        /// <summary>
        /// The object's rotation (hidden from access in order to wrap the angle).
        /// </summary>
        private float _rotation;

        /// <summary>
        /// Initializes a new instance of the GameObject class.
        /// </summary>
        /// <param name="position">The object's position.</param>
        /// <param name="rotation">The object's rotation angle.</param>
        /// <param name="scale">The object's scale.</param>
        protected GameObject(Microsoft.Xna.Framework.Vector2 position, float rotation, float scale)
        {
            this.Position = position;
            this.Rotation = rotation;
            this.Scale = scale;
            // Ids come from one static counter shared by every game object, and each object takes
            // the next one.
            this.Id = _nextId++;
            // Goes through the Name setter, so the object manager is told of the new name during
            // construction.
            this.Name = this.Id.ToString();
        }

        /// <summary>
        /// Fires when object's update status changes.
        /// </summary>
        public event EventHandler UpdatingEnabledChanged;

        /// <summary>
        /// Fires when this object's updateOrder property changes.
        /// </summary>
        public event EventHandler UpdateOrderChanged;
        
        /// <summary>
        /// Gets the next Id available.
        /// </summary>
        public static uint NextId
        {
            get { return _nextId; }
        }

        #region IGameObject

        /// <summary>
        /// Gets or sets the object's position.
        /// </summary>
        public Microsoft.Xna.Framework.Vector2 Position { get; set; }

        /// <summary>
        /// Gets or sets the object's rotation.
        /// </summary>
        public float Rotation
        {
            get
            {
                return _rotation;
            }

            set
            {
                // WrapAngle keeps the stored rotation within [-π, π]; for example, setting 4
                // stores about -2.28.
                _rotation = Microsoft.Xna.Framework.MathHelper.WrapAngle(value);
            }
        }

        /// <summary>
        /// Gets or sets the object's scale.
        /// </summary>
        public float Scale { get; set; }

        /// <summary>
        /// Gets or sets the object's name.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                // Null becomes empty so names never hold null.
                if (value == null)
                {
                    value = string.Empty;
                }

                // An unchanged name is skipped, so the manager is not told of a rename that did
                // not happen.
                if (_name == value)
                {
                    return;
                }

                // The manager is told before _name changes, so it can still find the object by its
                // old name.
                Microbes.ObjectManager.OnChangingObjectName(this, value);
                _name = value;
            }
        }

        /// <summary>
        /// Gets or sets the object's Id.
        /// </summary>
        public uint Id { get; private set; }

        /// <summary>
        /// Gets or sets the object's types.
        /// </summary>
        public ObjectType ObjectType
        {
            get
            {
                return _objectTypes;
            }

            set
            {
                if (_objectTypes == value)
                {
                    return;
                }

                // As with Name, the manager is told before the field changes, so it sees the old
                // and new types together.
                Microbes.ObjectManager.OnChangingObjectTypes(this, value);
                _objectTypes = value;
            }
        }
        #endregion

        #region IUpdateableObject
        /// <summary>
        /// Gets or sets a value indicating whether the object should call its Update method.
        /// </summary>
        public bool IsUpdatingEnabled
        {
            get
            {
                return this.isUpdatingEnabled;
            }

            set
            {
                // These events fire on every assignment, even when the value does not change.
                this.isUpdatingEnabled = value;
                if (this.UpdatingEnabledChanged != null)
                {
                    this.UpdatingEnabledChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the order in which Update should be called.
        /// </summary>
        public int UpdateOrder
        {
            get
            {
                return this.updateOrder;
            }

            set
            {
                this.updateOrder = value;
                if (this.UpdateOrderChanged != null)
                {
                    this.UpdateOrderChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating that this object should be killed.
        /// </summary>
        public bool MarkedForDeath { get; set; }
        #endregion

        #region IGameObject Methods

        /// <summary>
        /// Usually overridden by derived objects, the opportunity to do something to self
        /// before being added to the object manager.
        /// </summary>
        public virtual void OnAddToObjectManager()
        {
        }

        /// <summary>
        /// Usually overridden by derived objects, the opportunity to do something to self
        /// before being removed from the object manager.
        /// </summary>
        public virtual void OnRemoveFromObjectManager()
        {
        }

        /// <summary>
        /// Method that gets called to update the object.
        /// </summary>
        /// <param name="updateTime">Usually overridden, this method run every game 
        /// cycle to update the game object's properties.</param>
        /// <param name="gameTimeScale">The relative rate of time between this frame and the previous
        /// frame. Used for game object's that run on different time scales (debug, frozen, etc.).</param>
        public virtual void Update(TimeSpan updateTime, float gameTimeScale)
        {
        }

        #endregion

        /// <summary>
        /// Whenever the object receives a message, it can run this function.
        /// </summary>
        /// <param name="msg">The telegram containing message information.</param>
        /// <returns>True if the message was handled, false otherwise.</returns>
        public virtual bool HandleMessage(Telegram msg)
        {
            return false;
        }

        /// <summary>
        /// Override for the GameObject class.
        /// </summary>
        /// <returns>The name of the GameObject.</returns>
        public override string ToString()
        {
            return this.Name;
        }
    }
}
