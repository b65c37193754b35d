namespace JalviNo.Dinner.SocketMiddleware
{
    /// <summary>
    /// The single instances of the helper's socket side, released when the config window is hidden and when the
    /// helper closes. The shipped helper creates none of them, so there is nothing to release yet.
    /// </summary>
    public static class Singleton
    {
        public static void Dispose()
        {
        }
    }
}
