/*
 * Gives a UI panel a kind and decides which pieces it accepts, given the piece's own kind. Shop
 * and editor-spawner panels refuse grid, shop and backpack pieces. Spawner pieces are refused only
 * by spawner panels, and a None piece is refused everywhere.
 */
using UnityEngine;

namespace Scrpts.UI.Drag___Drop_System
{
    public class PanelUIExtension : MonoBehaviour
    {
        public enum Type
        {
            GameGrid,
            Shop,
            Backpack,
            EditorSpawner,
            None
        }

        [SerializeField] private Type type;

        public Type GetType()
        {
            return type;
        }

        public bool CanDropObject(Type objectType)
        {
            switch (objectType)
            {
                case Type.GameGrid:
                    return (type != Type.Shop && type != Type.EditorSpawner);

                case Type.Shop:
                    return (type != Type.Shop && type != Type.EditorSpawner);

                case Type.Backpack:
                    return (type != Type.Shop && type != Type.EditorSpawner);

                case Type.EditorSpawner:
                    return (type != Type.EditorSpawner);

                default:
                    return false;
            }
        }
    }
}
