using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Obtaren.Slot
{
    /// <summary>
    /// One card on the card game board; it lies face down until it is picked or the game ends.
    /// </summary>
    public class Card : MonoBehaviour
    {
        public CardMeta meta;
        public GameObject cardFront;
        public GameObject cardBack;
        public Text multLabel;

        private CardGameBoard board;

        public void InitCard (CardGameBoard board, CardMeta meta)
        {
            this.board = board;
            this.meta = meta;
            cardFront.SetActive (false);
            cardBack.SetActive (true);
        }

        /// <summary>
        /// The card's button: picks this card.
        /// </summary>
        public void CardClicked ()
        {
            board.CardSelected (this);
        }

        /// <summary>
        /// Turns the card face up with its multiplier, e.g. "x5"; the picked card and the others
        /// look alike.
        /// </summary>
        public void ShowTheCard (bool picked)
        {
            cardBack.SetActive (false);
            cardFront.SetActive (true);
            multLabel.text = "x" + meta.mult;
        }

        /// <summary>
        /// Slides the card off the table and then hides it.
        /// </summary>
        public void MoveAway ()
        {
            transform.DOLocalMoveY (-1200, 0.5f).SetEase (Ease.InBack).OnComplete (_Deactivate);
        }

        public void _Deactivate ()
        {
            gameObject.SetActive (false);
        }
    }
}
