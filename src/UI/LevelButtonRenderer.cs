using System;
using Scrpts.Game_Level;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Scrpts.UI
{
    /// <summary>
    /// One level button. Selecting it loads its level, in scene 1 only when the level is unlocked;
    /// its Image colour shows whether the level is locked, unlocked or completed.
    /// </summary>
    [RequireComponent(typeof(Image))]
    public class LevelButtonRenderer : MonoBehaviour, IPointerClickHandler
    {
        public static Action<int> SelectButton;
        public static event Action OnSelectButton;

        public int LevelIndex;

        [SerializeField] private Color LockedColor = Color.gray;
        [SerializeField] private Color UnlockedColor = Color.white;
        [SerializeField] private Color CompletedColor = Color.green;

        private Image _image;

        /// <summary>
        /// Makes every button draw its state again.
        /// </summary>
        public static void OnSelectButton_Invoke()
        {
            OnSelectButton?.Invoke();
        }

        private void Awake()
        {
            _image = GetComponent<Image>();

            SelectButton += OnSelectButtonHandler;
            OnSelectButton += Draw;
        }

        private void OnDestroy()
        {
            OnSelectButton -= Draw;
            SelectButton -= OnSelectButtonHandler;
        }

        private void Start()
        {
            Draw();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            SelectButton?.Invoke(LevelIndex);
        }

        private void OnSelectButtonHandler(int index)
        {
            if (index != LevelIndex) return;
            // Locked levels can be opened only outside the scene with build index 1.
            if (SceneManager.GetActiveScene().buildIndex == 1 && !Player.Instance.Data.UnlockedLevels.Contains(index)) return;

            GameLevel.UpdateLevel?.Invoke(index);
        }

        private void Draw()
        {
            PlayerData data = Player.Instance.Data;

            if (data.CompletedLevels.Contains(LevelIndex)) _image.color = CompletedColor;
            else if (data.UnlockedLevels.Contains(LevelIndex)) _image.color = UnlockedColor;
            else _image.color = LockedColor;
        }
    }
}
