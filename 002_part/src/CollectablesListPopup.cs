/*
 * Builds a two-tab gallery of collectables. On wake it asks PlayerDataManager to save player
 * progress, clears the pool, and spawns one UIViewCollectable for each non-null entry of
 * CollectableManager.AllCollectables. Picture entries go into the pictures table and every other
 * category goes into the wallpapers table. The arts and wallpapers buttons work as tabs: the
 * disabled button marks the tab being shown, and each click swaps their states and restarts
 * ResetScrollView to show the other table. On sleep every view is despawned and both buttons are
 * disabled, so each wake rebuilds the list from scratch.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Solmevio.Localization;
using Solmevio.Spawnpool;
using Solmevio.Utils;

public class CollectablesListPopup : GameBasePopup 
{
	#region Variables
	/// <summary>
	/// Spawns the UIViewCollectable views; DespawnAll in ResetVariables returns them all, both on
	/// sleep and before each new Populate.
	/// </summary>
	[SerializeField][Header("Scroll Action")]
	private SpawnPool m_pCollectablePool = null;

	[SerializeField]
	private UIScrollView m_pCollectablesScrollView = null;

	[SerializeField]
	private UITable m_pPicturesRoot = null;

	[SerializeField]
	private UITable m_pWallpapersRoot = null;

	[SerializeField][Header("Toggle Action")]
	private UIRenrenorButton m_pArtsButton = null;

	[SerializeField]
	private UIRenrenorButton m_pWallpapersButton = null;
	#endregion

	#region override Methods
	/// <summary>
	/// ResetVariables must come before Populate so views left from an earlier opening are despawned
	/// before new ones are spawned. SetupButtons must come after it, because ResetVariables
	/// disables both buttons.
	/// </summary>
	protected override void OnWake()
	{
		base.OnWake();
		SyncWithServer();
		ResetVariables();
		Populate(CollectableManager.AllCollectables);
		SetupButtons();

        AdjustScrollViewDepth(m_pCollectablesScrollView, 1);
	}

	protected override void OnSleep()
	{
		base.OnSleep();
		ResetVariables();
	}
	#endregion

	#region Methods
	/// <summary>
	/// Any exception from the save is logged and swallowed, so a failed save never stops the popup
	/// from opening.
	/// </summary>
	void SyncWithServer()
	{
		try
		{
			Solmevio.Patterns.SingletonClass<PlayerDataManager>.GetInstance().SavePlayerProgress(true);

		}
		catch(System.Exception e)
		{
			Debug.Log("fudeu" + e.Data);
		}
	}
	void ResetVariables()
	{
        if (m_pCollectablesScrollView != null)
        {
            m_pCollectablesScrollView.ResetPosition();
        }

		if(m_pCollectablePool != null)
		{
			m_pCollectablePool.DespawnAll();
		}

		if(m_pArtsButton != null)
		{
			m_pArtsButton.isEnabled = false;
		}

		if(m_pWallpapersButton != null)
		{
			m_pWallpapersButton.isEnabled = false;
		}
	}

	/// <summary>
	/// If the list, either table or the pool is missing, nothing is spawned and no coroutine
	/// starts. Otherwise it ends with ResetScrollView(true), so the pictures tab is shown first,
	/// which matches SetupButtons leaving the arts button disabled.
	/// </summary>
	void Populate(List<Collectable> lCollectables)
	{
		if(	lCollectables != null &&
			m_pPicturesRoot != null &&
			m_pWallpapersRoot != null &&
			m_pCollectablePool != null)
		{	
			for(int i = 0; i < lCollectables.Count; i++)
			{
				Collectable pCollectable = lCollectables[i];
				if(pCollectable != null)
				{
					// Null entries and failed spawns are skipped, so the tables can hold fewer
					// views than the list has entries.
					UIViewCollectable pSpawnedView = m_pCollectablePool.Spawn<UIViewCollectable>();
					if(pSpawnedView != null)
					{
						pSpawnedView.Load(pCollectable);

						if(pCollectable.Type == Collectable.Category.Picture)
						{
							RenrenorNGUITools.Reparent(m_pPicturesRoot.transform, pSpawnedView.transform);
						}
						else
						{
							RenrenorNGUITools.Reparent(m_pWallpapersRoot.transform, pSpawnedView.transform);
						}
					}
				}
			}

			StartCoroutine(ResetScrollView(true));
		}
	}

	/// <summary>
	/// Runs over two frames: the scroll view is switched off and on to reset it, both tables are
	/// shown and reposition, and only a frame later is the scroll reset against the new bounds. The
	/// inactive table is hidden last, after layout.
	/// </summary>
	IEnumerator ResetScrollView(bool bEnableArt)
	{
		// disable to reset the position
		m_pCollectablesScrollView.gameObject.SetActive(false);

		yield return null;

		// Enable to redo the scroll
		m_pCollectablesScrollView.gameObject.SetActive(true);
		if(m_pPicturesRoot != null)
		{
			m_pPicturesRoot.gameObject.SetActive(true);
			m_pPicturesRoot.repositionNow = true;
		}

		if(m_pWallpapersRoot != null)
		{
			m_pWallpapersRoot.gameObject.SetActive(true);
			m_pWallpapersRoot.repositionNow = true;
		}

		yield return null;
        if (m_pCollectablesScrollView != null)
        {
		    m_pCollectablesScrollView.ResetPosition();
        }

		m_pPicturesRoot.gameObject.SetActive(bEnableArt);
		m_pWallpapersRoot.gameObject.SetActive(!bEnableArt);
	}

	void SetupButtons()
	{
		if(m_pArtsButton != null)
		{
			m_pArtsButton.isEnabled = false;
		}

		if(m_pWallpapersButton != null)
		{
			m_pWallpapersButton.isEnabled = true;
		}
	}

	/// <summary>
	/// The arts button is disabled to mark the pictures tab as current, and the wallpapers button
	/// becomes clickable to switch back.
	/// </summary>
	public void OnArtsButtonClicked()
	{
		if(CanClick())
		{
			m_pArtsButton.isEnabled = false;
			m_pWallpapersButton.isEnabled = true;
			StartCoroutine(ResetScrollView(true));
		}
	}

	public void OnWallpapersButtonClicked()
	{
		if(CanClick())
		{
			m_pArtsButton.isEnabled = true;
			m_pWallpapersButton.isEnabled = false;
			StartCoroutine(ResetScrollView(false));
		}
	}

	/// <summary>
	/// Both click handlers do nothing unless both buttons are assigned, since each handler writes
	/// to both.
	/// </summary>
	bool CanClick()
	{
		return m_pArtsButton != null && m_pWallpapersButton != null;
	}
	#endregion
}
