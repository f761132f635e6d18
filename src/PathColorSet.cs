/*
 * Tints an Image with the map's path colour when the path id is 1 or less. Images that are not
 * main get half of each colour channel with full alpha, so (0.8, 0.4, 0.2) becomes (0.4, 0.2,
 * 0.1).
 */
using UnityEngine;
using UnityEngine.UI;

public class PathColorSet : MonoBehaviour
{

    public bool Main;
  
    void Start()
    {
        if (int.Parse(ProjectSelector.instance.PathId) > 1)
            return;
        Color curretPath = MapPositioner.CurrentPathColor;
        if (!Main)
        {
            curretPath -= curretPath * 0.5f;
            curretPath.a = 1;
        }

        GetComponent<Image>().color = curretPath;
    }
  

}
