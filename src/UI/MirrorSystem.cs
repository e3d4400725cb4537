using Scrpts.Game_Level;

namespace Scrpts.UI
{
    /// <summary>
    /// A mirror piece; LaserSystem turns its beam by the piece's rotation.
    /// </summary>
    public class MirrorSystem : PieceSystem<MirrorType>
    {
        public MirrorType MirrorType;

        protected override MirrorType Kind => MirrorType;
    }
}
