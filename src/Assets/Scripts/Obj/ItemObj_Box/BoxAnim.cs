/*
 * Shows an open or closed sprite. Closing also sets the sorting order from height, so boxes lower
 * on screen draw in front.
 */
using UnityEngine;

public class BoxAnim : MonoBehaviour, IBoxAnim
{
    public SpriteRenderer srenderer;
    public Sprite open;
    public Sprite close;
    public void Close()
    {
        // For example, y of 2.5 gives 40, so the sorting order is -40.
        srenderer.sortingOrder = Mathf.RoundToInt(transform.position.y * 16) * -1;
        srenderer.sprite = close;
    }
    public void Open()
    {
        srenderer.sprite = open;
    }
}
