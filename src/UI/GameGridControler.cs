using UnityEngine;

namespace Scrpts.UI
{
    /// <summary>
    /// A panel: GridContainer's children are its rows, and theirs its cells.
    /// </summary>
    public class GameGridControler : MonoBehaviour
    {
        public Transform GridContainer;
    }
}
