// Stand-in for the layout pass of UnityEngine.UI.GridLayoutGroup: before drawing (LateUpdate), the
// active children take their cells in rows of constraintCount, from the upper left downwards.
namespace UnityEngine.UI
{
    public partial class GridLayoutGroup
    {
        public int constraintCount = 2;

        void LateUpdate()
        {
            int i = 0;
            foreach (Transform child in transform)
            {
                if (!child.gameObject.activeSelf) continue;
                child.localPosition = new Vector3(i % constraintCount * (cellSize.x + spacing.x) + cellSize.x / 2,
                    -(i / constraintCount) * (cellSize.y + spacing.y) - cellSize.y / 2, 0);
                i++;
            }
        }
    }
}
