/*
 * Lays child transforms out on a grid of Colls by Rows cells, each Width by Height, centred on the
 * parent. Columns fill first, row by row along increasing y. Children beyond the cell count keep
 * their positions.
 */
using UnityEngine;

public class MyGridLayoutGroup : MonoBehaviour
{
	public float Anlle = -68;
    public int Colls = 4;
    public int Rows = 2;

    public float Width = 1;
    public float Height = 1;

    public void UpdatePositions()
    {
        int i = 0;
        int c = transform.childCount;
        // Centres the grid. With 4 columns, 2 rows and unit cells the offset is (1.5, 0.5), so
        // cell (0,0) lands at (-1.5, -0.5) and cell (3,1) at (1.5, 0.5).
        var offset = new Vector3(Width * Colls, Height * Rows) / 2 - new Vector3(Width, Height) / 2 ;
        Vector3 position = new Vector3();
        for (int j = 0; j < Rows; j++)
        {
            for (int k = 0; k < Colls; k++)
            {
                if (i < c)
                {
                    Transform t = transform.GetChild(i);
                    i++;
                    position.x = k * Width;
                    position.y = j * Height;
                    t.localPosition = position - offset;
                }
                else
                {
                    // Break only leaves the column loop; each later row then breaks at once.
                    break;
                }
            }
        }
     }

   

}
