/*
 * Train cargo slot that copies the item icon into a hidden load image and animates its door when
 * the item is marked loaded.
 */
using Mimenia.SDK.GUI;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Items;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TrainItemPrefab : LoadItemPrefab {
    [SerializeField] protected Animator doorAnimation;
    [SerializeField] protected Image loadItemImage;
    bool isLoaded;

    public override void Init(OtherQuestTask quest, System.Action refresh) {
        base.Init(quest, refresh);
        loadItemImage.sprite = image.sprite;
        loadItemImage.enabled = false;
    }

    public void ResetPrefab() {
        isLoaded = false;
    }

    public override bool LoadedItem {
        set {
            if (value) {
                // The first load plays "Close"; later loads jump straight with "SetClose" until
                // ResetPrefab clears the flag.
                if (!isLoaded) {
                    doorAnimation.CrossFade("Close", 0);
                    isLoaded = true;
                } else {
                    doorAnimation.CrossFade("SetClose", 0);
                }
            }

            // The base logic runs for both true and false.
            base.LoadedItem = value;
        }
    }
}
