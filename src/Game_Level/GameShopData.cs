/*
 * Shop table of a level; a new instance has four rows, each created by RowData(6).
 */
using System;
using UnityEngine;

namespace Scrpts.Game_Level
{
    [Serializable]
    public class GameShopData
    {
        public RowData[] Rows;

        public GameShopData()
        {
            Rows = new RowData[4];
            for (int i = 0; i < Rows.Length; i++)
            {
                Rows[i] = new RowData(6);
            }
        }
    }
}
