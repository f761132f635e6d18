/*
 * Turns pointer input into board cells for GameHandler. Pressing or dragging reports the cell
 * under the pointer through OnTouchDownTile, releasing reports it through OnTouchUpTile, and a
 * pointer outside the board reports null. The board's world corners are read once in Start into
 * static fields, and GetTileFromTouch maps a point into a 9 by 9 grid between them.
 */
using UnityEngine;

namespace BlockBlast {
    public class TouchListener : MonoBehaviour {
        private Vector3 lastMousePosition;
        private static Vector3 topRight;
        private static Vector3 downLeft;
        void Start() {
            initCorners();
        }

        private void initCorners() {
            RectTransform parent = Board.instance.BoardParent;
            Vector3[] v = new Vector3[4];
            parent.GetWorldCorners(v);
            downLeft = v[0];
            topRight = v[2];
        }

        void Update() {
            Vector3 mousePosition = Input.mousePosition;
            // Depth passed to ScreenToWorldPoint; z is zeroed afterwards so positions compare in
            // 2D.
            mousePosition.z = 10f;
            mousePosition = Camera.main.ScreenToWorldPoint(mousePosition);
            mousePosition.z = 0f;
            if(Input.GetMouseButtonDown(0)) {
                OnMouseDown(mousePosition);
            } else if(Input.GetMouseButton(0)) {
                // While the button is held, a report is sent only when the pointer has moved since
                // the last one.
                if(lastMousePosition != mousePosition) {
                    OnMouseMoved(mousePosition);
                }
            } else if(Input.GetMouseButtonUp(0)) {
                OnMouseUp(mousePosition);
            }
        }

        private void OnMouseDown(Vector3 mousePosition) {
            OnMouseMoved(mousePosition);
        }

        private void OnMouseMoved(Vector3 mousePosition) {
            lastMousePosition = mousePosition;
            GameHandler.instance.OnTouchDownTile(GetTileFromTouch(mousePosition));
        }

        private void OnMouseUp(Vector3 mousePosition) {
            GameHandler.instance.OnTouchUpTile(GetTileFromTouch(mousePosition));
        }

        public static Tile GetTileFromTouch(Vector3 position) {
            if(position.x > topRight.x || position.y > topRight.y || position.x < downLeft.x || position.y < downLeft.y) {
                return null;
            }
            float width = Mathf.Abs(downLeft.x - topRight.x);
            float height = Mathf.Abs(downLeft.y - topRight.y);
            float sizeX = width / 9f;
            float sizeY = height / 9f;
            // E.g. a board from x -4.5 to 4.5 gives cells 1 unit wide, so a touch at x 0.3, which
            // is 4.8 from the left edge, falls in column 4.
            int indexX = (int)(Mathf.Abs(downLeft.x - position.x) / sizeX);
            int indexY = (int)(Mathf.Abs(downLeft.y - position.y) / sizeY);

            return Board.instance.BoardTiles[indexX][indexY];
        }
    }
}
