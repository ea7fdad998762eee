/*
 * Switches a button between a home icon and an animated shop image. The animator plays "start"
 * when the button is enabled and "end" when a ShopWindow closes.
 */
using UnityEngine;
using UnityEngine.UI;
using Mimenia.SDK.GUI;

public class MagicButtonAnim : MonoBehaviour {

    [SerializeField] private Image homeIcon;
    public GameObject ShopImage;
    private Image _shopImage;
    private Animator _animator;

    private void Awake()
    {
        _shopImage = ShopImage.GetComponent<Image>();
        _animator = ShopImage.GetComponent<Animator>();
    }

    public void SetSprite(bool isCurrent)
    {
        PlayAnim(isCurrent);
        ShopImage.SetActive(isCurrent);
        homeIcon.enabled = !isCurrent;
    }

    void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable keeps a disabled button from reacting to
        // windows closing.
        GUIManager.OnWindowClosed += WindowClosed;
        PlayAnim(true);
    }

    void OnDisable()
    {
        GUIManager.OnWindowClosed -= WindowClosed;
    }

    private void WindowClosed(WindowBase wnd)
    {
        if (wnd is ShopWindow)
        {
            PlayAnim(false);
        }
    }

    public void PlayAnim(bool play)
    {
        if(_animator != null)
            _animator.Play(play ? "start" : "end");
    }
}
