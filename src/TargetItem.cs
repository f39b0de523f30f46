/*
 * Shows one goal item's icon and remaining count, and plays a feedback animation when the count
 * changes. SetItemCount binds the data and panel, then Sync reads the count, animates against the
 * last shown value, and refreshes the background and label. The stored currentCount starts at 0,
 * so the first Sync with a positive count plays the uncollected animation. SetPosition lays items
 * out in a row and also rescales the shared panel.
 */
using UnityEngine;

public class TargetItem : MonoBehaviour
{
	public UILabel count;

	public UISprite background;

	public UISprite icon;

	public Color colorMany = new Color(0.2f, 0.12f, 0.09f);

	public Color colorZero = Color.white;

	private ItemCount itemCount;

	public int size = 120;

	private GameObject panel;

	internal int currentCount;

	internal int newCount;

	public TweenRotation rotationOnSuccess;

	public void SetItemCount(ItemCount newitemCount, GameObject newPanel)
	{
		this.itemCount = newitemCount;
		this.panel = newPanel;
		this.icon.spriteName = GameLogic.GetSprite(this.itemCount.ItemKind, this.itemCount.Color);
		this.icon.MakePixelPerfect();
		this.Sync();
	}

	/// <summary>
	/// Picks the animation by comparing the new count with the last shown one, then commits it, so
	/// equal counts play nothing.
	/// </summary>
	public void CheckCount()
	{
		if (this.newCount < this.currentCount)
		{
			this.CollectedAnimation();
		}
		if (this.newCount > this.currentCount)
		{
			this.UnCollectedAnimation();
		}
		this.currentCount = this.newCount;
	}

	public void SyncBackgroundIcon()
	{
		if (this.background != null)
		{
			if (this.currentCount <= 0)
			{
				NGUITools.SetActive(this.background.gameObject, true);
			}
			else
			{
				NGUITools.SetActive(this.background.gameObject, false);
			}
		}
	}

	/// <summary>
	/// The order matters: SyncBackgroundIcon and SyncLabels read currentCount, which CheckCount
	/// only updates after it compares.
	/// </summary>
	public void Sync()
	{
		this.SetNewCount();
		this.CheckCount();
		this.SyncBackgroundIcon();
		this.SyncLabels();
	}

	public virtual void SetNewCount()
	{
		this.newCount = this.itemCount.Count;
	}

	public virtual void SyncLabels()
	{
		if (this.count != null)
		{
			if (this.currentCount <= 0)
			{
				this.count.text = "0";
				this.count.color = this.colorZero;
			}
			else
			{
				this.count.text = this.currentCount.ToString();
				this.count.color = this.colorMany;
			}
		}
	}

	/// <summary>
	/// Items are centred on zero: with total 3 and size 120, i = 0, 1, 2 land at -120, 0 and 120;
	/// total 2 widens size to 150, giving -75 and 75. The panel from SetItemCount must already be
	/// set when total is 4 or more, since it is scaled by 4/total (0.8 for five items).
	/// </summary>
	public void SetPosition(int i, int total)
	{
		if (total == 2)
		{
			this.size += 30;
		}
		if (total > 3)
		{
			this.size -= 20;
		}
		base.transform.localPosition = new Vector3(this.size * i - (total - 1) / 2f * this.size, 0f, 0f);
		if (total >= 4)
		{
			float scale = 4f / total;
			this.panel.transform.localScale = Vector3.one * scale;
		}
	}

	public void CollectedAnimation()
	{
		if (this.rotationOnSuccess != null)
		{
			this.rotationOnSuccess.ResetToBeginning();
			this.rotationOnSuccess.Play();
			this.rotationOnSuccess.enabled = true;
		}
		if (this.icon != null)
		{
			UIUtils.AnimateGhost(this.icon.gameObject, 2f, 0.5f, null);
		}
	}

	public void UnCollectedAnimation()
	{
		if (this.icon != null)
		{
			UIUtils.AnimateGhost(this.icon.gameObject, 2f, 0.5f, null);
		}
	}
}
