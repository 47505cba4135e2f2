/*
 * Contract for an object that holds pickable items and can drop one.
 */
using UnityEngine;

namespace Jalderio
{
    // 拥有者
    public interface IPickableOwener
    {
        void Drop(PickableItem item);// 放弃拥有它
        GameObject GetGameObject();
    }
}
