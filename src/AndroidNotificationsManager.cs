/// <summary>
/// The "come back" notification: when the game goes to the background after enough play, one is
/// scheduled for a day later; coming back cancels it.
/// </summary>
public class AndroidNotificationsManager
{
    const int ReturnNotificationId = 1;

    /// <summary>Play time (seconds) before the game starts to remind the player.</summary>
    public float MinPlaySeconds = 600f;
    public long DelayMs = 24L * 60 * 60 * 1000;

    bool scheduled;

    public void TryToSetupNotifications(float playedSeconds)
    {
        if (playedSeconds < MinPlaySeconds)
            return;
        LocalNotification.SendNotification(ReturnNotificationId, DelayMs,
            H_Localization.GetTextLang("notif_title", "Your ship awaits"),
            H_Localization.GetTextLang("notif_text", "The crew is ready to set sail, captain!"),
            true, true, true);
        scheduled = true;
    }

    public void ClearNotifications()
    {
        if (!scheduled)
            return;
        LocalNotification.CancelNotification(ReturnNotificationId);
        scheduled = false;
    }
}
