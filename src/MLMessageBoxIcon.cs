namespace VelreLia
{
    /// <summary>
    /// The image shown by MLMessageBox. None shows no image.
    /// </summary>
    public enum MLMessageBoxIcon
    {
        None,
        Error,
        Information,
        Question,
        Warning,
        Update
    }
}
