/*
 * A prize-wheel window driven by 2D physics. A hinge motor spins the wheel body, and each fixed
 * step finds the sector under the pointer by angle, updating the highlighted sector and the shown
 * reward until the wheel comes to rest. Sector prizes are drawn from a task generator and saved
 * through player serialization along with the pending reward and the free-spin flag. They are
 * redrawn on a date change and after a reward is taken. The button follows a derived state: a spin
 * needs the price or a free spin, and the next press claims the landed prize, which is also when
 * the price is taken. The static OnRolled event reports each stop.
 */
using System.Collections;
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using Mimenia.SDK.Quests;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class UIRoulette : WindowBase
{
    /// <summary>
    /// Raised by StopRolling after the wheel has settled and the reward is set.
    /// </summary>
    public static event System.Action OnRolled;

    [Header("Барабан")] [SerializeField] [Tooltip("Список секторов")]
    private UIRouletteSector[] sectors;

    [FormerlySerializedAs("rollerCircle")]
    [SerializeField]
    [Tooltip("Барабан")]
    private Rigidbody2D rouletteBody;

    [FormerlySerializedAs("joy")]
    [SerializeField]
    [Tooltip("Крепление барабана")]
    private HingeJoint2D rouletteJoint;

    [FormerlySerializedAs("detector")]
    [SerializeField]
    [Tooltip("Кончик стрелки для определения сектора")]
    private RectTransform rouletteDetector;

    [Header("Лампочки")] [Tooltip("Префаб лампочки для анимации")] [SerializeField]
    private Image pointImage;

    [FormerlySerializedAs("colors")]
    [SerializeField]
    [Tooltip("Спрайты лампочек для анимации")]
    private Sprite[] pointSprites;

    [Header("Кнопки")] [Tooltip("Кнопка вращения/сбора награды")] [SerializeField]
    private Button rollButton;

    [FormerlySerializedAs("extraBtnText")]
    [Tooltip("Текст кнопка вращения/сбора награды")]
    [SerializeField]
    private UILocale rollLocale;

    [SerializeField] [Tooltip("Кнопка закрытия окна")]
    private Button closeButton;

    [Header("Цена прокрутки")] [Tooltip("Стоимость кручения")]
    public Item Price;

    [SerializeField] [Tooltip("Иконка предмета для оплаты")]
    private ClickableItemPrefab priceItem;

    [Header("Награда")] [SerializeField] [Tooltip("Генератор наград")]
    private TaskData rewardGenerator;

    [SerializeField] [Tooltip("Иконка текущуй награды")]
    private Image rewardIcon;

    [SerializeField] [Tooltip("Размер текущей награды")]
    private Text rewardCount;

    /// <summary>
    /// One prize per sector, at the same index as sectors.
    /// </summary>
    private Item[] currentPrizes;
    /// <summary>
    /// Prize the wheel landed on that has not been claimed yet; while it is set, the state is
    /// getprize.
    /// </summary>
    private Item currentReward;

    /// <summary>
    /// Width of one sector in degrees: 8 sectors give 45.
    /// </summary>
    private float sectorSize;

    private Coroutine animationRoutine;
    private Image[] pointImages;

    private enum RouletteState
    {
        roll,
        rolling,
        getprize
    }

    /// <summary>
    /// Static, so it is shared by every instance. It is true while a spin runs and blocks both new
    /// spins and closing.
    /// </summary>
    public static bool rolling = false;

    private Coroutine initRoutine;
    private Coroutine rollRoutine;

    /// <summary>
    /// True when the next spin costs nothing; it comes from save data and is granted again on a
    /// date change.
    /// </summary>
    public bool isFree { get; set; }
    private int _currentSector = -1;

    private int currentSector
    {
        get { return _currentSector; }
        set
        {
            if (_currentSector == value) return;
            _currentSector = value;
            // Repeats are ignored, and a new value is published as the selected sector, so it must
            // be a valid index into sectors.
            UIRouletteSector.CurrentlySelected = sectors[value];
        }
    }

    protected override void Awake()
    {
        base.Awake();

        closeButton.onClick.AddListener(() => { Close(); });
        rollButton.onClick.AddListener(DoRoll);

        InitRouletteMath();
        CreateLights();

        // Registers this window's save and load handlers with the player data.
        PlayerData.SerializationSubscribe("rlt", OnSerialize, OnDeserialize);
    }

    public override void OnOpen()
    {
        base.OnOpen();

        rolling = false;
        RefreshPrizes();
        RefreshPrice();

        // With no pending reward the wheel starts on a random sector. Otherwise it turns to the
        // sector holding an item identical to the reward. If none matches, IndexOf gives -1, which
        // GetSectorAngle wraps to the last sector.
        if (currentReward == null)
        {
            SetRollAngle(Random.Range(0, sectors.Length));
        }
        else
        {
            SetRollAngle(System.Array.IndexOf(sectors, System.Array.Find(sectors, _t => Item.IsIdentical(_t.myItem, currentReward))));
        }
        this.StartCoroutine(AnimationRoutine(), ref animationRoutine);
    }

    public override void OnClose()
    {
        base.OnClose();

        // Stopping all three routines and the wheel physics means a spin cut short leaves no motor
        // running.
        this.StopCoroutine(ref rollRoutine);
        this.StopCoroutine(ref animationRoutine);
        this.StopCoroutine(ref initRoutine);

        rouletteBody.angularVelocity = 0;
        rouletteJoint.useMotor = false;
        rolling = false;
    }

    /// <summary>
    /// The window refuses to close during a spin.
    /// </summary>
    protected override bool TryClose()
    {
        return !rolling;
    }

    /// <summary>
    /// Creates or resizes the array to the sector count, then fills each slot that is empty or has
    /// no item data with a random draw from a pool of generated task items. The pool is regenerated
    /// only when it runs out, so items within one batch do not repeat. A reset empties every slot
    /// first. The pending reward is always cleared, and the result tells whether any slot was
    /// filled.
    /// </summary>
    private bool ChoosePrizes(ref Item[] _prizes, bool _doReset = false)
    {
        bool changed = false;

        if (_prizes == null || _doReset)
        {
            _prizes = new Item[sectors.Length];
        }
        else if (_prizes.Length != sectors.Length)
        {
            System.Array.Resize(ref _prizes, sectors.Length);
        }

        System.Collections.Generic.List<Item> itemPool = new System.Collections.Generic.List<Item>(sectors.Length);

        for (int i = _prizes.Length - 1; i >= 0; i--)
        {
            // Slots restored from save data are kept.
            if (_prizes[i] != null && _prizes[i].Data != null) continue;

            if (itemPool.Count == 0)
            {
                QuestInfo qinfo = rewardGenerator.Generate();
                if (qinfo.tasks.Count == 0)
                {
                    // A generator that yields no tasks falls back to 100 of the basic currency so
                    // the slot still gets a prize.
                    Debug.LogError("Empty tasks generated for " + rewardGenerator.name);
                    itemPool.Add(new Item(ItemDatabase.instance.basicCurrency, 100));
                }
                else
                {
                    foreach (var task in qinfo.tasks)
                    {
                        itemPool.Add(task.Item);
                    }
                }
            }

            // Drawn items leave the pool: a pool of 5 fills 5 slots without repeats before the
            // generator runs again.
            int itIndex = Random.Range(0, itemPool.Count);

            _prizes[i] = itemPool[itIndex];
            itemPool.RemoveAt(itIndex);

            changed = true;
        }

        currentReward = null;

        return changed;
    }

    private void OnDeserialize(Player _player, JsonObject _data)
    {
        // Only the current player's data is applied.
        if (!_player.IsCurrent()) return;

        currentPrizes = null;

        // Дата не изменилась - значит загружаем предметы
        if (!_player.IsDateChanged)
        {
            // Saved prizes are loaded and missing slots topped up. Without the "l" entry the
            // prizes stay null, and RefreshPrizes draws a new set on open.
            JsonArray itemPrizesData = JSONHelper.Get<JsonArray>(_data, "l");
            if (itemPrizesData != null)
            {
                currentPrizes = new Item[itemPrizesData.Count];
                for (int i = itemPrizesData.Count - 1; i >= 0; i--)
                {
                    currentPrizes[i] = new Item((JsonObject) itemPrizesData[i]);
                }

                ChoosePrizes(ref currentPrizes);
            }
        }
        else
        {
            ChoosePrizes(ref currentPrizes, true);
        }

        // Read after the prize handling, because ChoosePrizes clears currentReward.
        JsonObject rewardData = JSONHelper.Get<JsonObject>(_data, "r");
        currentReward = rewardData != null ? new Item(rewardData) : null;

        // Free defaults to true when there is no data or no "free" key, and a saved false is
        // overridden when the date has changed.
        isFree = _data == null || !_data.ContainsKey("free") || JSONHelper.Get<bool>(_data, "free");

        if (!isFree) isFree = Player.Current.IsDateChanged;
    }

    private JsonObject OnSerialize(Player _player)
    {
        // Nothing is saved for other players or before prizes exist.
        if (!_player.IsCurrent() || currentPrizes == null) return null;

        // On a date change, new prizes and a free spin are set before writing, so the saved set is
        // the new one.
        if (_player.IsDateChangedNow)
        {
            ChoosePrizes(ref currentPrizes, true);
            isFree = true;
        }

        JsonObject rouletteData = new JsonObject();

        JsonArray itemPrizeData = new JsonArray(currentPrizes.Length);
        foreach (var item in currentPrizes)
        {
            itemPrizeData.Add(item.Serialize());
        }

        rouletteData["l"] = itemPrizeData;

        if (currentReward != null) rouletteData["r"] = currentReward.Serialize();

        rouletteData["free"] = isFree;

        return rouletteData;
    }

    #region Roulette Math

    /// <summary>
    /// Direction from the first point to the second in degrees, mapped from (-180, 180] to [0,
    /// 360): -90 becomes 270.
    /// </summary>
    private float GetAngle(Vector2 _point1, Vector2 _point2)
    {
        float angle = GetAngle180(_point1, _point2);

        return angle >= 0 ? angle : angle + 360;
    }

    private float GetAngle180(Vector2 _point1, Vector2 _point2)
    {
        Vector2 delta = _point2 - _point1;
        return 180 / Mathf.PI * Mathf.Atan2(delta.y, delta.x);
    }

    public void InitRouletteMath()
    {
        // All sector math divides by this value, so it must run before any sector is read.
        sectorSize = 360f / sectors.Length;
    }

    public int GetCurrentSector()
    {
        Vector3 rouletteCenter = rouletteBody.transform.position;

        const float pointerAngle = 0;

        float mapAngle = GetAngle(rouletteCenter, sectors[0].transform.position) + sectorSize * 0.5f;
        float angleDelta = GetAngle(rouletteCenter, rouletteDetector.position);

        // The reference is sector 0's angle plus half a sector; the pointer's angle is subtracted
        // and the difference divided by the sector size, then rounded. With 8 sectors, sector 0 at
        // 90 degrees and the pointer at 20 degrees: (112.5 - 20) / 45 = 2.06, which gives sector
        // 2. Negative results wrap: -3 becomes 5.
        int sector = Mathf.RoundToInt((mapAngle + pointerAngle - angleDelta) / sectorSize);
        return ((sector >= 0 ? sector : sectors.Length + sector)) % sectors.Length;
    }


    public float GetSectorAngle(int _sector)
    {
        // -1 with 8 sectors maps to 7.
        _sector = (_sector >= 0 ? _sector : sectors.Length + _sector) % sectors.Length;

        float angle = GetAngle(rouletteBody.transform.position, sectors[_sector].transform.position) + sectorSize * 0.5f;
        // The sector's angle is negated and added to the wheel's z rotation; C# % keeps the sign,
        // so the result lies within (-360, 360).
        angle = (-angle + rouletteBody.transform.eulerAngles.z) % 360;

        return angle;
    }

    public Item GetCurrentItem()
    {
        UIRouletteSector sector = sectors.Get(GetCurrentSector());
        return sector != null ? sector.myItem : null;
    }

    #endregion

    #region Light bulbs

    private void CreateLights()
    {
        // Bulbs sit on a circle whose radius is the template bulb's distance from its anchor.
        float radiuses = (pointImage.rectTransform.anchoredPosition).magnitude;
        pointImages = new Image[24];

        Image img = null;
        int j = 0;
        // i runs from 32 down to 0 in steps of pi/16 (11.25 degrees). Skipping multiples of 4
        // drops 9 of the 33 steps, leaving 24 bulbs to match the array, with a gap every 45
        // degrees. The first bulb reuses the template and the others are clones.
        for (int i = 32; i >= 0; i--)
        {
            if (i % 4 == 0) continue;

            img = img == null ? pointImage : Instantiate(pointImage.gameObject).GetComponent<Image>();
            RectTransform t = img.rectTransform;
            // Parented to the wheel body so the bulbs turn with it.
            t.SetParent(rouletteBody.transform, false);
            t.localScale = Vector3.one;
            t.anchoredPosition = new Vector2(Mathf.Sin((1 / 16f * Mathf.PI) * i) * radiuses,
                Mathf.Cos((1 / 16f * Mathf.PI) * i) * radiuses);

            pointImages[j++] = img;
        }
    }

    private IEnumerator AnimationRoutine()
    {
        // Every 0.25 seconds the pattern shifts by one: bulb i takes sprite (strt + i) modulo the
        // sprite count, and strt cycles through 0 to 3.
        WaitForSeconds waiter = new WaitForSeconds(0.25f);
        int strt = 0;
        while (true)
        {
            for (int i = pointImages.Length - 1; i >= 0; i--)
            {
                pointImages[i].sprite = pointSprites[(strt + i) % pointSprites.Length];
            }
            strt = ++strt % 4;
            yield return waiter;
        }
    }

    #endregion

    /// <summary>
    /// For one second of fixed steps after the wheel is turned, tracks the sector under the pointer
    /// to update the shown reward, and applies LookDown to every sector icon.
    /// </summary>
    private IEnumerator DoInitRoutine()
    {
        WaitForFixedUpdate fixedWait = new WaitForFixedUpdate();

        const float INIT_TIME = 1;
        float time = 0;

        while (time < INIT_TIME)
        {
            int newSector = GetCurrentSector();
            if (newSector != currentSector)
            {
                currentSector = newSector;
                RefreshReward();
            }

            for (int i = sectors.Length - 1; i >= 0; i--)
                LookDown.Apply(sectors[i].icon.transform);

            // At a fixed step of 0.02 seconds this gives 50 iterations.
            time += Time.fixedDeltaTime;

            yield return fixedWait;
        }

        initRoutine = null;
    }

    private void SetRollAngle(int _sector)
    {
        SetRollAngle(GetSectorAngle(_sector));
    }

    private void SetRollAngle(float _angle)
    {
        // MoveRotation takes effect during the next physics step, so the sector is read over the
        // following fixed updates rather than at once.
        rouletteBody.MoveRotation(_angle);
        this.StartCoroutine(DoInitRoutine(), ref initRoutine);
    }

    private void RefreshReward()
    {
        // Depends on CurrentlySelected, which the currentSector setter assigns.
        rewardIcon.sprite = UIRouletteSector.CurrentlySelected.myItem.Data.icon;
        rewardCount.text = "x" + UIRouletteSector.CurrentlySelected.myItem.Count;
    }

    private void RefreshPrice()
    {
        priceItem.Init(Price.Data.icon, null);
        // Shows the player's stock of the price item. While a spin or an unclaimed reward is
        // pending, the price counts as already spent: 5 held with a price of 2 shows 3. The colour
        // reflects whether the stock covers the price; a free spin shows "free!" in white.
        int price = Player.Current.Items.ItemCount(Price.id);
        if (state != RouletteState.roll)
        {
            price = Mathf.Max(0, price - Price.Count);
        }

        if (Price.Count == 1)
        {
            priceItem.Init(Price.Data, isFree ? Color.white : (price >= Price.Count ? GUIItem.GoodColor : GUIItem.BadColor), isFree ? "free!" : price.ToString());
        }
        else
        {
            priceItem.Init(Price.Data, isFree ? Color.white : (price >= Price.Count ? GUIItem.GoodColor : GUIItem.BadColor), isFree ? "free!" : price + "/" + Price.Count);
        }
    }

    private void RefreshPrizes()
    {
        // Draws a fresh set when none was loaded.
        if (currentPrizes == null) ChoosePrizes(ref currentPrizes, true);

        for (int i = sectors.Length - 1; i >= 0; i--)
        {
            sectors[i].Init(currentPrizes[i]);
        }

        RefreshButton();
    }

    private void RefreshButton()
    {
        // The button is hidden while spinning, and its text key is "roulete_" plus the state name.
        rollButton.gameObject.SetActive(state != RouletteState.rolling);

        if (rollButton.gameObject.activeSelf)
        {
            rollLocale.Localize("roulete_" + state);
        }
    }

    private RouletteState state
    {
        get
        {
            // A pending reward takes precedence over a running spin.
            if (currentReward != null) return RouletteState.getprize;
            if (rollRoutine != null) return RouletteState.rolling;
            return RouletteState.roll;
        }
    }

    private void DoRoll()
    {
        // The shared flag ignores presses during a spin.
        if (rolling) return;

        switch (state)
        {
            case RouletteState.roll:
                // The price is only checked here; TakeReward removes it after the spin.
                bool canRemove = Player.Current.Items.CanRemoveItem(Price);
                if (isFree || canRemove)
                {
                    RefreshPrice();
                    if (!rolling || rouletteBody.angularVelocity > 100 || rouletteBody.angularVelocity < -100)
                    {
                        this.StartCoroutine(DoRollRoutine(), ref rollRoutine);
                    }
                }
                else
                {
                    // On a shortage the purchase flow opens and the window closes. A successful
                    // purchase reopens the window and repeats the press.
                    Payment.PurchaseShortage(new System.Collections.Generic.List<Item> {Price},
                        Mimenia.SDK.Plugins.StatisticTag.PROMO,
                        () =>
                        {
                            Open();
                            DoRoll();
                        }, null, gameObject);

                    Close();
                    return;
                }
                break;
            case RouletteState.getprize:
                TakeReward();
                Close();
                break;
        }

        RefreshButton();
        RefreshPrice();
    }

    private void StopRolling()
    {
        rolling = false;
        rouletteBody.angularVelocity = 0;

        // The sector is read after the wheel is halted, and the reward is set before OnRolled, so
        // listeners see the landed prize.
        currentSector = GetCurrentSector();
        RefreshReward();
        currentReward = sectors[currentSector].myItem;

        RefreshButton();

        OnRolled?.Invoke();
    }

    private bool TakeReward(bool _forced = false)
    {
        // If the price can no longer be paid, the reward is dropped and the window closes.
        // Otherwise the price is taken unless the spin was free, the prize is added, the free spin
        // is used up, and every sector gets a new prize.
        if (currentReward == null) return false;

        if (!isFree && !Player.Current.Items.CanRemoveItem(Price))
        {
            currentReward = null;
            if (IsOpened) Close();
            return false;
        }

        if (!isFree) Player.Current.Items.RemoveItem(Price, gameObject, Mimenia.SDK.Plugins.StatisticTag.GAME);

        if (currentReward != null)
        {
            AudioController.Play("RouletteTakeReward");
            Player.Current.Items.AddItem(currentReward, gameObject, Mimenia.SDK.Plugins.StatisticTag.GAME,
                ProcessMethod.storage, DisplayType.Popup);
            currentReward = null;
        }

        isFree = false;

        ChoosePrizes(ref currentPrizes, true);
        RefreshPrice();

        return true;
    }

    private IEnumerator DoRollRoutine()
    {
        // Set before the motor starts, so presses and closing are blocked for the whole spin.
        rolling = true;

        // The joint's motor settings are copied, changed and assigned back, because changing the
        // copy alone does not affect the joint.
        var motor = rouletteJoint.motor;
        motor.motorSpeed = Random.Range(600f, 1300f);
        rouletteJoint.motor = motor;
        rouletteJoint.useMotor = true;


        // The motor drives the wheel for one second of fixed steps and is then released. The wheel
        // coasts, is damped by 10% per step below 5 degrees per second, and is stopped once under
        // 0.05.
        const float MIN_TIME = 1f;
        float time = MIN_TIME;

        WaitForFixedUpdate fixedWait = new WaitForFixedUpdate();

        while (rolling)
        {
            int newSector = GetCurrentSector();
            if (newSector != currentSector)
            {
                currentSector = newSector;

                AudioObject tick = AudioController.Play("RouletteTick");
                if (tick != null)
                {
                    // Pitch scales by (400 + speed) / 1000, clamped to 0.9–1.3: 700 degrees per
                    // second gives 1.1, and 100 gives 0.5, raised to 0.9.
                    tick.pitch *= Mathf.Clamp((400 + Mathf.Abs(rouletteBody.angularVelocity)) / 1000f, 0.9f, 1.3f);
                }

                RefreshReward();
            }

            if (time > 0)
            {
                time -= Time.fixedDeltaTime;
                if (time <= 0) rouletteJoint.useMotor = false;
            }
            else
            {
                float spd = Mathf.Abs(rouletteBody.angularVelocity);
                if (spd < 5) rouletteBody.angularVelocity *= 0.9f;
                if (spd <= 0.05f)
                {
                    StopRolling();
                    rollRoutine = null;
                    yield break;
                }
            }

            yield return fixedWait;
        }

        // Reached when the flag is cleared outside this routine, which ends the loop without
        // StopRolling.
        rollRoutine = null;
    }
}
