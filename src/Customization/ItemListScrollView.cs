using UnityEngine;
using UnityEngine.EventSystems;

// A snapping horizontal carousel of costume tiles: a drag moves the list, and when it ends the list
// settles on the nearest tile, never past the unlocked ones, and tells its receiver.
public class ItemListScrollView : MonoBehaviour
{
    public interface ScrollEventReciever
    {
        void OnSelectedIndexChanged(int index);
    }

    // the list holding the tiles, the distance between two tiles and how fast the list snaps.
    public Transform content;
    public float itemSpacing;
    public float snapSpeed;

    private ScrollEventReciever receiver;
    private int itemCount;
    private int unlockedCount;
    private int selectedIndex;
    private bool isDragging;

    public void Initialize(ScrollEventReciever receiver, int itemCount, int initialSelectedIndex, int unlockedCount)
    {
        this.receiver = receiver;
        this.itemCount = itemCount;
        this.unlockedCount = unlockedCount;
        selectedIndex = initialSelectedIndex;
        content.localPosition = new Vector3(-selectedIndex * itemSpacing, content.localPosition.y, content.localPosition.z);
    }

    public void SetSelectedIndex(int index)
    {
        selectedIndex = index;
    }

    private void Update()
    {
        if (!isDragging)
        {
            float x = Mathf.Lerp(content.localPosition.x, -selectedIndex * itemSpacing, snapSpeed * Time.deltaTime);
            content.localPosition = new Vector3(x, content.localPosition.y, content.localPosition.z);
        }
    }

    public void OnDrag(BaseEventData baseEventData)
    {
        PointerEventData pointerEventData = baseEventData as PointerEventData;
        isDragging = true;
        float x = Mathf.Clamp(content.localPosition.x + pointerEventData.delta.x, -(itemCount - 1) * itemSpacing, 0f);
        content.localPosition = new Vector3(x, content.localPosition.y, content.localPosition.z);
    }

    public void OnDragEnd(BaseEventData baseEventData)
    {
        isDragging = false;
        int index = Mathf.Clamp(Mathf.RoundToInt(-content.localPosition.x / itemSpacing), 0, unlockedCount - 1);
        if (index != selectedIndex)
        {
            selectedIndex = index;
            receiver.OnSelectedIndexChanged(index);
        }
    }
}
