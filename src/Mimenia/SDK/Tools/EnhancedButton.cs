using System.Collections;
using UnityEngine;

namespace Mimenia.SDK.Tools
{
    /// <summary>
    /// A button that can pump: it swells and shrinks back to draw the eye.
    /// </summary>
    public class EnhancedButton : MonoBehaviour
    {
        public void Pump()
        {
            StopAllCoroutines();
            StartCoroutine(PumpRoutine());
        }

        private IEnumerator PumpRoutine()
        {
            transform.localScale = Vector3.one * 1.2f;
            yield return new WaitForSeconds(0.2f);
            transform.localScale = Vector3.one;
        }
    }
}
