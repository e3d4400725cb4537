/*
 * Serializable data for a level: a 21 by 21 grid built from RowData rows, a 4 by 6 inventory, and
 * cells that may carry laser, mirror or star data with an object type and an editable flag. The
 * prefab tables pair a GameObject with a laser colour or mirror type, and there is a single star
 * prefab.
 */
using UnityEngine;
using System;

namespace Scrpts.Game_Level
{
    [Serializable]
    public class CellData
    {
        public LaserData LaserObject;
        public MirrorData MirrorObject;
        public StarData StarObject;

        public ObjectType ObjectType = ObjectType.None;
        public bool Editable;

        public CellData()
        {
            ObjectType = ObjectType.None;
        }
    }

    [Serializable]
    public class GameGridData
    {
        public RowData[] Rows;

        public GameGridData()
        {
            // Builds 21 rows of RowData(21). Every slot is filled here, so after construction no
            // row is null.
            Rows = new RowData[21];

            for (int i = 0; i < Rows.Length; i++)
            {
                Rows[i] = new RowData(21);
            }
        }
    }


    [Serializable]
    public class GameInventoryData
    {
        public RowData[] Rows;

        public GameInventoryData()
        {
            // Builds 4 rows of RowData(6), so the inventory is 4 rows by 6.
            Rows = new RowData[4];

            for (int i = 0; i < Rows.Length; i++)
            {
                Rows[i] = new RowData(6);
            }
        }
    }

    [Serializable]
    public class LaserPrefab
    {
        public GameObject Prefab;
        public Color LaserColor;
    }

    [Serializable]
    public class MirrorPrefab
    {
        public GameObject Prefab;
        public MirrorType MirrorType;
    }

    [Serializable]
    public class StarPrefab
    {
        public GameObject Prefab;
    }

    [Serializable]
    public class ObjectsPrefabs
    {
        public LaserPrefab[] LaserPrefabs;
        public MirrorPrefab[] MirrorPrefabs;
        public StarPrefab StarPrefab;
    }
}
