namespace JALVINO.Client
{
    /// <summary>
    /// The credentials and permission (the helper mode) with which the helper asks the cloud for its token.
    /// </summary>
    public static class JalviNoContext
    {
        public static AuthorizationPermisson Permission { get; set; }
        public static string Token { get; set; }
    }

    public class AuthorizationPermisson
    {
        public string uid { get; set; }
        public string pwd { get; set; }
        public string permission { get; set; }
    }
}
