/*
 * A game object updated with elapsed time and a time scale. Its events report changes to
 * UpdateOrder or IsUpdatingEnabled.
 */
using System;
using Microsoft.Xna.Framework;

namespace Selvavan.Microbes
{
    public interface IUpdateableObject : IGameObject
    {
        event EventHandler UpdatingEnabledChanged;
        event EventHandler UpdateOrderChanged;

        bool IsUpdatingEnabled { get; }

        // UpdateOrder
        int UpdateOrder { get; }

        void Update(TimeSpan updateTime, float gameTimeScale);
    }
}
