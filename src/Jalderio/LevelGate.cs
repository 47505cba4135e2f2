/*
 * Models the exit gate as an open flag plus a record of whether the player has touched it. Update
 * copies the flag onto the trigger collider and the view every frame, so the gate is only visible
 * and enterable while open. LevelCtrl polls IsOpened and IsPlayerInside.
 */
using UnityEngine;

namespace Jalderio
{
	public class LevelGate : MonoBehaviour
	{
		public GameObjectView view { get; private set; }
		private Collider2D trigger;
		
		private bool opened;
		/// <summary>
		/// Set by OnTriggerStay2D and cleared only by Init, so it stays true after the player
		/// leaves.
		/// </summary>
		private bool playerInside;

		private void Awake()
		{
			view = GetComponent<GameObjectView>();
		}

		// Use this for initialization
		void Start()
		{
			trigger = GetComponent<Collider2D>();
		}

		public void Init()
		{
			Show(false);
			playerInside = false;
		}

		// Update is called once per frame
		void Update()
		{
			// A disabled trigger gets no trigger callbacks, so playerInside cannot turn true while
			// the gate is closed.
			trigger.enabled = opened;
			view.SetVisible(opened);
		}

		public bool IsOpened()
		{
			return opened;
		}

		public void Open()
		{
			Show(true);
		}

		public void Close()
		{
			Show(false);
		}

		private void Show(bool show)
		{
			opened = show;
		}
		
		public bool IsPlayerInside()
		{
			return playerInside;
		}

		void OnTriggerStay2D(Collider2D collision)
		{
			if (collision.tag == "Player")
			{
				playerInside = true;
			}
		}
	}
}
