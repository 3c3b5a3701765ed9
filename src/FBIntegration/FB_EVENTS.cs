/*
 * Lists each outcome a Facebook action can report as a single value, grouped by action: log-in,
 * connection and host checks, share, invite, gift, challenge, friend scores, friend list and score
 * sending. Most actions have success and failure members, and the dialog actions also have a
 * cancelled one.
 */
namespace FBIntegration
{
    /// <summary>
    /// The results FBManager reports through FBActionHandler.FireFBEvent.
    /// </summary>
    public enum FB_EVENTS
    {
        LOGIN_SUCCESS,
        LOGIN_FAILED,
        CONNECTION_FAILURE,
        HOST_FOUND,
        UNKNOWN_HOST,
        SHARE_SUCCESS,
        SHARE_FAILED,
        SHARE_CANCELLED,
        INVITE_SUCCESS,
        INVITE_FAILED,
        INVITE_CANCELLED,
        GIFT_SEND_SUCCESS,
        GIFT_SEND_FAILED,
        GIFT_SEND_CANCELLED,
        CHALLENGE_SUCCESS,
        CHALLENGE_FAILED,
        CHALLENGE_CANCELLED,
        FRIEND_SCORE_SUCCESS,
        FRIEND_SCORE_FAILED,
        FRIEND_LIST_SUCCESS,
        FRIEND_LIST_FAILED,
        SCORE_SEND_SUCCESS,
        SCORE_SEND_FAILED
    };
}
