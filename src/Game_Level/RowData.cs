using System;

namespace Scrpts.Game_Level
{
    /// <summary>
    /// One row of a panel's saved cells.
    /// </summary>
    [Serializable]
    public class RowData
    {
        public CellData[] Cells;

        public RowData(int size)
        {
            Cells = new CellData[size];

            for (int i = 0; i < Cells.Length; i++)
            {
                Cells[i] = new CellData();
            }
        }
    }
}
