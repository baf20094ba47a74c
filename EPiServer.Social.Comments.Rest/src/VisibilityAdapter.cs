/*
 * Maps the three Visibility values to the lowercase strings "all", "visible" and "notvisible" used
 * in requests.
 */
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
            string visibilityString;

            switch (visibility)
            {
                case Visibility.All:
                    visibilityString = "all";
                    break;
                case Visibility.Visible:
                    visibilityString = "visible";
                    break;
                case Visibility.NotVisible:
                    visibilityString = "notvisible";
                    break;
                // Any other value, such as an integer cast to Visibility outside its defined
                // members, throws ArgumentException instead of sending an unknown string.
                default:
                    throw new ArgumentException("Unrecognized visibility parameter");
            }

            return visibilityString;
        }
    }
}
