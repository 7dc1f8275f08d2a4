// Stand-in for the CSFramework slot machine that hosts the in-slot dialogs: its round and balance
// figures, the auto-spin pause, the money display and the assets the dialogs play.
using System;
using UnityEngine;
using UnityEngine.UI;
using Obtaren.Slot;

namespace CSFramework
{
	public class Elos : MonoBehaviour
	{
		public Slot slot = new Slot();
		public UI ui = new UI();
		public Assets assets = new Assets();

		void Awake()
		{
			ui.elos = this;
		}

		[Serializable]
		public class Slot
		{
			public GameInfo gameInfo = new GameInfo();
		}

		[Serializable]
		public class GameInfo
		{
			public int roundCost;
			public int roundBalance;
			public int balance;
		}

		[Serializable]
		public class UI
		{
			internal Elos elos;
			/// <summary>Shows the balance when set.</summary>
			public Text money;
			/// <summary>Whether auto spin is held by a dialog.</summary>
			public bool autoPaused;

			public void pauseAutoIfNeeds()
			{
				autoPaused = true;
			}

			public void ResumeAutoIfNeeds()
			{
				autoPaused = false;
			}

			/// <summary>
			/// Opens the unused-gems dialog of this slot.
			/// </summary>
			public void ToggleUnusedGems()
			{
				elos.GetComponentInChildren<UnusedGemsDialog>(true).Activate();
			}

			public void RefreshMoney()
			{
				if (money != null)
				{
					money.text = elos.slot.gameInfo.balance.ToString("n0");
				}
			}
		}

		[Serializable]
		public class Assets
		{
			public AudioClip audioClick, audioCardIntro, audioEarnBig, audioWinBig, audioBet, audioBeep, audioImpact;
			public MoneyFlyEffect effectWin;
			public GameObject effectBalloon;
		}
	}
}
