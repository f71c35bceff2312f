namespace VelreLia.General
{
    /// <summary>
    /// Optional updates ask Yes/No, and anything else is mandatory and asks OK/Cancel.
    /// </summary>
    [System.Flags]
    public enum MLUpdateOptions
    {
        Mandatory = 0,
        Optional = 1
    }
}
