/*
 * Shows a not-enough-chips popup whose window and mascot drop in from above with a delayed sound
 * and camera shake. Exchange opens the BuyCoins dialog through DialogSupervisor and then closes
 * the popup. Closing slides the window out and fades the background, and the object is hidden when
 * the fade ends.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using CSFramework;

namespace Obtaren.Slot
{
    [ExecuteInEditMode]
    public class LackOfChips : MonoBehaviour
    {

        public Elos elos;
        public Transform window;
        public Image background;
        public Transform mascot;

        private int balance { get { return elos.slot.gameInfo.balance; } }
        private Elos.Assets assets { get { return elos.assets; } }

        private Color backgroundColor;

        private void Awake ()
        {
            // Skipped in edit mode; the cached color is restored on each Activate, because
            // Deactivate fades it to zero.
            if (!Application.isPlaying) return;
            backgroundColor = background.color;
        }

        public void Activate ()
        {
            gameObject.SetActive (true);
            background.color = backgroundColor;
            window.transform.localPosition = new Vector3 (0, 1200, 0);
            mascot.transform.localPosition = new Vector3(-500, 1200, 0);
            window.DOLocalMoveY (0, 1.0f).SetEase (Ease.OutBounce);

            Util.Tween(0.35f, null, () =>
            {
                SoundPlayer.Play(assets.audioImpact);
                Camera.main.DOShakePosition(1.2f, 6f, 12, 90);
            });

            mascot.DOLocalMoveY(0, 2.0f).SetEase(Ease.OutBounce);
        }

        public void Deactivate ()
        {
            // Returns early while the background is still tweening, for example while a close is
            // already fading.
            if (background.IsTweening()) return;
            SoundPlayer.Play(assets.audioClick);

            window.DOLocalMoveY(-1200, 0.8f).SetEase(DG.Tweening.Ease.InBack);

            background.DOFade(0, 0.8f).OnComplete (_Deactivate);
        }

        public void Exchange()
        {
            DialogSupervisor.THIS.ShowDialog("BuyCoins");
            Deactivate();
            SESSION.communicationManager.Logger("Player clicked exchange chips with gc button", 2);
        }

        public void _Deactivate ()
        {
            this.gameObject.SetActive(false);
        }
    }
}
