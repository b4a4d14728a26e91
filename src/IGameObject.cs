/*
 * Members every game object shares: placement, identity, marking for removal and telegram
 * handling, plus hooks for joining and leaving the object manager.
 */
using Microsoft.Xna.Framework;
using Selvavan.Math;

namespace Selvavan.Microbes
{
    public interface IGameObject
    {
        Vector2 Position { get; set; }
        float Rotation { get; set; }
        float Scale { get; set; }
        string Name { get; set; }
        uint Id { get; }
        ObjectType ObjectType { get; set; }
        bool MarkedForDeath { get; set; }

        void OnAddToObjectManager();
        void OnRemoveFromObjectManager();
        bool HandleMessage(Telegram msg);
    }
}
