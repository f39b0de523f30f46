/*
 * Runs in edit mode too, renames itself after its campaign, level and sub-level fields, and pushes
 * those fields into the linked LevelButtonNew before calling SetLevelIndex. At play time it
 * ensures a renderer exists, because OnBecameVisible and OnBecameInvisible only fire for objects
 * with one. Those callbacks activate the button only while this object is visible.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LevelButtonNewLoader : MonoBehaviour
{
	public int levelIndex;
	public Campaign campaign;
	public int subLevelIndex;
	public LevelButtonNew levelButton;

	private void UpdatePrefabName()
	{
		if (subLevelIndex > 0)
		{
			transform.name = "LevelButtonLoader" + (int)campaign + "-" + levelIndex + "_" + subLevelIndex;
		}
		else
		{
			transform.name = "LevelButtonLoader" + (int)campaign + "-" + levelIndex;
		}
	}

	void Awake()
	{
		if (Application.isPlaying)
		{
			// Uses the map's pixel sprite when CampaignMap provides one, otherwise adds a bare
			// MeshRenderer.
			if (CampaignMap.instance != null && CampaignMap.instance.spritePixel != null)
			{
				SpriteRenderer s = gameObject.GetComponent<SpriteRenderer>();
				if (s == null)
				{
					s = gameObject.AddComponent<SpriteRenderer>();
				}
				s.sprite = CampaignMap.instance.spritePixel;
			}
			else
			{
				MeshRenderer m = gameObject.GetComponent<MeshRenderer>();
				if (m == null)
				{
					m = gameObject.AddComponent<MeshRenderer>();
				}
			}
		}

		UpdateLevelButton();

	}

	void OnBecameVisible()
	{
		NGUITools.SetActive(levelButton.gameObject, true);
	}

	void OnBecameInvisible()
	{
		NGUITools.SetActive(levelButton.gameObject, false);
	}

	/// <summary>
	/// Fields are copied before SetLevelIndex because that method reads campaign and subLevelIndex
	/// from the button itself.
	/// </summary>
	internal void UpdateLevelButton()
	{
		UpdatePrefabName();
		if (levelButton != null)
		{
			levelButton.levelIndex = levelIndex;
			levelButton.campaign = campaign;
			levelButton.subLevelIndex = subLevelIndex;
			levelButton.SetLevelIndex(levelIndex);
		}
	}
}
