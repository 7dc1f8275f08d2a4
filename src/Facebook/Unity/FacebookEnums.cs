using System;

namespace Facebook.Unity
{
    /// <summary>
    /// Platforms the Facebook layer can run on; Unknown is the first, default value.
    /// </summary>
    internal enum FacebookUnityPlatform
    {
        Unknown,
        Android,
        IOS,
        WebGL,
        WebPlayer,
    }

    /// <summary>
    /// Enum for supported HTTP methods.
    /// </summary>
    public enum HttpMethod
    {
        /// <summary>
        /// HTTP verbs for Graph requests; only these three are supported.
        /// </summary>
        GET,
        POST,
        DELETE,
    }

    /// <summary>
    /// Facebook mode for sharing of content.
    /// </summary>
    public enum ShareDialogMode
    {
        /// <summary>
        /// Automatically chooses NATIVE if available, if not uses WEB
        /// NOTE: Default option and certain options are only available in
        /// NATIVE for version 7.x. For more info: https://developers.facebook.com/docs/ios/share
        /// </summary>
        AUTOMATIC,

        /// <summary>
        /// Allows sharing via the native Facebook application.
        /// </summary>
        NATIVE,

        /// <summary>
        /// Allows sharing via sfari, limits options to webtype
        /// NOTE: Default option for 6.x version, minimum available for 7.x
        /// options: https://developers.facebook.com/docs/ios/share
        /// </summary>
        WEB,

        /// <summary>
        /// Allows sharing via the feed dialog. This is a fallback value
        /// should not be specified in most cases.
        /// </summary>
        FEED
    }

    /// <summary>
    /// Type of action for Open Graph.
    /// </summary>
    public enum OGActionType
    {
        /// <summary>
        /// Open Graph action kinds used with game requests: send, ask for, or turn.
        /// </summary>
        SEND,
        ASKFOR,
        TURN
    }


}
