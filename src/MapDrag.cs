using UnityEngine;

/// <summary>
/// Scrolls the map with the pointer, from level 1 up to the last level available.
/// </summary>
public class MapDrag : MonoBehaviour
{
    public static MapDrag instance;

    public RectTransform ComingSoon;
    bool dragging;
    float lastY;

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        Vector3 pointer = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        if (Input.GetMouseButtonDown(0))
        {
            // A panel over the map takes the touch.
            dragging = PanelController.instance.CurrentlyIn == null;
            lastY = pointer.y;
        }
        else if (dragging && Input.GetMouseButton(0))
        {
            MapPositioner map = MapPositioner.instance;
            float y = map.MapsParent.localPosition.y + pointer.y - lastY;
            y = Mathf.Clamp(y, map.GetLevelPosition(MapPositioner.MaxLevelAvialable()), map.GetLevelPosition(0));
            map.MapsParent.localPosition = new Vector3(0, y, 0);
            lastY = pointer.y;
            bool didMove = true;
            while (didMove)
                map.OnMapMoved(out didMove);
        }
        else
        {
            dragging = false;
        }
    }

    /// <summary>
    /// The sign stands where the first level past the last available one would be.
    /// </summary>
    public void PositionComingSoon()
    {
        ComingSoon.localPosition = MapPositioner.instance.GetLevelButtonPosition(MapPositioner.MaxLevelAvialable());
    }
}
