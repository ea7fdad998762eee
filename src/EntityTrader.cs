/*
 * Runs three trading flows for the current player on a repairable world entity: buying from a
 * generated stock, selling items for a delayed currency reward, and a hired searcher that produces
 * priced offers for a chosen item. Stock comes from adding and at once completing a quest from the
 * StockGenerator task and turning its tasks into priced entries. Stock is rebuilt on repair,
 * level-up, slot purchases, paid restocks and restock hours checked during save and load. Selling
 * removes items, queues rewards, sets NextAvailable from WaitTime and starts a one-second polling
 * coroutine on the player, which summons the vehicle or raises OnAvailable when due. Serialize and
 * Deserialize store timers, slots, stock, rewards, contract and offers under short keys, and
 * Deserialize ends with TryCall to resume the timer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using Mimenia.SDK.Quests;
using Mimenia.SDK.SocialPlatforms;
using Mimenia.SDK.Tools;
using JetBrains.Annotations;
using UnityEngine;

public class EntityTrader : EntityRepairable {
    /// <summary>
    /// Registry of live traders: Init adds this instance and Destroy removes it.
    /// </summary>
    public static readonly List<EntityTrader> Traders = new List<EntityTrader>();
    /// <summary>
    /// Optional vehicle; when null, availability depends only on NextAvailable and arrival raises
    /// OnAvailable directly instead of summoning.
    /// </summary>
    [Tooltip("Транспортная логика торговца")] private Vehicle _targetObject;
    [Id(typeof(TaskDatabase))] [Header("Player Buying")] [Tooltip("Генератор товаров у торговца")]
    public int StockGenerator;
    [Tooltip("Время обновления товаров у торговца")]
    public int[] RestockHours;
    [NonSerialized] public int BuyPaidSlotCount;
    [NonSerialized] public long ContractEndTime;
    [NonSerialized] public ItemPriced[] FoundItems;
    [NonSerialized] public long NextSearchTime;
    /// <summary>
    /// GetMaxBuyCount indexes this by the integer value of ItemCategory, so it needs an entry for
    /// every category value it is asked about.
    /// </summary>
    [HideInInspector] public int[] MaxCountByCategory;
    [NonSerialized] public int SellPaidSlotCount;

    [ExpressionArgument("F", 0, "Количество друзей у игрока")] [ExpressionArgument("L", 1, "Уровень игрока")] [Tooltip("Количество предметов, которые продает торговец.")] [SerializeField]
    private Expression buyItems = new Expression("2 + L * 0.25");
    protected List<ItemFlagged> items;
    [Tooltip("Пределы, в которых варьируется нацена торговца на продаваемые им товары")] [SerializeField]
    private FloatPair buyKoef = new FloatPair(1, 1.2f);
    [NonSerialized] public int NextAvailableDuration;
    [Tooltip("Стоимость обновления списка товаров")] [SerializeField]
    private int RestockPrice = 5;
    /// <summary>
    /// Handle to the Timer coroutine running on the Player; null means no timer is running, which
    /// StartTimer relies on to avoid running two.
    /// </summary>
    private Coroutine routine;

    [ExpressionArgument("C", 0, "Количество уже купленных слотов")] [SerializeField] [Tooltip("Цена покупки слота для покупки товаров")]
    private Expression buyPaidSlotPrice = new Expression("C * 2 + 1");

    public System.Action OnHired;
    public event Action OnSend;
    public event Action OnAvailable;
    public event Action<Item> OnGotReward;

    [HeaderAttribute("Searcher")] public HirePrice[] HirePrices = new HirePrice[0];
    [Tooltip("Таймаут до следующего поиска в секундах")] public int SearchTimeout = 3600;
    [Tooltip("Количество предметов, которые находит торговец. От скольки и до скольки. Количество элементов в массиве - количество найденных предметов.")]
    [SerializeField] private IntPair[] searchItemCount = new IntPair[0];
    [Tooltip("Формула коэффициента, изменяющего количество предметов в слоте в зависимости от товара")] [ExpressionArgument("P", 15f, "Цена одного предмета")]
    [SerializeField] private Expression searchItemCountKoef = new Expression("clamp(5-(P-11)*0.1,1,5)");
    [SerializeField] private FloatPair foundItemPrices = new FloatPair(2f, 2.5f);
    [SerializeField] [Header("Player Selling")] [ExpressionArgument("L", 1, "Уровень игрока")] [Tooltip("Максимальное количество предметов, которые можно продать торговцу.")]
    private Expression maxSellItems = new Expression("4");
    /// <summary>
    /// Share of base price paid to the player per sold item.
    /// </summary>
    [SerializeField] private float sellKoef = 0.9f;

    [SerializeField] [Tooltip("Цена покупки слота для продажи товаров")] [ExpressionArgument("C", 0, "Количество уже купленных слотов")]
    private Expression sellPaidSlotPrice = new Expression("C * 2 + 1");
    [Tooltip("Формула для нахождения времени прибытия торговца после продажи.")] [ExpressionArgument("p", 100f, "Общая выручка с товаров")] [ExpressionArgument("l", 1f, "Уровень игрока")]
    public Expression WaitTime = new Expression("round(p / (1 + 0.1 * l)) * 30");
    /// <summary>
    /// Currency still owed from sales; GetReward takes entries out one at a time and
    /// IsPendingReward reports whether any remain.
    /// </summary>
    public readonly List<Item> Reward = new List<Item>();
    /// <summary>
    /// Local due time of the trader's return; any value in the past means the trader is back.
    /// </summary>
    public DateTime NextAvailable = DateTime.Now;

    public int BuyItems {
        // Formula result rounded with Mathf.RoundToInt, which rounds halves to even (2.5 gives 2),
        // plus the bought slots.
        get { return Mathf.RoundToInt((float)buyItems.Evaluate(new Expression.Arg("L", Player.level), new Expression.Arg("F", SocialManager.friends.Count))) + BuyPaidSlotCount; }
    }

    public bool IsHired {
        get { return ContractEndTime > Clocks.time; }
    }

    public bool IsSearchAvailable {
        // Zero or less means no search has been made yet, so searching is allowed.
        get { return NextSearchTime <= 0 || Clocks.time > NextSearchTime; }
    }

    public int MaxSellItems {
        get { return Mathf.RoundToInt((float)maxSellItems.Evaluate(new Expression.Arg("L", Player.level))) + SellPaidSlotCount; }
    }

    public List<ItemFlagged> Items {
        // Created on first access, so callers never get null from Items.
        get { return items ?? (items = new List<ItemFlagged>()); }
    }

    public bool IsAvailable {
        // Needs both the wait to have elapsed and, when a vehicle is attached, the vehicle to
        // report itself available.
        get { return NextAvailable <= DateTime.Now && (_targetObject == null || _targetObject.available); }
    }

    /// <summary>
    /// True as soon as any non-currency item is found; an empty list or a list of only currency
    /// gives false.
    /// </summary>
    public bool CanDepart(IList<Item> _items) {
        foreach (Item item in _items) {
            if (item.Category != ItemCategory.Currency) return true;
        }

        return false;
    }

    /// <summary>
    /// Registers the trader and hooks vehicle return, level-up and repair; stock is generated here
    /// only when already repaired and still empty, so existing stock is kept.
    /// </summary>
    protected override void Init() {
        base.Init();
        Traders.Add(this);
        if (_targetObject != null) {
            _targetObject.onReturn += OnReturn;
        }

        Player.OnLevelUp += Refresh;
        OnRepaired += _unlockable => {
            GenerateItems();
            TryCall();
        };
        if (IsRepaired && Items.Count == 0) {
            GenerateItems();
        }
    }

    /// <summary>
    /// Tops stock up to the new BuyItems without clearing, since a higher level can raise the
    /// count; other players' level-ups and unrepaired traders are ignored.
    /// </summary>
    private void Refresh(Player _player) {
        if (_player == Player && IsRepaired) {
            GenerateItems(false);
        }
    }

    /// <summary>
    /// Unhooks the vehicle and level-up handlers Init added and stops a running timer before base
    /// teardown.
    /// </summary>
    public override void Destroy(bool _isClearing = false, bool _removeViewObject = true) {
        Player.OnLevelUp -= Refresh;
        Player.StopCoroutine(ref routine);
        Traders.Remove(this);
        if (_targetObject != null) {
            _targetObject.onReturn -= OnReturn;
        }

        base.Destroy(_isClearing, _removeViewObject);
    }

    /// <summary>
    /// Does nothing while the trader is away, so rewards Sell adds during a trip only accumulate;
    /// the trip length is computed from the whole pending Reward list.
    /// </summary>
    private void SendVehicle() {
        if (IsAvailable) {
            NextAvailableDuration = GetWaitTimeForReward();
            NextAvailable = DateTime.Now.AddSeconds(NextAvailableDuration);
            if (_targetObject != null) {
                _targetObject.Send();
            }

            OnSend.Execute();
            StartTimer();
        }
    }

    /// <summary>
    /// Время, за которое вернется торговец продав товары <paramref name="_items"/>.
    /// </summary>
    public int GetWaitTime(IList<Item> _items) {
        // Converts each item to its sell price without touching Reward or the inventory, then
        // times that list.
        Item[] rewards = new Item[_items.Count];
        for (int i = _items.Count - 1; i >= 0; i--) {
            rewards[i] = GetSellPrice(_items[i]);
        }

        return GetWaitTimeForReward(rewards);
    }

    private int GetWaitTimeForReward() {
        return GetWaitTimeForReward(Reward);
    }

    private int GetWaitTimeForReward(IList<Item> _rewards) {
        int p = 0;
        foreach (Item item in _rewards) {
            // Sums BasicPrice times Count over the reward items to form the p argument.
            p += item.Data.BasicPrice * item.Count;
        }

        int t = (int)WaitTime.Evaluate(new Expression.Arg("p", p), new Expression.Arg("l", Player.Current.level));
        // Clamped to at least one second, so a zero or negative formula result still produces a
        // short trip.
        return Mathf.Max(1, t);
    }

    public bool IsPendingReward {
        get { return Reward.Count > 0; }
    }

    private void StartTimer() {
        // Starts only when the return is still ahead and no timer coroutine exists.
        if (NextAvailable > DateTime.Now && ReferenceEquals(routine, null)) {
            routine = Player.StartCoroutine(Timer());
        }
    }

    /// <summary>
    /// Polls once per second, so a later change to NextAvailable is seen within a second; routine
    /// is cleared before arrival so StartTimer can run again afterwards.
    /// </summary>
    IEnumerator Timer() {
        WaitForSeconds waiter = new WaitForSeconds(1f);
        while (NextAvailable > DateTime.Now) {
            yield return waiter;
        }

        routine = null;
        if (_targetObject != null) {
            _targetObject.Summon();
        } else {
            OnAvailable.Execute();
        }
    }

    public int GetMaxBuyCount(ItemData _item) {
        if (_item == null) return 0;

        return MaxCountByCategory[(int)_item.Category];
    }

    public Item GetBuyPrice(ItemFlagged _item) {
        // BasicPrice × PriceKoef × Count, rounded, but never below Count or 1; e.g. price 3,
        // multiplier 1.1, count 2 gives 6.6, rounded to 7; a zero base price with count 5 costs 5.
        return new Item(ItemDatabase.instance.basicCurrencyId,
            Mathf.Max(1,
                Mathf.RoundToInt(_item.Data.BasicPrice * _item.PriceKoef * _item.Count),
                _item.Count));
    }

    public Item GetSellPrice(Item _item) {
        // Same floors as the buy price; e.g. price 10, sellKoef 0.9, count 3 gives 27.
        return new Item(ItemDatabase.instance.basicCurrencyId,
            Mathf.Max(1, Mathf.RoundToInt(_item.Data.BasicPrice * sellKoef * _item.Count), _item.Count));
    }

    /// <summary>
    /// Checks run in order membership, space, money, so the first failure is the one reported.
    /// </summary>
    public Result CanBuy(ItemFlagged _item) {
        if (!Items.Contains(_item)) return Result.NotInTheList;

        Item price = GetBuyPrice(_item);
        if (!Player.Current.Items.CanAddItem(_item.id, _item.Count, ProcessMethod.Reject))
            return Result.NotEnoughSpace;
        if (!Player.Current.Items.CanRemoveItem(price)) return Result.NotEnoughMoney;

        return Result.Success;
    }

    /// <summary>
    /// With _forced true all checks are skipped and the price is not deducted; the unforced
    /// NotEnoughMoney path uses this by re-entering from the Payment.Pay success callback.
    /// </summary>
    public bool Buy(ItemFlagged _item, bool _forced = false, GameObject _object = null) {
        Item price = GetBuyPrice(_item);
        if (!_forced) {
            switch (CanBuy(_item)) {
                case Result.NotEnoughMoney:
                    Payment.Pay(price, StatisticTag.TraderSell,
                        () => { Buy(_item, true, _object); }, null, ViewGameObject);
                    return false;
                case Result.NotEnoughSpace:
                    UIExtendStorageInterface.Show(_item);
                    return false;
                case Result.NotInTheList:
                    return false;
            }
        }

        if (_object == null) {
            _object = ViewGameObject;
        }

        Player.Current.Items.AddItem(_item, _object, StatisticTag.TraderBuyItem);
        if (!_forced) {
            Player.Current.Items.RemoveItem(price, _object, StatisticTag.TraderBuyItem);
        }

        _item.IsBought = true;
        return true;
    }

    public Item GetBuySlotPrice() {
        // C is the number of slots already bought, so this price is the one paid before
        // BuyStockSlot increments the count.
        float price = (float)buyPaidSlotPrice.Evaluate(new Expression.Arg("C", BuyPaidSlotCount));
        return new Item(ItemDatabase.instance.bankCurrency, Mathf.RoundToInt(price));
    }

    /// <summary>
    /// After payment the count rises and stock is topped up without clearing, adding the new slot's
    /// entry.
    /// </summary>
    public void BuyStockSlot() {
        Payment.Pay(GetBuySlotPrice(), StatisticTag.TraderBuySlot,
            () => {
                BuyPaidSlotCount++;
                GenerateItems(false);
            }, null, ViewGameObject);
    }

    public bool CanSell(Item _item) {
        return Player.Current.Items.CanRemoveItem(_item);
    }

    public bool CanSell(IList<Item> _item) {
        // An empty list cannot be sold; otherwise every entry of the joined list must be removable
        // from the player's inventory.
        if (_item.Count == 0) return false;
        List<Item> joined = PlayerItems.AddItemsToListWithoutDuplicates(_item, null);
        foreach (Item id in joined) {
            if (!CanSell(id)) return false;
        }

        return true;
    }

    /// <summary>
    /// Each sold item becomes its own reward entry, so two stacks of one item give two rewards;
    /// SendVehicle then starts the trip if the trader is present.
    /// </summary>
    public bool Sell(IList<Item> _items, bool _forced = false) {
        if (!_forced && !CanSell(_items)) return false;

        foreach (Item item in _items) {
            Item reward = GetSellPrice(item);
            Player.Current.Items.RemoveItem(item, ViewGameObject, StatisticTag.TraderSell);
            Reward.Add(reward);
        }

        SendVehicle();
        return true;
    }

    public void SellSpeedup() {
        Payment.Pay(new Item(ItemDatabase.instance.bankCurrency, SellSpeedupPrice()),
            StatisticTag.TraderSellSpeedup, SpeedUp, null, ViewGameObject);
    }

    public int SellSpeedupPrice() {
        // Remaining trip time in Clocks units, from which GamePricing derives the bank currency
        // cost.
        return GamePricing.SpeedUpPrice((Clocks.ToTime(NextAvailable) - Clocks.time));
    }

    public Item GetSellSlotPrice() {
        float price = (float)sellPaidSlotPrice.Evaluate(new Expression.Arg("C", SellPaidSlotCount));
        return new Item(ItemDatabase.instance.bankCurrency, Mathf.RoundToInt(price));
    }

    public void BuySellSlot() {
        // A bought sell slot raises MaxSellItems by one and does not touch stock.
        Payment.Pay(GetSellSlotPrice(), StatisticTag.TraderBuySlot,
            () => { SellPaidSlotCount++; }, null, ViewGameObject);
    }

    /// <summary>
    /// The reward leaves the list only after AddItem succeeds, so a full inventory keeps it pending
    /// for a later try.
    /// </summary>
    public bool GetReward(Item _item) {
        if (!Player.Current.Items.AddItem(_item, ViewGameObject, StatisticTag.TraderSell, ProcessMethod.Return)) {
            return false;
        }

        Reward.Remove(_item);
        OnGotReward.Execute(_item);
        return true;
    }

    public void SpeedUp() {
        // Already due: nothing to do; otherwise the due time moves to now, and arrival fires only
        // when a timer was running.
        if (NextAvailable < DateTime.Now) return;
        NextAvailable = DateTime.Now;
        if (!ReferenceEquals(routine, null)) {
            Player.StopCoroutine(routine);
            routine = null;
            if (_targetObject != null) {
                _targetObject.Summon();
            } else {
                OnAvailable.Execute();
            }
        }
    }

    /// <summary>
    /// Each pass adds and completes a quest from StockGenerator and appends its tasks as entries
    /// with fresh multipliers, returning as soon as the count is reached, even partway through a
    /// quest.
    /// </summary>
    public void GenerateItems(bool _clearExisting = true) {
        if (_clearExisting) {
            Items.Clear();
        }

        int count = BuyItems;
        while (Items.Count < count) {
            QuestInfo quest = Player.Current.Tasks.AddQuest(TaskDatabase.instance[StockGenerator]);
            Player.Current.Tasks.QuestComplete(quest);
            foreach (QuestTask questTask in quest.tasks) {
                ItemFlagged item = new ItemFlagged(questTask.itemID, questTask.itemCount);
                item.Init(this);
                Items.Add(item);
                if (Items.Count >= count) return;
            }
        }
    }

    /// <summary>
    /// An active contract is extended from its current end, an expired one restarts from now; e.g.
    /// 10 hours left plus a 24-hour contract leaves 34 hours.
    /// </summary>
    public void Hire(HirePrice _contract) {
        Payment.Pay(_contract.Price, StatisticTag.TraderSearcherHire, () => {
            if (!IsHired) ContractEndTime = Clocks.time;
            ContractEndTime += _contract.Hours * 3600;
            OnHired.Execute();
        }, null, ViewGameObject);
    }

    [CanBeNull]
    public ItemPriced[] Search(ItemData _item) {
        // Returns null when not hired or still on cooldown; otherwise the previous offers are
        // replaced.
        if (!IsHired || !IsSearchAvailable) return null;

        FoundItems = new ItemPriced[searchItemCount.Length];
        for (int i = FoundItems.Length - 1; i >= 0; i--) {
            int itemCount = UnityEngine.Random.Range(searchItemCount[i].Left, searchItemCount[i].Right + 1);
            // Scales the drawn count by the price-based factor; e.g. a draw of 3 for an item
            // priced 21 gives 3 × 4 = 12.
            itemCount =
                Mathf.RoundToInt(itemCount *
                                 (float)searchItemCountKoef.Evaluate(new Expression.Arg("P", _item.BasicPrice)));

            // Offer price is base price × count × a random multiplier in foundItemPrices, rounded,
            // in basic currency.
            ItemPriced itemPriced = new ItemPriced(
                new Item(_item, itemCount),
                new Item(ItemDatabase.instance.basicCurrency,
                    Mathf.RoundToInt(_item.BasicPrice * itemCount *
                                     UnityEngine.Random.Range(foundItemPrices.Left, foundItemPrices.Right))));
            FoundItems[i] = itemPriced;
        }

        // Cooldown starts on every successful search, whether or not an offer is bought.
        NextSearchTime = Clocks.time + SearchTimeout;
        return FoundItems;
    }

    public void Buy(ItemPriced _item) {
        // Space is checked before payment; a paid offer is added and all offers are cleared, so
        // one offer can be taken per search.
        if (!Player.Items.CanAddItem(_item.Item.id, _item.Item.Count, ProcessMethod.Reject)) {
            UIExtendStorageInterface.Show(_item.Item);
            return;
        }

        Payment.Pay(_item.Price, StatisticTag.TraderSell, () => {
            Player.Items.AddItem(_item.Item, ViewGameObject, StatisticTag.TraderSell);
            FoundItems = null;
        }, null, ViewGameObject);
    }

    public void BuySpeedup() {
        // A paid restock regenerates stock with clearing, at the fixed RestockPrice.
        Payment.Pay(new Item(ItemDatabase.instance.bankCurrency, BuySpeedupPrice()), StatisticTag.TraderBuySpeedup,
            () => GenerateItems(), null, ViewGameObject);
    }

    public int BuySpeedupPrice() {
        return RestockPrice;
    }

    /// <summary>
    /// An unrepaired trader saves only base data; when a restock hour is reached, stock is
    /// regenerated before "g" is written, so saving can change stock.
    /// </summary>
    public override JsonObject Serialize() {
        JsonObject jData = base.Serialize();
        if (!IsRepaired) return jData;

        if (jData == null) jData = new JsonObject();

        if (NextAvailable > DateTime.Now) {
            // Written only while a trip is pending; its absence on load means the trader is back.
            jData["t"] = NextAvailable.ToBinary();
            jData["tl"] = NextAvailableDuration;
        }

        foreach (int endHour in RestockHours) {
            if (Player.IsTimeReachedNow(endHour)) {
                GenerateItems();
                break;
            }
        }

        if (items.CountSafe() > 0) jData["g"] = _ISerializeableHelpers.Serialize(items);
        if (Reward.Count > 0) jData["rw"] = _ISerializeableHelpers.Serialize(Reward);
        if (BuyPaidSlotCount > 0) jData["p"] = BuyPaidSlotCount;
        if (SellPaidSlotCount > 0) jData["sp"] = SellPaidSlotCount;
        if (IsHired) jData["c"] = ContractEndTime;
        // Saved only while the search cooldown is still running.
        if (NextSearchTime > 0 && Clocks.time < NextSearchTime) jData["s"] = NextSearchTime;
        if (FoundItems.CountSafe() > 0) jData["f"] = _ISerializeableHelpers.Serialize(FoundItems);

        return jData;
    }

    public override void Deserialize(JsonObject _jsonObject) {
        base.Deserialize(_jsonObject);
        // Stops any running timer so TryCall can start one for the loaded due time.
        if (!ReferenceEquals(routine, null)) {
            Player.StopCoroutine(routine);
            routine = null;
        }

        NextAvailable = _jsonObject != null && _jsonObject.ContainsKey("t")
            ? DateTime.FromBinary(_jsonObject.Get("t", 0L))
            : DateTime.Now;

        NextAvailableDuration = _jsonObject.Get<int>("tl");

        if (!IsRepaired && _jsonObject != null && _jsonObject.ContainsKey("g")) {
            IsRepaired = true;
            // A save that has stock but no repaired flag is treated as repaired: the entity is
            // marked repaired, an "r" entry (when there is one) is copied into the "rw" reward key so
            // the reward loop below reads it, and ten bank currency is granted by force.
            if (_jsonObject.ContainsKey("r")) _jsonObject["rw"] = _jsonObject["r"];
            Player.Items.AddItem(new Item(ItemDatabase.instance.bankCurrency, 10), null, StatisticTag.ClanRepair, ProcessMethod.Force, DisplayType.Popup);
        }

        if (!IsRepaired) return;

        bool generated = false;
        // A restock hour reached while offline discards the saved stock in favour of new stock.
        foreach (int endHour in RestockHours) {
            if (Player.IsTimeReachedOffline(endHour)) {
                generated = true;
                break;
            }
        }

        BuyPaidSlotCount = _jsonObject.Get<int>("p");
        SellPaidSlotCount = _jsonObject.Get<int>("sp");

        if (!generated && !ReferenceEquals(_jsonObject, null) && _jsonObject.ContainsKey("g")) {
            JsonArray jArray = _jsonObject.Get<JsonArray>("g");
            Items.Clear();
            if (!ReferenceEquals(jArray, null))
                foreach (JsonObject jValue in jArray) {
                    Items.Add(new ItemFlagged(jValue));
                }
        } else {
            GenerateItems();
        }

        // Pending rewards are replaced by the saved list, not merged.
        Reward.Clear();
        {
            JsonArray jArray = _jsonObject.Get<JsonArray>("rw");
            if (!ReferenceEquals(jArray, null))
                foreach (JsonObject jValue in jArray) {
                    Reward.Add(new Item(jValue));
                }
        }

        ContractEndTime = _jsonObject.Get<long>("c");
        NextSearchTime = _jsonObject.Get<long>("s");
        {
            JsonArray jArray = _jsonObject.Get<JsonArray>("f");
            FoundItems = jArray != null ? _ISerializeableHelpers.Deserialize<ItemPriced>(jArray) : null;
        }

        // Resumes the trip timer or announces availability for the loaded state.
        TryCall();
    }

    /// <summary>
    /// Unrepaired: sends an available vehicle away. Repaired: a pending trip restarts the timer;
    /// otherwise stock is ensured and the vehicle is summoned if away, else OnAvailable is raised.
    /// </summary>
    private void TryCall() {
        if (!IsRepaired) {
            if (_targetObject != null && _targetObject.available) {
                _targetObject.Send();
            }

            return;
        }

        if (NextAvailable > DateTime.Now) {
            StartTimer();
        } else {
            if (Items == null || Items.Count == 0)
                GenerateItems();
            if (_targetObject != null && !_targetObject.available) {
                _targetObject.Summon();
            } else {
                OnAvailable.Execute();
            }
        }
    }

    /// <summary>
    /// The vehicle's return counts as the trader becoming available.
    /// </summary>
    private void OnReturn() {
        OnAvailable.Execute();
    }

    [Serializable]
    public class HirePrice {
        /// <summary>
        /// Payment for a contract that adds Hours to the contract end.
        /// </summary>
        public ItemLight Price;
        public int Hours = 24;
    }

    public enum Result {
        Success,
        NotInTheList,
        NotEnoughSpace,
        NotEnoughMoney
    }

    /// <summary>
    /// Stock entry with a bought flag and its own price multiplier, stored under "b" and "k", read
    /// back as false and 1 when missing.
    /// </summary>
    public class ItemFlagged : Item {
        public bool IsBought;
        public float PriceKoef = 1f;

        public ItemFlagged(int id, int pCount) : base(id, pCount) {
        }

        public ItemFlagged(Item _item) : base(_item) {
        }

        public ItemFlagged(ItemData _data, int _count) : base(_data, _count) {
        }

        public ItemFlagged(JsonObject jData) : base(jData) {
            IsBought = jData.Get("b", false);
            PriceKoef = jData.Get("k", 1f);
        }

        public void Init(EntityTrader _owner) {
            // Lerp with a uniform random value yields a multiplier uniformly spread across
            // buyKoef.
            PriceKoef = Mathf.Lerp(_owner.buyKoef.Left, _owner.buyKoef.Right, UnityEngine.Random.value);
        }

        public override JsonObject Serialize() {
            JsonObject jData = base.Serialize();
            jData["b"] = IsBought;
            jData["k"] = PriceKoef;
            return jData;
        }
    }

    /// <summary>
    /// Searcher offer pairing the found item with its currency price, stored under "f" and "p"; the
    /// empty constructor lets the helper build it before Deserialize fills it.
    /// </summary>
    public class ItemPriced : ISerializable<JsonObject> {
        public Item Item;
        public Item Price;

        public ItemPriced() {
        }

        public ItemPriced(Item _item, Item _price) {
            Item = _item;
            Price = _price;
        }

        public JsonObject Serialize() {
            JsonObject jData = new JsonObject();
            jData["f"] = Item.Serialize();
            jData["p"] = Price.Serialize();
            return jData;
        }

        public void Deserialize(JsonObject _data) {
            Item = new Item(_data.Get<JsonObject>("f"));
            Price = new Item(_data.Get<JsonObject>("p"));
        }
    }
}
