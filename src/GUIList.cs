using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A list of elements copied from a template; Clear hides those from an index on for reuse.
/// </summary>
public class GUIList : MonoBehaviour
{
    public MonoBehaviour template;

    private readonly List<MonoBehaviour> elements = new List<MonoBehaviour>();

    public int Count
    {
        get { return elements.FindAll(t => t.gameObject.activeSelf).Count; }
    }

    public void Clear(int _from = 0)
    {
        for (int i = _from; i < elements.Count; i++)
            elements[i].gameObject.SetActive(false);
    }

    public T getElement<T>(int index, bool create) where T : MonoBehaviour
    {
        return getElement(index, create) as T;
    }

    public MonoBehaviour getElement(int index, bool create = true, bool activate = true)
    {
        while (create && elements.Count <= index)
        {
            var element = Instantiate(template);
            element.transform.SetParent(transform, false);
            element.gameObject.SetActive(false);
            elements.Add(element);
        }
        if (index >= elements.Count)
            return null;
        if (activate)
            elements[index].gameObject.SetActive(true);
        return elements[index];
    }
}
