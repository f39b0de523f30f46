/*
 * The game-screen HUD, reachable through a static instance set in Awake and cleared in OnDestroy.
 * Start hooks screen resizes, initializes the integration service with this object as its
 * callback, shows the add-moves or add-time booster, and writes the level number. SetWinCondition
 * activates the one goal panel for the win condition and one limit panel, then calls Sync. Later
 * Sync calls refresh those same panels plus the player's score panel.
 */
using UnityEngine;

public class GameGui : MonoBehaviour, IntegrationCallback
{
	
	internal static GameGui instance;
	public TargetItem targetItemPrefab;
	
	
	public UILabel score;
	
	public UILabel currentLevelIndex;
	
	WinCondition winCondition;

	public ScorePanel MyScorePanel;
	
	public ScoresPanel scoresPanel;
	
	public DestroyTargetItemsPanel destroyTargetItemsPanel;
	public DestroyAllJellyPanel destroyAllJellyPanel;
	public DestroyAllChocolatePanel destroyAllChocolatePanel;
	
	public CollectTargetItemsPanel collectTargetItemsPanel;
	
	public ShowTargetItemsPanel showTargetItemsPanel;
	
	public TimePanel timePanel;
	
	public MovesPanel movesPanel;
	
	public TimeMovesPanel timeMovesPanel;
	
	
	internal float boardScale = 1f;
	
	
	void OnDestroy() {
		instance = null;
	}

	void Awake()
	{
        // Assigning in Awake makes instance available to other components' Start, such as target
        // panels reading targetItemPrefab.
        instance = this;
	}
	
	void Start()
	{

		var screenManager = GetComponent<ScreenManager>();
		screenManager.onScreenSizeChanged = ResizeScreen;
		// The first call applies the current screen size; later calls come from ScreenManager.
		ResizeScreen();
		
		if(IntegrationService.IntegrationServiceExists())
		{
			The.IntegrationService.Init(this);
		}

		// A time-limited level offers add-time instead of add-moves, even when it also has a move
		// limit.
		if (The.Level.IsTimeLimit) {
			BoosterButton.HideBoosterButton(SpellKind.AddMoves);
			BoosterButton.ShowBoosterButton(SpellKind.AddTime);
		}else{
			BoosterButton.ShowBoosterButton(SpellKind.AddMoves);
			BoosterButton.HideBoosterButton(SpellKind.AddTime);
		}
		
		if(currentLevelIndex != null) {
			currentLevelIndex.text  = CampaignLevelIndex.GetLevelNumber(The.Level.Campaign, The.Level.Index).ToString();
		}
	}

	public  void ResizeScreen() {
		GuiBase.UpdateResizeKoef(false);
		
		if (The.gameLogic != null && The.gameLogic.Board != null)
		{
			float screenRatio = (float)Screen.width/Screen.height;
			
			float worldHeight = Camera.main.orthographicSize * 2;
			float worldWidth = worldHeight * screenRatio;
			
			// With orthographicSize 8 on a 9:16 screen, the view is 16 high and 9 wide. That gives
			// heightScale of about 1.21 and widthScale of 1.0, so boardScale is 1.0 and the
			// smaller scale keeps the whole board visible.
			float heightScale = worldHeight / 13.25f; //13.25 - is the height specified on prefab
			float widthScale = worldWidth / 9; // 9 - width
			
			boardScale = System.Math.Min(widthScale, heightScale);
			
			The.gameLogic.Board.localScale = Vector3.one * boardScale;
		}
	}
	
	/// <summary>
	/// Picks count random cells, with the integer Random.Range excluding the maximum. A cell may be
	/// picked twice and empty cells are skipped, so fewer than count candies may die.
	/// </summary>
	static void MassKill (int count)
	{
		
		for(int i = 0; i < count; i ++) {
			Cell cell = The.gameLogic.GetCell(
				Random.Range(0, The.Level.numberOfColumns), 
				Random.Range(0, The.Level.numberOfRows));
			
			if(cell != null && cell.candy != null) {
				cell.candy.Kill();
			}
		}
	}

	public void SetWinCondition(WinCondition newWinCondition)
	{
		winCondition = newWinCondition;
		switch(winCondition)
		{
		case WinCondition.None:
			Debug.LogError("No winCondition!");
			break;
		case WinCondition.Scores:
			NGUITools.SetActive(scoresPanel.gameObject, true);
			break;
		case WinCondition.DestroyTargetItems:
			NGUITools.SetActive(destroyTargetItemsPanel.gameObject, true);
			break;
		case WinCondition.DestroyAllJelly:
			NGUITools.SetActive(destroyAllJellyPanel.gameObject, true);
			break;
		case WinCondition.DestroyAllChocolate:
			NGUITools.SetActive(destroyAllChocolatePanel.gameObject, true);
			break;
		case WinCondition.CollectTargetItems:
			NGUITools.SetActive(collectTargetItemsPanel.gameObject, true);
			break;
		case WinCondition.ShowTargetItems:
			NGUITools.SetActive(showTargetItemsPanel.gameObject, true);
			break;
		}
		
		// Both limits share the combined panel. Sync uses the same order of checks, so it
		// refreshes the panel that was activated.
		if(The.Level.IsMoveLimit && The.Level.IsTimeLimit)
			NGUITools.SetActive(timeMovesPanel.gameObject, true);
		else if(The.Level.IsMoveLimit)
			NGUITools.SetActive(movesPanel.gameObject, true);
		else if(The.Level.IsTimeLimit)
			NGUITools.SetActive(timePanel.gameObject, true);
		else
			Debug.LogWarning("No limits!");
		
		Sync();
	}
	
	public void Sync()
	{
		// WinCondition.None refreshes no goal panel, but the limit and score panels still sync.
		switch(winCondition)
		{
		case WinCondition.Scores:
			scoresPanel.Sync();
			break;
		case WinCondition.DestroyTargetItems:
			destroyTargetItemsPanel.Sync();
			break;
		case WinCondition.DestroyAllJelly:
			destroyAllJellyPanel.Sync();
			break;
		case WinCondition.DestroyAllChocolate:
			destroyAllChocolatePanel.Sync();
			break;
		case WinCondition.CollectTargetItems:
			collectTargetItemsPanel.Sync();
			break;
		case WinCondition.ShowTargetItems:
			showTargetItemsPanel.Sync();
			break;
		}
		
		if(The.Level.IsMoveLimit && The.Level.IsTimeLimit)
			timeMovesPanel.Sync();
		else if(The.Level.IsMoveLimit)
			movesPanel.Sync();
		else if(The.Level.IsTimeLimit)
			timePanel.Sync();
		
		MyScorePanel.Sync();
	}
	#region IntegrationCallback implementation
	/// <summary>
	/// Integration callbacks are accepted and ignored on this screen.
	/// </summary>
	public void OnLoginFailed (string message) {
		
	}
	public void OnConnectionFailed (string errorMessage)
	{
	}
	
	public void OnAuthorizationSuccessSaveReady ()
	{
	}
	
	public void OnRubiesChanged ()
	{
	}
	public void OnLoadFromBackup ()
	{
	}
	
	public void OnFriendsReceived ()
	{
	}
	
	public void OnPaymentSystemInit()
	{
	}
	#endregion
}
