/*
 * Passes the localized "coming_soon" text to the shared SoaringText instance whenever OnTap is
 * called.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ClickableObject : MonoBehaviour, IClickable {
    public void OnTap () {
        SoaringText.instance.Init (Extensions.Localize ("coming_soon"));
    }
}
