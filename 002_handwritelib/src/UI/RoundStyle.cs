namespace handwritelib.UI
{
    /// <summary>
    /// Which corners of a shape are rounded.
    /// </summary>
    public enum RoundStyle
    {
        None = 0,
        All = 1,
        Left = 2,
        Right = 3,
        Top = 4,
        Bottom = 5
    }
}
