/*
 * Shows and hides in-game dialog popups with NGUI tweens and keeps every live popup in one static
 * list that drives stacking and the back key. A caller runs StartAnimation, which pauses game
 * logic, registers the popup at the end of the list, raises its panel depths above the topmost
 * shown popup, fades the panels in and slides the popup up into place. While a tween runs, a
 * full-screen collider child swallows clicks. Close goes through SlowHide, which fades and slides
 * the popup out, then runs onClose, destroys it unless persistent, and unpauses. Subclasses plug
 * in through the empty virtual Manual, Before and After hooks.
 */
using System.Collections.Generic;
using UnityEngine;

public class IngamePopup : MonoBehaviour
{
	private const float ShowHideTime = 0.3f;

	private const float ShowHidePosition = 100f;

	private const UITweener.Method OpenMethod = UITweener.Method.EaseOut;

	private const UITweener.Method CloseMethod = UITweener.Method.EaseIn;

	private const int PopupStartDepth = 500;

	private const int PopupDepthOffset = 290;

	public UIButton CloseCross;

	public UIButton CloseButton;

	public GameObject AutoFocusButton;

	internal GameObject onEscButton;

	internal System.Action onClose;

	public bool persistent;

	public AudioClip openPopupSound;

	public AudioClip closePopupSound;

	private bool popupShown;

	private bool popupInHidingProcess;

	private GameObject disableCollider;

	private UIWidget disableColliderWidget;

	private UIPanel mainPopupPanel;

	/// <summary>
	/// Shared by all popups in registration order. The last entry that is shown and not hiding
	/// counts as the top for depth and back-key purposes. OnDestroy removes entries.
	/// </summary>
	internal static List<IngamePopup> popups = new List<IngamePopup>();

	internal Progress currentPlayer;

	internal IngamePopup parentPopup;

	internal List<UIPanel> panels = new List<UIPanel>();

	internal List<UITexture> textures = new List<UITexture>();

	/// <summary>
	/// Upward distance used by SlowHide. Subclasses may override it, while opening always starts
	/// 100 units below.
	/// </summary>
	public virtual float ShowHidePositionClose => ShowHidePosition;

	protected void Update()
	{
		// Every popup instance checks this. CloseLast acts on the last shown popup, not
		// necessarily on this one.
		if (Utils.BackButtonWasPressed())
		{
			CloseLast();
		}
		// Subclass per-frame work runs only from PrepareDepth until a hide begins, because
		// SlowHide clears popupShown at its start.
		if (popupShown)
		{
			ManualUpdate();
		}
	}

	protected void OnDestroy()
	{
		popups.Remove(this);
		ManualOnDestroy();
	}

	protected void Awake()
	{
		// The panel on the popup root is optional here, but StartDefaultAnimation and
		// ApplyDepth(Transform) use it, so those need a UIPanel on the root.
		mainPopupPanel = GetComponent<UIPanel>();
		currentPlayer = Session.GetPlayer();
		if (CloseCross != null)
		{
			// Assigning onClick replaces any handler already on these listeners, so both buttons
			// only close the popup.
			UIEventListener.Get(CloseCross.gameObject).onClick = delegate
			{
				Close();
			};
		}
		if (CloseButton != null)
		{
			UIEventListener.Get(CloseButton.gameObject).onClick = delegate
			{
				Close();
			};
		}
	}

	protected void Start()
	{
		// Subclass setup hooks run from Unity's Start, after Awake has wired the close buttons,
		// with ManualAwake before ManualStart.
		ManualAwake();
		ManualStart();
	}

	protected virtual void ManualUpdate()
	{
	}

	protected virtual void ManualOnDestroy()
	{
	}

	protected virtual void ManualAwake()
	{
	}

	protected virtual void ManualStart()
	{
	}

	protected void SetCollider()
	{
		ResetPopupPositions();
		// Removing and re-adding moves this popup to the end of the list, so it becomes the newest
		// entry that GetLastVisiblePopup and GetLastDepth see.
		if (popups.Contains(this))
		{
			popups.Remove(this);
		}
		if (!popups.Contains(this))
		{
			popups.Add(this);
		}
		// Built once per popup as a child widget at depth 50000 with an auto-sized box collider
		// covering the screen. It stays inactive until DisableButtons turns it on during tweens.
		if (disableCollider == null)
		{
			disableCollider = new GameObject();
			disableCollider.gameObject.layer = base.gameObject.layer;
			disableCollider.transform.parent = base.transform;
			disableCollider.transform.localScale = Vector3.one;
			disableCollider.transform.localPosition = new Vector3(0f, 0f, 0f);
			disableColliderWidget = disableCollider.AddComponent<UIWidget>();
			disableColliderWidget.autoResizeBoxCollider = true;
			disableColliderWidget.depth = 50000;
			disableColliderWidget.width = (int)GuiBase.screenWidth;
			disableColliderWidget.height = (int)GuiBase.screenHeight;
			disableCollider.SetActive(value: false);
			BoxCollider boxCollider = disableCollider.AddComponent<BoxCollider>();
			NGUITools.UpdateWidgetCollider(boxCollider);
		}
		// The panel and texture lists are rebuilt on each show, so children added since the last
		// show are faded and depth-shifted too.
		UpdatePanelsAndTextures();
	}

	protected void Pause()
	{
		// Skipped when no game logic exists. The matching Unpause runs when a hide tween finishes.
		if (The.gameLogic != null)
		{
			The.gameLogic.Lock();
			The.gameLogic.BlockInput();
		}
	}

	protected void RestoreState()
	{
	}

	protected void Unpause()
	{
		if (The.gameLogic != null)
		{
			The.gameLogic.Unlock();
			The.gameLogic.UnblockInput();
		}
	}

	public virtual void AnimateListener()
	{
	}

	public void RemoveResourceListener()
	{
	}

	public void AddResourceListener()
	{
	}

	public GameObject GetGameObject()
	{
		// `this == null` uses Unity's overloaded equality, which is true once the component has
		// been destroyed even though the C# reference still exists.
		if (this == null || base.gameObject == null)
		{
			Debug.LogWarning("GameObject || this = null for " + base.name);
			return null;
		}
		return base.gameObject;
	}

	private void UpdatePanelsAndTextures()
	{
		// The main panel goes first, then children including inactive ones.
		// GetComponentsInChildren also returns the root's own component, so the Contains check
		// keeps the main panel from being listed twice.
		panels = new List<UIPanel>();
		textures = new List<UITexture>();
		if (mainPopupPanel != null)
		{
			panels.Add(mainPopupPanel);
		}
		foreach (UIPanel panel in base.transform.GetComponentsInChildren<UIPanel>(includeInactive: true))
		{
			if (!panels.Contains(panel))
			{
				panels.Add(panel);
			}
		}
		foreach (UITexture texture in base.transform.GetComponentsInChildren<UITexture>(includeInactive: true))
		{
			if (!textures.Contains(texture))
			{
				textures.Add(texture);
			}
		}
	}

	internal void StartAnimation()
	{
		// PrepareDepth must run first, because it creates the input-blocking collider and fills
		// the panel list that StartDefaultAnimation relies on.
		PrepareDepth();
		StartDefaultAnimation();
	}

	private float GetStartAlpha(UIPanel uiPanel)
	{
		return 1f;
	}

	private float GetStartAlpha(UITexture uiTexture)
	{
		return 1f;
	}

	internal void PrepareDepth(bool calculateDepth = true)
	{
		// With calculateDepth false the panels keep their own depths (offset 0). Otherwise they
		// are lifted 290 above the top shown popup. With no popup shown, 500 + 290 = 790 is added
		// to every panel. If the top shown popup's main panel then sits at 790, the next popup's
		// panels get 1080 added. GetLastDepth runs before this popup is registered and marked
		// shown, so on a first show it measures only other popups.
		int depthIndex = 0;
		if (calculateDepth)
		{
			depthIndex = GetLastDepth() + PopupDepthOffset;
		}
		// Selection is cleared so a previously selected object doesn't keep keyboard focus, then
		// given to AutoFocusButton when one is set.
		UICamera.selectedObject = null;
		if (!(AutoFocusButton == null))
		{
			UICamera.selectedObject = AutoFocusButton;
		}
		Pause();
		SetCollider();
		BeforeStartAnimation();
		popupShown = true;
		foreach (UIPanel panel in panels)
		{
			// Each panel starts transparent and fades to full alpha over 0.3 seconds, since
			// GetStartAlpha always yields 1.
			panel.alpha = 0f;
			TweenAlpha tweenAlpha = TweenAlpha.Begin(panel.gameObject, ShowHideTime, GetStartAlpha(panel));
			tweenAlpha.from = 0f;
		}
		ApplyDepth(depthIndex);
	}

	internal void StartDefaultAnimation()
	{
		// Clicks are blocked until the slide finishes. The onFinished delegate then re-enables
		// them and calls AfterStartAnimation.
		DisableButtons();
		base.transform.localPosition = new Vector3(0f, -ShowHidePosition, -70f);
		// The slide runs from 100 units below to the origin at z -70 over 0.3 seconds with
		// EaseOut.
		TweenPosition tweenPosition = TweenPosition.Begin(GetGameObject(), ShowHideTime, new Vector3(0f, 0f, -70f));
		tweenPosition.method = OpenMethod;
		tweenPosition.from = new Vector3(0f, -ShowHidePosition, -70f);
		// EventDelegate.Set replaces the tween's existing finish callbacks, and oneShot drops this
		// one after it fires.
		EventDelegate.Set(tweenPosition.onFinished, delegate
		{
			EnableButtons();
			AfterStartAnimation();
		}, oneShot: true);
		SoundUtils.PlaySound(openPopupSound, 1f);
		EnableGameObject();
		mainPopupPanel.Refresh();
	}

	private void EnableGameObject()
	{
		if (GetGameObject() != null)
		{
			NGUITools.SetActive(GetGameObject(), state: true);
		}
	}

	private void DisableGameObject()
	{
		if (GetGameObject() != null)
		{
			NGUITools.SetActive(GetGameObject(), state: false);
		}
	}

	public void ApplyDepth(int depthIndex)
	{
		foreach (UIPanel panel in panels)
		{
			// Depth is added to each panel's current value, so calling this twice on the same
			// panels shifts them twice.
			panel.depth += depthIndex;
		}
	}

	public void ApplyDepth(Transform root)
	{
		// Only panels under root that are not yet tracked are shifted by the main panel's depth
		// and then added to the list, so repeat calls skip them. Without includeInactive, only
		// active panels are found.
		foreach (UIPanel panel in root.GetComponentsInChildren<UIPanel>())
		{
			if (!panels.Contains(panel))
			{
				panel.depth += mainPopupPanel.depth;
				panels.Add(panel);
			}
		}
	}

	protected virtual void AfterStartAnimation()
	{
	}

	/// <summary>
	/// Closes every registered popup except currentPopup. Passing null closes them all.
	/// </summary>
	public static void CloseAll(IngamePopup currentPopup)
	{
		foreach (IngamePopup popup in popups)
		{
			if (popup != currentPopup)
			{
				popup.Close();
			}
		}
	}

	protected virtual void BeforeStartAnimation()
	{
	}

	/// <summary>
	/// Builds a keyboard navigation chain over the popup's buttons, with the close buttons placed
	/// last. It then gives initial selection to the first button whose collider is enabled.
	/// </summary>
	private void AddUIButtonKeys()
	{
		List<GameObject> buttons = new List<GameObject>();
		foreach (UIButton uiButton in base.transform.GetComponentsInChildren<UIButton>())
		{
			if ((!(CloseCross != null) || !(uiButton.gameObject == CloseCross.gameObject)) && (!(CloseButton != null) || !(uiButton.gameObject == CloseButton.gameObject)) && !buttons.Contains(uiButton.gameObject))
			{
				buttons.Add(uiButton.gameObject);
			}
		}
		foreach (UIImageButton imageButton in base.transform.GetComponentsInChildren<UIImageButton>())
		{
			if ((!(CloseCross != null) || !(imageButton.gameObject == CloseCross.gameObject)) && (!(CloseButton != null) || !(imageButton.gameObject == CloseButton.gameObject)) && !buttons.Contains(imageButton.gameObject))
			{
				buttons.Add(imageButton.gameObject);
			}
		}
		if (CloseButton != null)
		{
			buttons.Add(CloseButton.gameObject);
		}
		if (CloseCross != null)
		{
			buttons.Add(CloseCross.gameObject);
		}
		GameObject previous = null;
		foreach (GameObject item in buttons)
		{
			Debug.Log(item.name);
			UIButtonKeys keys = item.GetComponent<UIButtonKeys>();
			if (item.GetComponent<UIButtonKeys>() == null)
			{
				keys = item.AddComponent<UIButtonKeys>();
			}
			if (previous != null)
			{
				UIButtonKeys previousKeys = previous.GetComponent<UIButtonKeys>();
				// Links are set only where empty. The current button's right and down point back
				// to the previous one, and the previous one's left and up point forward, so
				// hand-set links survive.
				if (keys.selectOnRight == null && keys.selectOnDown == null)
				{
					keys.selectOnRight = previousKeys;
					keys.selectOnDown = previousKeys;
				}
				if (previousKeys.selectOnLeft == null && previousKeys.selectOnUp == null)
				{
					previousKeys.selectOnLeft = item.GetComponent<UIButtonKeys>();
					previousKeys.selectOnUp = item.GetComponent<UIButtonKeys>();
				}
			}
			previous = item;
		}
		foreach (GameObject button in buttons)
		{
			if (button.collider.enabled)
			{
				Debug.Log("Activew: " + button.name);
				button.GetComponent<UIButtonKeys>().startsSelected = true;
				button.GetComponent<UIButtonKeys>().enabled = false;
				button.GetComponent<UIButtonKeys>().enabled = true;
				// If the current selection is missing or inactive, the button takes selection.
				// Otherwise it is only sent an OnHover highlight. The loop stops at the first
				// match.
				if (!NGUITools.GetActive(UICamera.selectedObject))
				{
					UICamera.selectedObject = button;
				}
				else
				{
					UICamera.Notify(button, "OnHover", true);
				}
				break;
			}
		}
	}

	protected virtual void BeforeClose()
	{
	}

	public bool IsActive()
	{
		// Returns false while the hide tween runs, since SlowHide clears popupShown at its start.
		return base.gameObject.activeSelf && popupShown;
	}

	public void SlowHide(bool close = false)
	{
		if (this == null)
		{
			Debug.LogWarning("Popup already terminated! Cannot slowHide");
			return;
		}
		CheckInvisiblePopups(mainPopupPanel.depth);
		GuiBase.RunPopupQueue();
		BeforeClose();
		// A popup that is shown or already hiding gets the animated hide, and calling again
		// mid-hide restarts the tweens from the current position. Otherwise it is deactivated at
		// once and, when closing, handled immediately.
		if (popupShown || popupInHidingProcess)
		{
			popupShown = false;
			popupInHidingProcess = true;
			DisableButtons();
			TweenAlpha.Begin(GetGameObject(), ShowHideTime, 0f).from = 1f;
			foreach (UIPanel panel in panels)
			{
				TweenAlpha.Begin(panel.gameObject, ShowHideTime, 0f);
			}
			// Target y is the current y plus ShowHidePositionClose, capped at the screen height.
			// For example, y 0 with the default gives 100.
			TweenPosition tweenPosition = TweenPosition.Begin(GetGameObject(), ShowHideTime, new Vector3(base.transform.localPosition.x, Mathf.Min(base.transform.localPosition.y + ShowHidePositionClose, GuiBase.screenHeight), base.transform.localPosition.z));
			tweenPosition.from = base.transform.localPosition;
			tweenPosition.method = CloseMethod;
			EventDelegate.Set(tweenPosition.onFinished, delegate
			{
				// UITweener.current is the position tweener firing this callback, so its
				// gameObject is the popup root.
				NGUITools.SetActive(UITweener.current.gameObject, state: false);
				popupInHidingProcess = false;
				if (close)
				{
					if (onClose != null)
					{
						onClose();
					}
					if (!persistent)
					{
						NGUITools.Destroy(UITweener.current.gameObject);
					}
				}
				// Game logic is unpaused after every animated hide, whether or not the popup is
				// destroyed.
				Unpause();
				ResetPopupPositions();
			}, oneShot: true);
			SoundUtils.PlaySound(closePopupSound, 1f);
		}
		else
		{
			DisableGameObject();
			if (close)
			{
				if (onClose != null)
				{
					onClose();
				}
				if (!persistent)
				{
					NGUITools.Destroy(GetGameObject());
				}
			}
		}
	}

	public void Close()
	{
		SlowHide(close: true);
	}

	protected void DisableButtons()
	{
		// Screen size is read on each call and scaled by resizeKoef, so the blocker follows
		// resolution changes made after it was built. It needs SetCollider to have run first;
		// otherwise only a warning is logged.
		if (disableCollider != null)
		{
			disableCollider.SetActive(value: true);
			disableColliderWidget.width = (int)(GuiBase.screenWidth / GuiBase.resizeKoef);
			disableColliderWidget.height = (int)(GuiBase.screenHeight / GuiBase.resizeKoef);
		}
		else
		{
			Debug.LogWarning("disable collider not found!");
		}
	}

	protected void EnableButtons()
	{
		if (disableCollider != null)
		{
			disableCollider.SetActive(value: false);
		}
		else
		{
			Debug.LogWarning("disable collider not found!");
		}
	}

	private int GetLastDepth()
	{
		// Picks the last shown, non-hiding popup in list order, falling back to the last
		// registered one. It returns that popup's main panel depth, or 500 when none qualifies.
		// For example, a list of A (shown at 790) then B (hiding) counts one visible popup, starts
		// from B, switches to A and returns 790.
		if (GetVisiblePopupCount() > 0)
		{
			IngamePopup topPopup = popups[popups.Count - 1];
			foreach (IngamePopup popup in popups)
			{
				if (popup.popupShown && !popup.popupInHidingProcess)
				{
					topPopup = popup;
				}
			}
			if (!topPopup.popupShown || topPopup.popupInHidingProcess)
			{
				return PopupStartDepth;
			}
			return topPopup.mainPopupPanel.depth;
		}
		return PopupStartDepth;
	}

	private static void CloseLast()
	{
		if (popups.Count > 0)
		{
			IngamePopup lastVisiblePopup = GetLastVisiblePopup();
			// Only the last popup that is shown or still hiding is considered, so a popup hidden
			// earlier no longer keeps the back key from an earlier shown one. One that is hiding
			// is left alone, so one press closes one popup.
			if (lastVisiblePopup != null && lastVisiblePopup.popupShown)
			{
				lastVisiblePopup.OnEscape();
			}
		}
		else
		{
			Debug.Log("No popups found!");
		}
	}

	private void OnEscape()
	{
		// onEscButton wins, and its UIEventListener click handler is called directly, which
		// requires that listener and its handler to exist. Otherwise the popup closes only if it
		// has a close button or an onClose callback.
		if (onEscButton != null)
		{
			Debug.Log("Executing on ESC command for " + base.name + ": " + onEscButton.name);
			onEscButton.GetComponent<UIEventListener>().onClick(onEscButton);
		}
		else if (CloseCross != null || CloseButton != null || onClose != null)
		{
			Close();
		}
		else
		{
			Debug.Log("Unable to close via-Esc");
		}
	}

	/// <summary>
	/// Counts popups with popupShown set, so ones in the middle of hiding are excluded.
	/// </summary>
	public static int GetVisiblePopupCount()
	{
		if (popups.Count == 0)
		{
			return 0;
		}
		int count = 0;
		foreach (IngamePopup popup in popups)
		{
			if (popup.popupShown)
			{
				count++;
			}
		}
		return count;
	}

	public static IngamePopup GetLastVisiblePopup()
	{
		// The last registered popup that is shown or still hiding, or null when there is none.
		return popups.FindLast(popup => popup.popupShown || popup.popupInHidingProcess);
	}

	/// <summary>
	/// LanguageSelectorSmall checks this so the back key is left to popups while any is shown.
	/// </summary>
	public static bool PopupsShown()
	{
		return GetVisiblePopupCount() > 0;
	}

	private static void CheckInvisiblePopups(int thisDepth)
	{
	}

	private static void ResetPopupPositions()
	{
	}
}
