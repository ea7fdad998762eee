using UnityEngine;

namespace Mimenia.SDK.Items
{
    /// <summary>
    /// Shared interface icons by name; each sprite is made once, on first use.
    /// </summary>
    public class Icons
    {
        public static readonly Icons basket_start = new Icons("basket_start");

        public readonly string Name;
        private Sprite sprite;

        private Icons(string _name)
        {
            Name = _name;
        }

        public Sprite GetSprite()
        {
            if (sprite == null)
                sprite = new Sprite { name = Name };
            return sprite;
        }
    }
}
