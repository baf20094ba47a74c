namespace EPiServer.Social.Comments.Rest
{
    /// <summary>
    /// Paths are relative, so they resolve against the client's base address.
    /// </summary>
    public static class RouteFormat
    {
        public const string Comments = "api/comments";
        public const string Ancestor = "Ancestor";
        public const string Author = "Author";
        public const string Parent = "Parent";
        public const string Visibility = "Visibility";
    }
}
