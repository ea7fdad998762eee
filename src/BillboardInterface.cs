using Mimenia.SDK.GUI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Renames the town: the typed name goes to the billboard when accepted.
/// </summary>
public class BillboardInterface : WindowBase
{
    [SerializeField] private Text nameText;
    [SerializeField] private Button okButton;

    protected override void Awake()
    {
        base.Awake();
        okButton.onClick.AddListener(() =>
        {
            CityBillboard.SetName(nameText.text);
            Close();
        });
    }

    public static void Show()
    {
        GUIManager.Instance.GetWindow<BillboardInterface>().Open();
    }
}
