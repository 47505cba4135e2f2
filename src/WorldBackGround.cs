/*
 * Scrolls the background sideways while the mouse is dragged, opposite to the drag direction, and
 * keeps its x within about -30 to 30.
 */
using UnityEngine;

public class WorldBackGround : MonoBehaviour
{
    private Vector2 first = Vector2.zero;
    private Vector2 second = Vector2.zero;

    public Vector3 isLR = Vector3.zero;
    public float moveSpeed = 0.5f;

    /// <summary>
    /// 背景在主背景事件Gui的时候往左右方向滚动
    /// </summary>
    void OnGUI()
    {
        if (Event.current.type == EventType.mouseDown)
        {
            first = Event.current.mousePosition;
        }
        if (Event.current.type == EventType.mouseDrag)
        {
            second = Event.current.mousePosition;
            if (second.x - first.x < 0)
                isLR = Vector3.right;
            if (second.x - first.x > 0)
                isLR = Vector3.left;
            // Each drag event moves the background by moveSpeed times deltaTime, however far the
            // mouse moved. A drag with no horizontal change keeps the last direction.
            transform.Translate(isLR * Time.deltaTime * moveSpeed);    
            first = second;        
        }

        Vector3 position = transform.position;
        // Hitting either limit also resets y and z to zero.
        if (position.x <= -30)
            transform.position = new Vector3(-29.9F, 0, 0);
        if (transform.position.x >= 30)
            transform.position = new Vector3(29.9F, 0, 0);
    }
}
