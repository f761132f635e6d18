using UnityEngine;

/// <summary>
/// The gift on the map; it waits beside the next level's button.
/// </summary>
public class MapGift : MonoBehaviour
{
    public Vector3 Offset;

    public void SetPositionOnStart()
    {
        transform.localPosition = MapPositioner.instance.GetLevelButtonPosition(MapPositioner.instance.MaxLevel) + Offset;
    }
}
