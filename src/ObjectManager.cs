using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;

namespace Selvavan.Microbes
{
    public sealed class ObjectManager
    {
        List<IDrawableObject> _drawableObjects = new List<IDrawableObject>();
        // We store a list of udateable objects, so that we can sort them by UpdateOrder once
        // outside the Update-Loop instead of sorting them each frame.
        List<IUpdateableObject> _updatableObjects = new List<IUpdateableObject>();
        bool _drawableNeedsSorting;
        bool _updatableNeedsSorting;
        private readonly Dictionary<uint, IGameObject> _objectById = new Dictionary<uint, IGameObject>();
        private readonly Dictionary<string, IGameObject> _objectsByName = new Dictionary<string, IGameObject>();
        private readonly Dictionary<ObjectType, List<IGameObject>> _objectsByType = new Dictionary<ObjectType, List<IGameObject>>();

        /// <summary>
        /// The number of managed game objects.
        /// </summary>
        public int Count { get { return _objectById.Count; } }
        /// <summary>
        /// Add an object to the manager.
        /// </summary>
        /// <param name="objectToAdd">the object to add</param>
        public void AddObject(IGameObject objectToAdd)
        {
            // The id map ignores duplicates, but the updatable and drawable lists do not, so
            // adding the same object twice updates and draws it twice.
            if (!_objectById.ContainsKey(objectToAdd.Id))
                _objectById.Add(objectToAdd.Id, objectToAdd);
            if (objectToAdd as IUpdateableObject != null)
            {
                this._updatableObjects.Add(objectToAdd as IUpdateableObject);
                // Lists are sorted lazily the next time they are read, not on each add.
                _updatableNeedsSorting = true;
            }
            if (objectToAdd as IDrawableObject != null)
            {
                this._drawableObjects.Add(objectToAdd as IDrawableObject);
                _drawableNeedsSorting = true;
            }
            objectToAdd.OnAddToObjectManager();
        }
        /// <summary>
        /// Remove an object from the manager.
        /// </summary>
        /// <param name="objectToRemove">the object to remove</param>
        public void RemoveObject(IGameObject objectToRemove)
        {
            // Name and type lookups are cleaned before the id entry and lists, and
            // OnRemoveFromObjectManager runs last.
            RemoveObjectFromNameDictionary(objectToRemove);
            RemoveObjectFromObjectTypesDictionary(objectToRemove);
            _objectById.Remove(objectToRemove.Id);
            if (objectToRemove as IUpdateableObject != null)
                this._updatableObjects.Remove(objectToRemove as IUpdateableObject);
            if (objectToRemove as IDrawableObject != null)
                this._drawableObjects.Remove(objectToRemove as IDrawableObject);
            objectToRemove.OnRemoveFromObjectManager();
        }
        /// <summary>
        /// Called by IGameObject.Name to make sure that FindObject is correct.
        /// </summary>
        /// <param name="namedObject">The object changing name.</param>
        /// <param name="name">The name the object is changing to.</param>
        public void OnChangingObjectName(IGameObject namedObject, string name)
        {
            RemoveObjectFromNameDictionary(namedObject);
            AddObjectToNameDictionary(namedObject, name);
        }
        /// <summary>
        /// Called by IGameObject.ObjectTypes to make sure that FindObjects is correct.
        /// </summary>
        /// <param name="typedObject">The object changing object types.</param>
        /// <param name="objectTypes">The object types being changed to.</param>
        public void OnChangingObjectTypes(IGameObject typedObject, ObjectType objectTypes)
        {
            RemoveObjectFromObjectTypesDictionary(typedObject);
            AddObjectToObjectTypesDictionary(typedObject, objectTypes);
        }
        public List<IGameObject> FindObjects(ObjectType objectType)
        {
            // Returns the stored list itself when present, so callers see later changes and must
            // not modify it; an unknown type gets a fresh empty list.
            if (!_objectsByType.ContainsKey(objectType))
            {
                return new List<IGameObject>();
            }
            return _objectsByType[objectType];
        }
        /// <summary>
        /// Remove all managed game objects at once.
        /// </summary>
        public void Purge()
        {
            // The values are copied first because RemoveObject changes the id map during the loop.
            List<IGameObject> gameObjects = new List<IGameObject>(_objectById.Values);
            foreach (IGameObject gameObject in gameObjects)
            {
                RemoveObject(gameObject);
            }
        }
        public List<IDrawableObject> DrawableObjects
        {
            get
            {
                if (_drawableNeedsSorting)
                {
                    _drawableObjects.Sort((a, b) => { return a.DrawOrder.CompareTo(b.DrawOrder); });
                    _drawableNeedsSorting = false;
                }
                return _drawableObjects;
            }
        }
        public List<IUpdateableObject> UpdatableObjects
        {
            get
            {
                if (_updatableNeedsSorting)
                {
                    _updatableObjects.Sort((a, b) => { return a.UpdateOrder.CompareTo(b.UpdateOrder); });
                    _updatableNeedsSorting = false;
                }
                return _updatableObjects;
            }
        }
        /// <summary>
        /// Remove all managed game objects that are marked for death.
        /// </summary>
        /// <param name="gameTime">events since last call</param>
        public void Update(GameTime gameTime)
        {
            // Copying first lets marked objects be removed while iterating.
            List<IGameObject> gameObjects = new List<IGameObject>(_objectById.Values);

            foreach (IGameObject gameObject in gameObjects)
            {
                if (gameObject.MarkedForDeath)
                    RemoveObject(gameObject);
            }
        }
        private void AddObjectToNameDictionary(IGameObject namedObject, string name)
        {
            // Dictionary.Add throws if another object already holds this name.
            _objectsByName.Add(name, namedObject);
        }
        private void RemoveObjectFromNameDictionary(IGameObject namedObject)
        {
            if (namedObject.Name != null)
            {
                if (!_objectsByName.ContainsKey(namedObject.Name))
                    return;
                _objectsByName.Remove(namedObject.Name);
            }
        }
        private void RemoveObjectFromObjectTypesDictionary(IGameObject typedObject)
        {
            foreach (KeyValuePair<ObjectType, List<IGameObject>> kvp in _objectsByType)
            {
                List<IGameObject> gameObjects = kvp.Value;
                gameObjects.Remove(typedObject);
            }
        }
        private void AddObjectToObjectTypesDictionary(IGameObject typedObject, ObjectType objectTypes)
        {
            // Each set flag bit from 1 to 63 gets its own list, so an object may appear under
            // several types. Bit 0 is never indexed, and FindObjects with a combined value finds
            // nothing.
            for (int i = 1; i < 64; ++i)
            {
                ObjectType type = (ObjectType)(1 << i);
                if ((objectTypes & type) != 0)
                {
                    if (!_objectsByType.ContainsKey(type))
                        _objectsByType.Add(type, new List<IGameObject>());
                    if (!_objectsByType[type].Contains(typedObject))
                        _objectsByType[type].Add(typedObject);
                }
            }
        }
        public bool IsStarted { get; private set; }
        public bool Start() { if (!IsStarted) IsStarted = true; return IsStarted; }
        public bool Stop() { IsStarted = false; return IsStarted; }
        /// <summary>
        /// Find a game object by name, null if no such name.
        /// </summary>
        /// <param name="name">The name of the game object you're looking  for.</param>
        /// <returns>The game object with that name, or null.</returns>
        public IGameObject FindObject(string name)
        {
            if ((name == null) || (!_objectsByName.ContainsKey(name))) return null;
            return _objectsByName[name];
        }
        /// <summary>
        /// Find a game object by ID, null if no such ID.
        /// </summary>
        /// <param name="id">The ID of the game object you're looking for.</param>
        /// <returns>The game object with that ID, or null.</returns>
        public IGameObject FindObject(uint id)
        {
            if (!_objectById.ContainsKey(id)) return null;
            return _objectById[id];
        }
        /// <summary>
        /// Find all the game objects of a specific type.
        /// </summary>
        /// <typeparam name="T">The type of game object your looking for.</typeparam>
        /// <returns>A list all objects of the specified type, or empty list if none.</returns>
        public List<T> FindObjects<T>() where T : class, IGameObject
        {
            List<T> result = new List<T>();
            T resultObject;
            // Checks only the runtime type, not ObjectType flags, and builds a new list every
            // call.
            foreach (IGameObject gameObject in _objectById.Values)
            {
                resultObject = gameObject as T;
                if (resultObject != null)
                    result.Add(resultObject);
            }
            return result;
        }
    }
}
