// Placeholder until issue 4 joins UIExtendStorageInterface.cs: the stations show it when rewards do
// not fit the storage. Delete this file when that file comes off the Compile Remove list.
using System.Collections.Generic;
using Mimenia.SDK.Items;

public class UIExtendStorageInterface
{
    public static void Show(List<Item> _items)
    {
    }
}
