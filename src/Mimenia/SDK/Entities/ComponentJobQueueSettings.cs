using System.Collections.Generic;
using Mimenia.SDK.Items;
using UnityEngine;

namespace Mimenia.SDK.Entities
{
    public class ComponentJobQueueSettings : ComponentSettingsBase
    {
        #region Basic Settings

        public List<ItemCraftData> RecipeList = new List<ItemCraftData>();

        [SettingCategoryGlobal]
        public EntityJobCategory CraftType;

        public bool UseBonusTime;
        public int BonusTime;

        public Item Bonus = new Item();

        [SettingCategoryGlobal]
        public Sprite CustomCollector;

        public Sprite CollectorImage
        {
            get { return CustomCollector != null ? CustomCollector : Icons.basket_start.GetSprite(); }
        }

        public byte queueSlotsBasic;
        public byte queueSlotsMax;

        [SettingCategoryGlobal, ExpressionArgument("i", 1d, "Номер открываемого слота. 1ый открываемый - 1, 2ой - 2, и т.д.")]
        public Expression SlotPrice = new Expression("i * 10");

        #endregion

        public ItemCraftData GetRecipe(int _itemId)
        {
            return RecipeList.Find(t => t.Item.id == _itemId);
        }

        public ItemCraftData GetRecipe(ItemData _item)
        {
            return GetRecipe(_item.id);
        }

        public ItemCraftData GetRecipeByComponent(int _itemId)
        {
            return RecipeList.Find(t => t.Components.Count > 0 && t.Components[0].id == _itemId);
        }

        public bool GotRecipe(int _itemId)
        {
            return RecipeList.Find(t => t.Item.id == _itemId) != null;
        }

        public bool GotRecipe(ItemData _item)
        {
            return GotRecipe(_item.id);
        }

#if UNITY_EDITOR

        private static bool receipe_open = true;


#endif
    }
}
