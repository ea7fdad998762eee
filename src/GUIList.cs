using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A list of entries copied from a template; Clear hides those from an index on for reuse.
/// </summary>
public class GUIList : MonoBehaviour
{
    public MonoBehaviour template;

    public class EntryList : List<MonoBehaviour>
    {
    }

    public readonly EntryList entries = new EntryList();

    public int Count
    {
        get { return entries.FindAll(t => t.gameObject.activeSelf).Count; }
    }

    public void Clear(int _from = 0)
    {
        for (int i = _from; i < entries.Count; i++)
            entries[i].gameObject.SetActive(false);
    }

    public T getElement<T>(int index, bool create) where T : MonoBehaviour
    {
        return getElement(index, create) as T;
    }

    public MonoBehaviour getElement(int index, bool create = true, bool activate = true)
    {
        while (create && entries.Count <= index)
        {
            var element = Instantiate(template);
            element.transform.SetParent(transform, false);
            element.gameObject.SetActive(false);
            entries.Add(element);
        }
        if (index >= entries.Count)
            return null;
        if (activate)
            entries[index].gameObject.SetActive(true);
        return entries[index];
    }
}
