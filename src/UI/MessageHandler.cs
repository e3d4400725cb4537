using UnityEngine;
using UnityEngine.UI;

namespace Scrpts.UI
{
    /// <summary>
    /// Shows a message to the player on the scene's message Text.
    /// </summary>
    public class MessageHandler : MonoBehaviour
    {
        private static MessageHandler Instance;

        [SerializeField] private Text MessageText;

        private void Awake()
        {
            Instance = this;
        }

        private void OnDestroy()
        {
            if (Instance == this) Instance = null;
        }

        public static void ShowMessage(string message)
        {
            Instance.MessageText.text = message;
        }
    }
}
