/*
 * Shows and hides a UI panel with optional fades applied through its CanvasGroup alpha. Menu
 * advances at most one MenuEffect per frame in Update. Close goes through the owning MenuManager
 * when this menu is its top; otherwise it fades, then destroys or deactivates the object.
 * MenuEffect builds a color fade on Start and copies the fade's alpha to the group on each Update.
 */
using UnityEngine;
using System;

namespace GameBasic.UI
{
	public class Menu : MonoBehaviour
	{
		[Header("Effect")]
		public CanvasGroup canvasGroup;

		[Tooltip("Destroy the Game Object when menu is closed (reduces memory usage)")]
		public bool destroyWhenClosed = true;

		[Tooltip("Disable menus that are under this one in the stack")]
		public bool disableMenusUnderneath = true;

		[Tooltip("Close this menu when pressed back")]
		public bool closeOnBackPress = true;
		public MenuEffect openEffect = new MenuEffect(MenuEffect.Type.FadeIn, 0.3f);
		public MenuEffect closeEffect = new MenuEffect(MenuEffect.Type.FadeOut, 0.15f);

		public Menu()
		{
		}

		public MenuManager manager{ get; set; }

		public Action<Menu> backEventHandler;

		public bool isPopUp{ get; set; }

		public UIEmptyPanel popPanel{ get; set; }

		protected virtual void Awake()
		{
			if (canvasGroup == null)
				canvasGroup = GetComponent<CanvasGroup> ();

			// A CanvasGroup is added only when some fade is enabled, since the effects write its
			// alpha.
			if (openEffect.enabled || closeEffect.enabled)
			{
				if (canvasGroup == null)
					canvasGroup = gameObject.AddComponent<CanvasGroup> ();
			}
			
			// Each effect needs its owning menu to reach the canvas group.
			openEffect.target = this;
			closeEffect.target = this;
		}

		protected virtual void Update()
		{
			// Only one effect advances per frame, and the open fade takes precedence.
			if (openEffect.enabled && openEffect.IsRunning()) {
				openEffect.Update ();
				return;
			} 

			if (closeEffect.enabled && closeEffect.IsRunning()) {
				closeEffect.Update ();
				return;
			}
		}

		public void SetVisible(bool visible)
		{
			if (visible) 
			{
				// Stopping the close fade first drops its pending hide callback, so the menu is
				// not hidden after it reappears.
				closeEffect.Stop ();
				if (openEffect.enabled) {
					gameObject.SetActive (visible);
					openEffect.Start ();
				} else {
					gameObject.SetActive (visible);
				}
			} 
			else
			{
				if (closeEffect.enabled) {
					// The object is deactivated only when the fade ends, not right away.
					closeEffect.onEnd = delegate {
						gameObject.SetActive (false);
					};
					closeEffect.Start ();
				} else {
					gameObject.SetActive (false);
				}
			}
		}

		public bool HasManager()
		{
			return manager != null;
		}

		public Menu Open(string menuName)
		{
			if (manager != null)
				return manager.Open (menuName);
			else
				return null;
		}

		internal void DoOpen()
		{
			closeEffect.Stop ();
			if (openEffect.enabled) {
				gameObject.SetActive (true);
				openEffect.Start ();
			} else {
				gameObject.SetActive (true);
			}
		}

		public void Close()
		{
			// Only the manager's top menu is closed through the manager; any other menu closes
			// itself directly.
			if (HasManager () && manager.Top () == this)
				manager.CloseMenu (this);
			else
				DoClose ();
		}

		internal void DoClose()
		{
			if (closeEffect.enabled) {
				// A close fade that is already running is left alone, so repeated Close calls
				// start one fade and set one callback.
				if (!closeEffect.IsRunning()) {
					closeEffect.onEnd = CloseImpl;
					closeEffect.Start ();
				}
			} else {
				CloseImpl ();
			}
		}

		void CloseImpl()
		{
			if (destroyWhenClosed)
				Destroy (gameObject);
			else
				gameObject.SetActive (false);
		}

		public void OnBackEvent()
		{
			// A custom back handler replaces the default close behaviour.
			if (backEventHandler != null)
				backEventHandler (this);
			else if (closeOnBackPress)
				Close ();
		}

		void OnDestroy()
		{
			// The pop-up panel is destroyed along with the menu.
			if (popPanel != null)
				Destroy (popPanel.gameObject);
		}
	}

	[Serializable]
	public class MenuEffect
	{
		public Menu target{ get; set; }
		public bool enabled;
		public Type type;
		public float duration = 0.3f;
		public Action onEnd;

		Effect.ColorEffect colorEffect;

		public MenuEffect()
		{
		}

		public MenuEffect(Type type, float duration = 0.3f)
		{
			this.type = type;
			this.duration = duration;
		}

		public void Start()
		{
			// The color effect is created once and reused until Stop, so changing type or duration
			// in between has no effect.
			if (colorEffect == null)
			{
				if (type == Type.FadeIn)
					colorEffect = Effect.ColorEffect.CreateFadeIn (duration);
				else if (type == Type.FadeOut)
					colorEffect = Effect.ColorEffect.CreateFadeOut (duration);
			}

			// onEnd is copied on every Start, so the most recently assigned callback is the one
			// that runs.
			colorEffect.onEnd = onEnd;
			colorEffect.Start ();

			// Alpha is written at once from the effect's current color, before the first Update
			// runs.
			if (target.canvasGroup != null)
				target.canvasGroup.alpha = colorEffect.current.a;
		}

		public void Update()
		{
			if (!enabled)
				return;

			// Nothing happens once the fade is done or has been stopped.
			if (colorEffect != null && !colorEffect.IsDone ()) {
				colorEffect.Update ();
				if (target.canvasGroup != null)
					target.canvasGroup.alpha = colorEffect.current.a;
			}
		}

		public void Stop()
		{
			// A fade-out stopped by showing the menu again must not resume and hide it.
			colorEffect = null;
		}

		public bool IsRunning()
		{
			return colorEffect != null && !colorEffect.IsDone ();
		}

		public enum Type
		{
			FadeIn,
			FadeOut
		}
	}
}
