/*
 * Pool of UI elements cloned from a template under this transform; getElement grows the pool on
 * demand, and Clear only deactivates elements so they can be reused.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Mimenia.SDK.GUI
{
    /// <summary>
    /// A row of elements copied from a template child; Clear hides them for reuse.
    /// </summary>
    public class GroupLayoutPool : MonoBehaviour
    {
        public GameObject template;

        private readonly List<GameObject> elements = new List<GameObject>();

        public void Clear()
        {
            foreach (var element in elements)
                element.SetActive(false);
        }

        public GameObject getElement(int index, bool create, bool activate)
        {
            // With 2 elements, getElement(4, true, ...) clones three more so that index 4 exists;
            // without create, an index past the end returns null.
            while (create && elements.Count <= index)
            {
                var element = Instantiate(template);
                element.transform.SetParent(transform, false);
                elements.Add(element);
            }
            if (index >= elements.Count)
                return null;
            if (activate)
                elements[index].SetActive(true);
            return elements[index];
        }
    }
}
