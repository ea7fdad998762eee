/*
 * Drives one category tab: its icon, a badge with the number of new entries and its pressed
 * animation. Every tab reports clicks through the shared static onClick with its category number,
 * so one listener serves all tabs.
 */
using System;
using System.Collections;
using Mimenia.SDK;
using UnityEngine;
using UnityEngine.UI;

public class TabItem : MonoBehaviour
{
    public Image icon;
    public Image tabImage;
    public Text CountOfNew;
    public Button myButton;
    public Animator _myAnimator;
    public static Action<int> onClick;
    private int CatNo;
    private bool active;

    /// <summary>
    /// Waits one frame before playing, then plays Normal for an active tab and Pressed for an
    /// inactive one.
    /// </summary>
    IEnumerator PlayAnim(bool pActivate)
    {
        yield return null;

        if (_myAnimator != null)
        {
            _myAnimator.Play(pActivate ? "Normal" : "Pressed");
        }

        yield return null;
    }

    public void Init(Sprite pIcon, int pCountNew, bool pActivate, int pCatNo)
    {
        CatNo = pCatNo;

        // The badge is the label's parent, hidden when the count is below 1, so 0 shows no badge
        // and 3 shows "3".
        if (pCountNew < 1)
        {
            CountOfNew.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            CountOfNew.transform.parent.gameObject.SetActive(true);
            CountOfNew.text = pCountNew.ToString();
        }

        icon.sprite = pIcon;
        StartCoroutine(PlayAnim(pActivate));
    }

    /// <summary>
    /// Сбрасывает состояние таба
    /// </summary>
    /// <param name="pActivate">Активен или нет</param>
    /// <param name="pCountNew">Count = -1 для того чтобы не изменять значение</param>
    public void Reset(bool pActivate, int pCountNew = -1)
    {
        StartCoroutine(PlayAnim(pActivate));

        if (pCountNew == -1)
        {
            return;
        }

        if (pCountNew < 1)
        {
            CountOfNew.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            CountOfNew.transform.parent.gameObject.SetActive(true);
            CountOfNew.text = pCountNew.ToString();
        }
    }

    public void Init(Sprite pIcon, string pName, bool pActivate, int pCatNo)
    {
        CatNo = pCatNo;
        icon.sprite = pIcon;

        active = pActivate;

        // A coroutine cannot start on an inactive object, so the animation is only played when the
        // tab is active and enabled.
        if (isActiveAndEnabled)
        {
            StartCoroutine(PlayAnim(active));
        }
    }

    void OnEnable()
    {
        myButton.onClick.AddListener(OnClick);
    }

    /// <summary>
    /// Removing listeners here pairs with OnEnable, so the click handler is not added twice after a
    /// disable and enable.
    /// </summary>
    void OnDisable()
    {
        myButton.onClick.RemoveAllListeners();
    }

    public void OnClick()
    {
        onClick.Execute(CatNo);
    }
}
