/// <summary>
/// The game's event keys for RenrenorTriggerManager.
/// </summary>
public enum GAME_TRIGGER
{
    /// <summary>
    /// Members take their values by position from zero, so inserting or reordering one changes the
    /// value of every member after it.
    /// </summary>
    OnApplicationPause,
    OnChangeGameCenterState,
    OnClickButton,
    OnConsumableCountDown,
    /// <summary>
    /// GameDataDownloader raises this after each file it saves, passing that file's FILES value.
    /// </summary>
    OnDataDownloadFinish,
    OnDataDownloadStart,
    OnEndLoadingMainMenu,
    OnGameRestart,
    OnHardCurrencyUpdated,
    OnInitGame,
    OnIntroTriggerAnimation,
    OnJumpAgain,
    OnObstacleBecameVisible,
    OnPlayerJump,
    OnPlayerOnDeath,
    OnPowerupAcquired,
    OnPowerupBought,
    OnPowerupDataAddAmount,
    OnPowerupDataAddLevel,
    OnPowerupSelect,
    OnPowerupWatched,
    OnPreDataSave,
    OnResultsAnimationEnded,
    OnSoftCurrencyUpdated,
    OnStartLoadingMainMenu,
    OnSyncAccountFinish,
    OnTutorialCompleted,
    OnTutorialObstacle,
    OnTutorialPlatformTrigger
}
