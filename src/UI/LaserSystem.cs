using Scrpts.UI.Drag___Drop_System;
using UnityEngine;

namespace Scrpts.UI
{
    /// <summary>
    /// A laser piece. While it is on the board its beam goes cell by cell from the laser's cell;
    /// the star it reaches is hit with the laser's colour, and a star it no longer reaches is told.
    /// </summary>
    public class LaserSystem : PieceSystem<Color>
    {
        /// <summary>
        /// Beam steps for the piece's rotation about z in quarter turns: 0° next column, 90° previous
        /// row, 180° previous column, 270° next row.
        /// </summary>
        private static readonly Vector2Int[] Directions =
        {
            new Vector2Int(1, 0), new Vector2Int(0, -1), new Vector2Int(-1, 0), new Vector2Int(0, 1)
        };

        public Color LaserColor;

        private StarSystem hitStar;

        protected override Color Kind => LaserColor;

        /// <summary>
        /// The beam is cast again on the laser's drop and on every star's or mirror's pick-up and
        /// drop, and stopped on the laser's pick-up.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            OnPickUp += StopBeam;
            OnDropDown += CastBeam;

            StarSystem.OnPickUpMirror += OnPickUpPiece;
            StarSystem.OnDropDownMirror += CastBeam;
            MirrorSystem.OnPickUpMirror += OnPickUpPiece;
            MirrorSystem.OnDropDownMirror += CastBeam;
        }

        protected override void OnDestroy()
        {
            MirrorSystem.OnDropDownMirror -= CastBeam;
            MirrorSystem.OnPickUpMirror -= OnPickUpPiece;
            StarSystem.OnDropDownMirror -= CastBeam;
            StarSystem.OnPickUpMirror -= OnPickUpPiece;

            OnDropDown -= CastBeam;
            OnPickUp -= StopBeam;

            base.OnDestroy();
        }

        private void OnPickUpPiece(ObjectUIExtension piece)
        {
            CastBeam();
        }

        private void StopBeam()
        {
            HitStar(null);
        }

        private void CastBeam()
        {
            HitStar(IsOnGrid ? TraceBeam() : null);
        }

        private void HitStar(StarSystem star)
        {
            if (star == hitStar) return;

            hitStar?.OnStopHitStar?.Invoke(LaserColor);
            hitStar = star;
            hitStar?.OnHitStar?.Invoke(LaserColor);
        }

        /// <summary>
        /// A mirror at 0° or 180° turns the beam like '/', at 90° or 270° like '\'; a star ends it
        /// and is returned; another piece or the board's edge ends it.
        /// </summary>
        private StarSystem TraceBeam()
        {
            Transform piece = transform.parent;
            Transform cell = piece.parent;
            Transform board = cell.parent.parent;

            Vector2Int position = new Vector2Int(cell.GetSiblingIndex(), cell.parent.GetSiblingIndex());
            Vector2Int step = Directions[QuarterTurns(piece)];

            while (true)
            {
                position += step;
                if (position.y < 0 || position.y >= board.childCount || position.x < 0 || position.x >= board.GetChild(position.y).childCount)
                {
                    return null;
                }

                Transform target = board.GetChild(position.y).GetChild(position.x);
                if (target.childCount == 0) continue;

                Transform other = target.GetChild(0);
                if (other.TryGetComponent(out StarRenderer star)) return star.StarSystem;
                if (!other.TryGetComponent(out MirrorRenderer _)) return null;

                step = QuarterTurns(other) % 2 == 0 ? new Vector2Int(-step.y, -step.x) : new Vector2Int(step.y, step.x);
            }
        }

        private static int QuarterTurns(Transform piece)
        {
            return Mathf.RoundToInt(piece.rotation.eulerAngles.z / 90f) % 4;
        }
    }
}
