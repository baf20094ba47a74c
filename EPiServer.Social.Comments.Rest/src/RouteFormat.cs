namespace EPiServer.Social.Comments.Rest
{
    /// <summary>
    /// Represents route formats for Comment service routes.
    /// Use constants during Client/Service Proxy development.
    /// Paths are relative, so they resolve against the client's base address.
    /// </summary>
    public static class RouteFormat
    {
        /// <summary>
        /// Route for performing CUD operations on comments.
        /// </summary>
        public const string Comments = "api/comments";

        /// <summary>
        /// Ancestor comment Key for general get query.
        /// </summary>
        public const string Ancestor = "Ancestor";

        /// <summary>
        /// Authored user Key for general get query.
        /// </summary>
        public const string Author = "Author";

        /// <summary>
        /// Parent comment Key for general get query
        /// </summary>
        public const string Parent = "Parent";

        /// <summary>
        /// Comment visibility Key for general get query.
        /// </summary>
        public const string Visibility = "Visibility";
    }
}
