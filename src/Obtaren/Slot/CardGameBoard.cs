/*
 * Runs a pick-one-of-five card bonus round that wagers the slot's round cost plus its round
 * balance. Activate resets the state, slides the window in, pauses auto play and deals five cards
 * with multipliers 0, 1, 1, 1 and 5 at shuffled positions. The player may spend gems to remove the
 * lowest cards, then picks one through CardSelected, which settles chips and reports the round.
 * Closing reports a round that was not played, then either opens the unused-gems prompt or resumes
 * auto play.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using CSFramework;

namespace Obtaren.Slot
{
    public class CardGameBoard : MonoBehaviour
    {

        public Elos elos;
        public Transform window;
        public Image background;
        public Transform cardPlace;
        public GameObject useGemsPanel;
        public GameObject resultPanel;
        public Text resultMessage;
        public Text betMessage;
        public Text haveGemsNumMessage;
        public Button gemUseButton;
        public GameObject continueButton;
        public GameObject cardPrefab;
        /// <summary>
        /// Gem removal is allowed only while more than this many cards remain, so at least two
        /// cards always stay for the pick.
        /// </summary>
        private int minCardToBet = 2;
        
        /// <summary>
        /// Counts down with each gem removal; a value of 5 at close means no gem was used.
        /// </summary>
        private int cardsLeft = 5;
        private int betCoins = 1200;
        private bool isPlayDone = false;
        private int gameResult;
        private Elos.Assets assets;
        private List<Card> cards;
        /// <summary>
        /// Card i always gets cardSet[i] and only the positions are shuffled, so the single 5x card
        /// lands in a random slot.
        /// </summary>
        private List<CardMeta> cardSet = new List<CardMeta>() {
                    new CardMeta(){mult=0}, 
                    new CardMeta(){mult=1}, 
                    new CardMeta(){mult=1}, 
                    new CardMeta(){mult=1}, 
                    new CardMeta(){mult=5}
                };
        /// <summary>
        /// Left offsets of the five slots; initCards replaces this list with a shuffled copy each
        /// round.
        /// </summary>
        private List<float > cardPos = new List<float>(){50,285,520,755,990};

        private void Awake ()
        {
            if (!Application.isPlaying) return;
        }

        public void Start ()
        {

        }

        public void CloseDialogAndContinue()
        {
            if (!isPlayDone)
            {
                var resultString = "Card Game Result: bet=" + betCoins + ", result: CLOSED " + ", cards left=" + cardsLeft + ", gems=" + SESSION.sm.GetGems();
                SESSION.communicationManager.ReportRoundCompleted(betCoins, 0, resultString);
            }
            SoundPlayer.Play(assets.audioClick);
            Deactivate();
            // The unused-gems prompt appears only when no gem was used, the pick was not the 5x
            // card, its flag is not set, and the player holds more than one gem.
            if (cardsLeft == 5 && gameResult != 5 && !SESSION.sm.GetUnusedGemDialogFlag() && SESSION.sm.GetGems() > 1)
            {
                Debug.Log("====== Time to call YOU HAVE GEMS dialog ===== ");
                elos.ui.ToggleUnusedGems();
            }else
            {
                elos.ui.ResumeAutoIfNeeds();
            }
        }

        public void Activate ()
        {
            isPlayDone = false;
            cardsLeft = 5;
            gameResult = 0;
            // The wager is the round cost plus the round balance; a wager of zero or less skips
            // the game and resumes auto play.
            betCoins = elos.slot.gameInfo.roundCost + elos.slot.gameInfo.roundBalance;
            if (betCoins > 0)
            {
                assets = elos.assets;

                elos.ui.pauseAutoIfNeeds();
                
                gameObject.SetActive (true);               

                window.transform.localPosition = new Vector3 (0, 1200, 0);
                // The window starts 1200 units above and bounces down over one second, and the
                // camera shake is scheduled through Util.Tween with a 0.35 s delay.
                window.DOLocalMoveY (0, 1.0f).SetEase (Ease.OutBounce);

                Util.Tween(0.35f, null, () =>
                {
                    Camera.main.DOShakePosition(1.2f, 6f, 12, 90);
                });
                                
                initCards();
                updatePanels();

                SoundPlayer.Play(assets.audioCardIntro); //use intro, not impact
            }else
            {
                elos.ui.ResumeAutoIfNeeds();
            }
        }

        private void updatePanels()
        {
            resultPanel.SetActive(isPlayDone);
            useGemsPanel.SetActive(!isPlayDone);
            continueButton.SetActive(isPlayDone);

            // With five, four or three cards the button works; at two cards it is disabled.
            gemUseButton.interactable = (cards.Count > minCardToBet);

            var txt = App.text("card_game_bet_message", "betNum", betCoins.ToString("n0"));
            // The win figure is always five times the bet; for example, a bet of 1200 shows 6,000.
            txt = App.text(txt, "winNum", (betCoins * 5).ToString("n0"));
            betMessage.text = txt;

            int num = SESSION.sm.GetGems();
            // One gem uses the singular text; any other count, including zero, uses the plural
            // text with the number.
            haveGemsNumMessage.text = (num == 1) ? App.text("card_game_you_have_gems_message_sing") : App.text("card_game_you_have_gems_message_plur", "num", num.ToString("n0"));

            if (isPlayDone)
            {
                if (gameResult == 0)
                {
                    resultMessage.text = App.text("card_game_lose_message");
                }else if (gameResult == 1)
                {
                    resultMessage.text = App.text("card_game_pass_message");
                }else
                {
                    resultMessage.text = App.text("card_game_win_message", "num", ((betCoins *  5)).ToString("n0"));
                }
            }
        }

        public void CardSelected(Card card)
        {
            // Only the first pick counts; later clicks are ignored until the next Activate.
            if (!isPlayDone)
            {
                SoundPlayer.Play(assets.audioClick);
                card.ShowTheCard(true);
                gameResult = card.meta.mult;
                isPlayDone = true;
                // The picked card is removed before the delayed reveal so it is not flipped again.
                this.cards.Remove(card);
                StartCoroutine(showOtherCards());
                updatePanels();

                if (gameResult == 5)
                {
                    Vector3 pos = card.cardFront.transform.position;
                    pos.y -= 30;
                    SlotMeta.THIS.elosSlot.assets.effectWin.DropCoins(100, 0, 0, 0, pos);
                    SoundPlayer.Play(assets.audioEarnBig);
                    SoundPlayer.Play(assets.audioWinBig);
                    // Chips change by the net win: a bet of 1200 at 5x adds 4800, while 6000 is
                    // reported as the round's win.
                    SESSION.vi.UpdateChipsFromOutside((betCoins * gameResult) - betCoins);
                    var resultString = "Card Game Result: bet=" + betCoins + ", result: WIN " + ", sum=" + betCoins * gameResult + ", cards left=" + cardsLeft + ", gems=" + SESSION.sm.GetGems();
                    SESSION.communicationManager.ReportRoundCompleted(betCoins * gameResult, 0, resultString);

                }else if(gameResult == 1)
                {
                    //win bet amount
                    SoundPlayer.Play(assets.audioBet);
                    var resultString = "Card Game Result: bet=" + betCoins + ", result: PASS "  + ", cards left=" + cardsLeft + ", gems=" + SESSION.sm.GetGems();
                    // A 1x card leaves chips unchanged and reports the bet as returned.
                    SESSION.communicationManager.ReportRoundCompleted(betCoins, 0, resultString);
                }
                else
                {
                    // A 0x card takes the whole bet from chips and reports nothing won.
                    SESSION.vi.UpdateChipsFromOutside(betCoins * -1);
                    SoundPlayer.Play(assets.audioBeep);
                    var resultString = "Card Game Result: bet=" + betCoins + ", result: LOST " + ", gems=" + SESSION.sm.GetGems();
                    SESSION.communicationManager.ReportRoundCompleted(0, 0, resultString);
                }
            }
        }

        private IEnumerator showOtherCards()
        {
            yield return new WaitForSeconds(1);
            foreach (Card c in cards)
            {
                c.ShowTheCard(false);
            }
        }

        private void RemoveOneCard(Card c)
        {
            GameObject go = c.gameObject;
            cards.Remove(c);
            c.MoveAway();
            updatePanels();
            cardsLeft--;
        }

        public void RemoveOneUnluckyCard()
        {
            SoundPlayer.Play(assets.audioClick);
            int gems = SESSION.sm.GetGems();
            if (gems > 0)
            {
                SESSION.vi.UpdateGems(-1);
                // Strict less-than keeps the first card among equals; for example, with 0, 1, 1
                // and 5 left, the 0x card goes first, then the earliest 1x card.
                Card min = cards[0];
                int minMult = min.meta.mult;
                foreach (Card c in cards)
                {
                    if (c.meta.mult < minMult)
                    {
                        min = c;
                        minMult = c.meta.mult;
                    }
                }
                RemoveOneCard(min);
            }else
            {
                // With no gems, a gem pack is bought instead. Its callback credits the pack and
                // calls this method again, which then spends one of the new gems.
                PriceListItem priceListItem = PriceList.FindOneItemByBundle("gemset1");
                PaymentManager.GetInstance().Pay(priceListItem, (PaymentData) => buyCallBack(PaymentData));
            }
        }

        private void buyCallBack(PaymentData pd)
        {
            if (pd.code == 0)
            {
                PriceListItem priceListItem = PriceList.FindOneItemByBundle("gemset1");
                SESSION.vi.UpdateGems(priceListItem.num);
                RemoveOneUnluckyCard();
            }
        }

        /// <summary>
        /// Empties the list passed in while it builds the shuffled result, so callers must use the
        /// return value.
        /// </summary>
        private List<float> randomizeCards(List<float> list)
        {
            List<float> res = new List<float>();
            while (list.Count > 0)
            {
                int ind = UnityEngine.Random.Range(0, list.Count);
                res.Add(list[ind]);
                list.RemoveAt(ind);
            }
            return res;
        }

        private void initCards()
        {
            cardPos = randomizeCards(cardPos);
            cards = new List<Card>();
            foreach (Transform t in cardPlace)
            {
                // Clears the previous round's cards; Destroy completes at the end of the frame,
                // after the new cards have been added.
                Destroy(t.gameObject);
            }

            float cpWidth = cardPlace.GetComponent<RectTransform>().rect.width;
            for(var i=0;i<5;i++)
            {
                GameObject go = Instantiate(cardPrefab);
                go.SetActive(true);

                var c = go.GetComponent<Card>();
                c.InitCard(this, cardSet[i]);
                cards.Add(c);

                go.transform.SetParent(cardPlace, false);
                // Positions are centered on the card area: with a width of 1200, an offset of 50
                // gives 50 - 600 + 100 = -450.
                var pos = new Vector3(cardPos[i] - (cpWidth / 2) + 100, 0, 0);
                go.transform.localPosition = pos;

            }
        }

        public void Deactivate ()
        {
            // Ignored while the background is tweening; otherwise the window drops to 1200 units
            // below and the object is hidden when that move completes.
            if (background.IsTweening()) return;

            window.DOLocalMoveY(-1200, 0.8f).OnComplete(_Deactivate).SetEase(DG.Tweening.Ease.InBack);

            elos.ui.ResumeAutoIfNeeds();
        }

        private void callback()
        {
            Deactivate();
        }

        public void _Deactivate ()
        {
            this.gameObject.SetActive(false);
        }

    }
}
