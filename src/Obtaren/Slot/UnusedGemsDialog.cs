/*
 * Shows a notice about the player's remaining gems. Activate pauses auto play, drops the window in
 * with a bounce and a camera shake, plays a beep and prints the gem count. Deactivate slides the
 * window out and disables the object once the slide ends. The checkbox writes its state to the
 * session flag each time it is toggled.
 */
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;
using CSFramework;

namespace Obtaren.Slot
{
    [ExecuteInEditMode]
    public class UnusedGemsDialog : MonoBehaviour
    {
        public Elos elos;

        public Transform window;
        public Image background;
        public Toggle checkbox;
        public Text gemsLeft;


        Elos.Assets assets;
        	


		void Awake() 
		{
			if( !Application.isPlaying ) {
				return;
			}
		}

        public void Start()
        {

        }

		public void CloseDialogAndContinue()
		{
            elos.ui.ResumeAutoIfNeeds();
            Deactivate();
		}

		public void CheckBoxToggle()
		{
            SESSION.sm.SetUnusedGemDialogFlag(checkbox.isOn);
		}
		


		public void Activate()
		{
			assets = elos.assets;
            elos.ui.pauseAutoIfNeeds();
            gameObject.SetActive( true);
            window.transform.localPosition = new Vector3( 0, 1200, 0);
			window.DOLocalMoveY( 0f, 1f).SetEase( Ease.OutBounce);	
			// The camera shake is passed as the callback of a 0.35 second Util.Tween, so it starts
			// partway through the window's fall.
			Util.Tween( 0.35f, callback: () => {
				Camera.main.DOShakePosition( 1.2f, 6f);
			});

			SoundPlayer.Play( assets.audioBeep);

            gemsLeft.text = App.text("unused_gems_have_left", "num", SESSION.sm.GetGems().ToString("n0"));
		}

		public void Deactivate()
		{
			// A close request is ignored while the background is being tweened.
			if( DOTween.IsTweening( background)) {
				return;
			}

			window.DOLocalMoveY( -1200f, 0.8f).SetEase( Ease.InBack).OnComplete( _Deactivate);
            elos.ui.ResumeAutoIfNeeds();
		}
		
		void callback()
		{
			Deactivate();
		}

		public void _Deactivate()
		{
			gameObject.SetActive( false);
		}


    }
}
