using UnityEngine;

namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// Keeps a sprite turned to the town camera.
    /// </summary>
    public class Billboard : MonoBehaviour
    {
        void LateUpdate()
        {
            if (GameCamera.instance != null)
                transform.rotation = GameCamera.instance.transform.rotation;
        }
    }
}
