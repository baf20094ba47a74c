using System;
using EPiServer.Social.Comments.Core;

namespace EPiServer.Social.Comments.Rest 
{
    /// <summary>
    /// Maps visibility to the lowercase tokens used in the query string.
    /// </summary>
    public class VisibilityAdapter
    {
        public string Adapt(Visibility visibility)
        {
            switch (visibility)
            {
                case Visibility.All:
                    return "all";
                case Visibility.Visible:
                    return "visible";
                case Visibility.NotVisible:
                    return "notvisible";
                default:
                    // Any value outside the three known members is rejected instead of being sent
                    // to the service.
                    throw new ArgumentException("Unrecognized visibility parameter");
            }
        }
    }
}
