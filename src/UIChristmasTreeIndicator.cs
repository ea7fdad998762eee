/*
 * A window tied to the player's Christmas tree entity and a configured item id. Awake subscribes
 * to item updates and either binds the tree at once or listens for entity visibility until a tree
 * view appears. Once bound, the slider shows the item count against the tree's JoyNeeded and
 * refreshes when the tree's requirements change. If the tree is destroyed, it unbinds and listens
 * for visibility again. A change to the configured item opens the window and closes it 5 seconds
 * later, and OnDestroy removes every subscription.
 */
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using UnityEngine.UI;

public class UIChristmasTreeIndicator : WindowBase
{
    public Button MainButton;
    public ResourceIndicator Indicator;
    public UIValueSlider Slider;
    [Id(typeof(ItemDatabase))]
    public int JoyItemId;
    EntityChristmasTree tree;

    
    protected override void Awake()
    {
        base.Awake();

        Mimenia.SDK.Player.Current.Items.ItemsUpdatedEvent += ItemsChanged;
        tree = Mimenia.SDK.Player.Current.Entities.GetEntity<EntityChristmasTree>();
        // If no tree or no tree view exists yet, the indicator waits for an entity to become
        // visible and checks it then.
        if (tree == null || tree.ViewObject == null)
        {
            EntityBase.OnEntityVisibility += FindTree;
        }
        else
        {
            FindTree(tree.ViewObject, true);
        }
        MainButton.onClick.AddListener(OnClick);
    }
    void OnClick()
    {
        if (tree != null)
        {
            GameCamera.instance.ShowObject(tree.ViewObjectTransform);
        }
    }

    void FindTree(EntityView _entityView, bool _visible)
    {
        // Only becoming visible matters; hide events are ignored.
        if (!_visible)
        {
            return;
        }
        if (_entityView == null || _entityView.Entity == null)
        {
            UnityEngine.Debug.LogError("wtf?");
        }
        // Entities that are not a Christmas tree leave tree null and keep the visibility listener
        // attached.
        tree = _entityView.Entity as EntityChristmasTree;
        if(tree != null)
        {
            UpdateSlider();
            tree.OnRequrementsUpdated += UpdateSlider;
            tree.OnThisEntityDestroy += OnTreeDestroyed;
            // Once a tree is bound, the visibility listener is removed, so later entities cannot
            // replace it.
            EntityBase.OnEntityVisibility -= FindTree;
        }
    }

    void OnTreeDestroyed(bool _b)
    {
        tree.OnRequrementsUpdated -= UpdateSlider;
        tree.OnThisEntityDestroy -= OnTreeDestroyed;
        tree = null;
        EntityBase.OnEntityVisibility += FindTree;
    }

    void OnDestroy()
    {
        Mimenia.SDK.Player.Current.Items.ItemsUpdatedEvent -= ItemsChanged;
        EntityBase.OnEntityVisibility -= FindTree;
        if (tree != null)
        {
            tree.OnRequrementsUpdated -= UpdateSlider;
            tree.OnThisEntityDestroy -= OnTreeDestroyed;
        }
    }

    void UpdateSlider()
    {
        // The slider jumps straight to the player's count of JoyItemId out of the tree's
        // JoyNeeded, without animating.
        Slider.SetWithoutAnimation(Mimenia.SDK.Player.Current.Items.ItemCount(JoyItemId), tree.JoyNeeded);
    }
    void ItemsChanged(int _pId, int _pCount, Mimenia.SDK.Plugins.StatisticTag pStatisticTag)
    {
        if(_pId != JoyItemId)
        {
            return;
        }
        // Each matching change reopens the window and restarts the 5-second close timer.
        Open();
        StopAllCoroutines();
        this.CallTimeout(Close, 5);
    }
}
