/*
 * Runs one timed special offer at a time. When the current player loads or levels up, it picks the
 * first listed offer that matches the pay and level limits, runs it until its end time, then
 * starts a cooldown before another offer can begin. The static offertime and timeout values are
 * shared with the offer window, saved for the current player under "offers" and restored on load.
 * Update polls on a timer and drives the main interface's offer button and countdown.
 */
using System;
using System.Collections.Generic;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using Mimenia.SDK.Tools;
using Mimenia.SDK.Tutorial;
using UnityEngine;
using UnityEngine.UI;

namespace Mimenia.SDK.IAP {
    public class SpecialOffers : MonoBehaviour {
        private OfferType Offer;
        public List<OfferType> offers = new List<OfferType>();
        /// <summary>
        /// Seconds left before Update does its next check; a value of -1 or 0 makes the next frame
        /// check at once.
        /// </summary>
        private float _tm = -1;
            

        /// <summary>
        /// Cooldown end time in Clocks.time units; -1 means no cooldown.
        /// </summary>
        public static long timeout = -1;
        /// <summary>
        /// End time of the running offer, or -1 when none has been started.
        /// </summary>
        public static long offertime = -1;


        private void Start() {
            Player.OnLoaded += OnPlayerLoad;
            Player.OnLevelUp += LevelUp;
            PlayerItems.OnGlobalPurchased += OnGlobalPurchased;
            PlayerData.SerializationSubscribe("offers", Save, Load);
            UIMainInterface.MainInterface.SpecialOfferButton.onClick.AddListener(ShowOffer);
            ReFreshUI();
        }

        private void OnDestroy() {
            Player.OnLevelUp -= LevelUp;
            Player.OnLoaded -= OnPlayerLoad;
            PlayerItems.OnGlobalPurchased -= OnGlobalPurchased;
            UIMainInterface.MainInterface.SpecialOfferButton.onClick.RemoveAllListeners();
        }

        private void OnGlobalPurchased(VirtualGood pGood) {
            if (active && pGood.Equals(Offer.myGood)) {
                StopOffer();
            }
        }

        private void OnPlayerLoad(Player pPlayer, bool arg2) {
            RefreshOffers(pPlayer.IsCurrent());
        }

        public void LevelUp(Player pPlayer) {
            RefreshOffers(pPlayer.IsCurrent());
        }

        private void ShowOffer() {
            if (active) {
                GUIManager.Instance.GetWindow<UISuperOfferInterface>().Show(Offer);
            } else {
                ReFreshUI();
            }
        }

        private void Update() {
            if (_tm > 0) {
                _tm -= Time.deltaTime;
                return;
            }

            // While an offer runs, checks twice a second whether its end time has passed.
            if (Offer != null) {
                _tm = 0.5f;
                if (offertime < Clocks.time) {
                    StopOffer();
                } else {
                    UIMainInterface.MainInterface.UpdateOfferTime(offertime - Clocks.time);
                }
            } else {
                if (timeout > 0) {
                    _tm = 2f;
                    RefreshOffers(Player.Current.IsCurrent());
                }else
                if (timeout > Clocks.time) {
                    _tm = (Clocks.time - timeout);
                }else{
                    _tm = 1000;
                }
            }
        }

        private void StopOffer() {
            if (Offer != null) {
                offertime = -1;
                // Example: stopping at time 1000 with a Cooldown of 600 sets timeout to 1600, and
                // RefreshOffers picks nothing until the clock passes 1600.
                timeout = Clocks.time + Offer.Cooldown;
                Offer = null;
            }
            ReFreshUI();
            _tm = 0.5f;
        }

        private void RefreshOffers(bool pIsOn) {
            // Nothing is chosen during a cooldown or while an offer is running, and only the
            // current player gets offers.
            if (timeout < Clocks.time && !active) {
                if (pIsOn) {
                    int bpays = BankBundles.BuySum;
                    int level = Player.Current.level;
                    Offer = null;
                    // Picks the first offer in list order that passes every filter; Offer ends up
                    // null if none does.
                    for (int i = 0; i < offers.Count; i++) {
                        Offer = offers[i];
                        // Pay limits are inclusive: with minPays 10 and maxPays 100, a bank total
                        // of 10 or 100 qualifies, while 9 or 101 does not.
                        if (Offer != null && Offer.CheckPays) {
                            if (bpays < Offer.minPays) {
                                Offer = null;
                                continue;
                            }
                            if (bpays > Offer.maxPays) {
                                Offer = null;
                                continue;
                            }
                        }
                        if (Offer != null && Offer.LevelStart > level) {
                            Offer = null;
                            continue;
                        }
                        if (Offer != null) {
                            if (timeout>0 && (timeout - Clocks.time) > Offer.Cooldown) {
                                Offer = null;
                                continue;
                            }
                        }
                        if (Offer != null) {
                            break;
                        }
                    }

                    if (Offer != null) {
                        StartOffer(Offer);
                    }
                }
            }

            ReFreshUI();
            _tm = 0.5f;
        }

        private void StartOffer(OfferType pOffer) {
            // Keeps an end time that is still in the future, so an end time restored by Load
            // resumes instead of restarting the full duration.
            if (offertime < Clocks.time) {
                offertime = Clocks.time + pOffer.offerTime;
            }
            // Clearing timeout lets active report true once Offer is set.
            timeout = -1;
            ReFreshUI();
        }

        private void ReFreshUI() {
            UIMainInterface.MainInterface.RefreshOfferButton(active && Player.Current.IsCurrent());
        }

        /// <summary>
        /// True only when an offer is chosen, its end time has not passed and no cooldown is
        /// pending.
        /// </summary>
        private bool active {
            get {
                if (Offer == null) return false;
                if (offertime < Clocks.time) return false;
                if (timeout > Clocks.time) return false;
                return true;
            }
        }

        private JsonObject Save(Player pPlayer) {
            JsonObject _ret = null;
            if (pPlayer.IsCurrent()) {
                _ret = new JsonObject();
                // Only positive times are written; a missing key loads back as -1.
                if (timeout > 0)
                    _ret.Add("to", timeout);
                if (offertime > 0)
                    _ret.Add("ot", offertime);
            }

            return _ret;
        }

        private void Load(Player pPlayer, JsonObject _data) {
            if (pPlayer.IsCurrent()) {
                if (_data == null) {
                    offertime = -1;
                    timeout = -1;
                } else {
                    if (_data.ContainsKey("ot")) {
                        offertime = _data.Get("ot", (long) 0);
                    } else offertime = -1;

                    if (_data.ContainsKey("to")) {
                        timeout = _data.Get("to", (long) 0);
                    } else timeout = -1;
                }

                // Re-evaluates offers right after restoring the times, so a saved end time is
                // reused by the next chosen offer.
                RefreshOffers(true);
            }
        }
    }
}
