using System.Collections.Generic;

namespace A_pathfinding
{
    /// <summary>
    /// A cell of the ball grid as the search sees it: active while it holds a ball.
    /// </summary>
    public class node
    {
        public bool isActive;
        public bool isTop;
        public List<node> neighbours = new List<node>();
    }

    public static class Pathfinding
    {
        /// <summary>
        /// Breadth-first over active nodes; true when one of them is in the top row.
        /// </summary>
        public static bool FindBallPath(node start)
        {
            var open = new List<node>();
            open.Add(start);
            for (var i = 0; i < open.Count; i++)
            {
                if (open[i].isTop)
                {
                    return true;
                }
                for (var k = 0; k < open[i].neighbours.Count; k++)
                {
                    if (open[i].neighbours[k].isActive && !open.Contains(open[i].neighbours[k]))
                    {
                        open.Add(open[i].neighbours[k]);
                    }
                }
            }
            return false;
        }
    }
}
