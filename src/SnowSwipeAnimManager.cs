/*
 * Writes fixed counter strings into the storage text; each method sets one preset value without
 * reading any state.
 */
using UnityEngine;
using UnityEngine.UI;

public class SnowSwipeAnimManager : MonoBehaviour {
    [SerializeField] Text storageCount;

    public void InitCount() {
        storageCount.text = "44/80";
    }

    public void IncrementCount() {
        storageCount.text = "45/80";
    }

    public void IncrementMultCount() {
        storageCount.text = "48/80";
    }
}
