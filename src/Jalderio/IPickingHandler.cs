/*
 * Callback run when a pickable item's owner changes; it returns a bool.
 */
namespace Jalderio
{
    // 拾取处理
    public interface IPickingHandler
    {
        bool OnOwnerChange(PickableItem item, IPickableOwener owener);
    }
}
