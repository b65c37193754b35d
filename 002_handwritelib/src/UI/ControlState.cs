namespace handwritelib.UI
{
    /// <summary>
    /// The mouse state a control paints.
    /// </summary>
    internal enum ControlState
    {
        Normal,
        Hover,
        Pressed
    }
}
