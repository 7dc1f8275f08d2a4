using System;
using System.Collections.Generic;
using System.Linq;

namespace Facebook.Unity
{

    /// <summary>
    /// Delegate for Facebook callbacks.
    /// </summary>
    /// <param name="result">Result.</param>
    /// <typeparam name="T">The 1st type parameter.</typeparam>
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    /// <summary>
    /// Type of the delegate for FB.Init. As the method takes no additional parameters and
    /// has no result it's implemented as an Action.
    /// </summary>
    public delegate void InitDelegate();


	/// <summary>
	/// Called when Unity is hidden or shown, for example around a Facebook overlay.
	/// </summary>
	public delegate void HideUnityDelegate (bool isUnityShown);

    /// <summary>
    /// Interface for results.
    /// </summary>
    public interface IResult
    {
        /// <summary>
        /// Error message and code if any.
        /// 
        /// To see why error is null vs an empty string:
        /// http://stackoverflow.com/questions/5141812/c-sharp-idiom-for-accepting-null-or-an-empty-string
        /// </summary>
        /// <value>The error.</value>
        string Error { get; }

        /// <summary>
        /// Gets the dictionary containing the data returned from the server.
        /// </summary>
        /// <value>The results.</value>
        IDictionary<string, object> ResultDictionary { get; }

        /// <summary>
        /// Gets the raw string result of the server response.
        /// </summary>
        string RawResult { get; }

        /// <summary>
        /// Gets a value indicating whether the result indicates that the operation was cancelled.
        /// </summary>
        /// <value><c>true</c> if cancelled; otherwise, <c>false</c>.</value>
        bool Cancelled { get; }
    }

    /// <summary>
    /// Interface for any results that want to offer callback id support.
    /// </summary>
    internal interface IInternalResult : IResult
    {
        /// <summary>
        /// Gets the callback identifier.
        /// </summary>
        string CallbackId { get; }
    }

    /// <summary>
    /// Result for Login calls.
    /// </summary>
    public interface ILoginResult : IResult
    {
        /// <summary>
        /// Returned when login succeeds.
        /// </summary>
        AccessToken AccessToken { get; }
    }

    /// <summary>
    /// Result for AccessToken Refresh
    /// </summary>
    public interface IAccessTokenRefreshResult : IResult
    {
        /// <summary>
        /// Returned when the AccessToken Refresh succeeds.
        /// </summary>
        AccessToken AccessToken { get; }
    }

    /// <summary>
    /// Result for Share calls.
    /// </summary>
    public interface IShareResult : IResult
    {
        /// <summary>
        /// Gets the post identifier, if the post was not cancelled.
        /// </summary>
        string PostId { get; }
    }

    /// <summary>
    /// Result for group create calls.
    /// </summary>
    public interface IGroupCreateResult : IResult
    {
        /// <summary>
        /// Id of the group that was created.
        /// </summary>
        string GroupId { get; }
    }

    /// <summary>
    /// Result for Pay calls.
    /// </summary>
    public interface IPayResult : IResult
    {
		/// <summary>
		/// Numeric error code of a pay call, separate from the Error text.
		/// </summary>
		long ErrorCode { get; }
    }

    /// <summary>
    /// Result of a game request dialog.
    /// </summary>
    public interface IAppRequestResult : IResult
    {
        /// <summary>
        /// ID of the dialog/request.
        /// </summary>
        /// <value>The request ID.</value>
        string RequestID { get; }

        /// <summary>
        /// Gets the users the request is addressed to.
        /// </summary>
        /// <value>The users.</value>
        IEnumerable<string> To { get; }
    }

    /// <summary>
    /// Result for Graph API request.
    /// </summary>
    public interface IGraphResult : IResult
    {
        /// <summary>
        /// Gets the full graph response (list).
        /// </summary>
        IList<object> ResultList { get; }

        /// <summary>
        /// Gets the web texture result.
        /// </summary>
        UnityEngine.Texture2D Texture { get; }
    }

    /// <summary>
    /// App link result.
    /// </summary>
    /// <remarks>
    /// Read more about <a href=https://developers.facebook.com/login-for-devices//>App Links</a>
    /// on the Facebook website.
    /// </remarks>
    public interface IAppLinkResult : IResult
    {
        /// <summary>
        /// Gets the URL.
        /// </summary>
        string Url { get; }


        /// <summary>
        /// Gets the target URL.
        /// </summary>
        string TargetUrl { get; }

        /// <summary>
        /// Gets the ref part of the URL.
        /// </summary>
        string Ref { get; }

        /// <summary>
        /// Gets the extras.
        /// </summary>
        IDictionary<string, object> Extras { get; }
    }
}

/// <summary>
/// Gradient direction; the explicit values suggest these are stored or serialized as integers.
/// </summary>
public enum GradientDir{Vertical = 0, Horizontal = 1, DiagonalLeftToRight = 2, DiagonalRightToLeft = 3}
/// <summary>
/// Whether a gradient spans the whole graphic or each element.
/// </summary>
public enum GradientMode{Global = 0, Local = 1}
