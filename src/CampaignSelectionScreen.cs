/// <summary>
/// The old campaign selection popup, shown when the world map has neither a campaigns map nor filled
/// levels. With moveToMainMenu (opened from a finished level) closing it goes back to the menu scene.
/// </summary>
public class CampaignSelectionScreen : IngamePopup
{
    public bool moveToMainMenu;

    protected override void BeforeClose()
    {
        if (moveToMainMenu)
        {
            Session.LoadMenu();
        }
    }
}
