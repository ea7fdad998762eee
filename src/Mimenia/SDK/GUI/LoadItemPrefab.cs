using System;
using UnityEngine;
using UnityEngine.UI;

namespace Mimenia.SDK.GUI
{
    /// <summary>
    /// Row of one item to load: its icon shows until the item is loaded.
    /// </summary>
    public class LoadItemPrefab : MonoBehaviour
    {
        public Image image;

        OtherQuestTask task;
        Action onRefresh;

        public virtual void Init(OtherQuestTask quest, Action refresh)
        {
            task = quest;
            onRefresh = refresh;
            image.sprite = quest.Item.Data.icon;
            image.enabled = !quest.Loaded;
        }

        public virtual bool LoadedItem
        {
            set
            {
                image.enabled = !value;
                if (task.Loaded == value)
                    return;
                task.Loaded = value;
                onRefresh.Execute();
            }
        }
    }
}
