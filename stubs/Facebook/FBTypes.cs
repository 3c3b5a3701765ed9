// Stand-in for the Facebook SDK (Facebook.Unity): delegates, enums, result types and the access token.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET,
        POST
    }

    public enum OGActionType
    {
        SEND
    }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface IGraphResult : IResult
    {
        Texture2D Texture { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IAppLinkResult : IResult
    {
        string Url { get; }
    }

    public interface IShareResult : IResult
    {
    }

    public interface IAppRequestResult : IResult
    {
    }

    public interface IAppInviteResult : IResult
    {
    }

    // One result class answers every kind of call.
    internal class Result : IGraphResult, ILoginResult, IAppLinkResult, IShareResult, IAppRequestResult, IAppInviteResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string RawResult { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; } = new Dictionary<string, object>();
        public Texture2D Texture { get; set; }
        public string Url { get; set; }
    }

    // The signed-in user's token; null while logged out.
    public class AccessToken
    {
        /// <summary>
        /// A token here holds only Permissions. The SDK's AccessToken also carries the token
        /// string, user id and expiration time.
        /// </summary>
        public static AccessToken CurrentAccessToken { get; internal set; }

        public IEnumerable<string> Permissions { get; internal set; }
    }
}
