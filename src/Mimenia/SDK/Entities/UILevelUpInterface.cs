/*
 * Level-up window: Awake wires the close button once, and every open writes the current player's
 * level into its text.
 */
using Mimenia.SDK.GUI;
using UnityEngine;
using UnityEngine.UI;

namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// Congratulates on the new level.
    /// </summary>
    public class UILevelUpInterface : WindowBase
    {
        [SerializeField] private Text levelText;
        [SerializeField] private Button closeButton;

        protected override void Awake()
        {
            base.Awake();
            closeButton.onClick.AddListener(Close);
        }

        public override void OnOpen()
        {
            // The level is read at open time, so it shows the level just reached.
            levelText.text = Player.Current.level.ToString();
        }
    }
}
