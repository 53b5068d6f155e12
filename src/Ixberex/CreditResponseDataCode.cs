namespace Ixberex
{
    /// <summary>
    /// Reply codes of the reward server; 0 is success, -1 a request that got no reply.
    /// </summary>
    public enum CreditResponseDataCode
    {
        CODE_NETWORK_ERROR = -1,
        CODE_USER_NOT_FOUND = -301,
        CODE_MISSION_NOT_FOUND = -303,
        CODE_INVITEE_NO_WECHAT = -307,
        CODE_CLIENT_OUTDATED = -308,
    }
}
