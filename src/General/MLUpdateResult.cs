namespace VelreLia.General
{
    /// <summary>
    /// How MLApplicationUpdater.CheckForUpdate ended. An applied update does not return.
    /// </summary>
    public enum MLUpdateResult
    {
        NoUpdate,
        UserCancelledUpdate,
        UpdateApplicationFailed
    }
}
