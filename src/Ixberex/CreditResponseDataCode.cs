namespace Ixberex
{
    /// <summary>
    /// Reply codes of the reward server; 0 is success. HandleCommonError shows -306..-301 and the
    /// two named codes outside that range; the invitation and withdraw codes are shown by their
    /// callers.
    /// </summary>
    public enum CreditResponseDataCode
    {
        CODE_NETWORK_ERROR = -1,
        CODE_USER_NOT_FOUND = -301,
        CODE_COIN_NOT_ENOUGH = -302,
        CODE_MISSION_NOT_FOUND = -303,
        CODE_MISSION_DONE = -304,
        CODE_SOCIAL_BOUND = -305,
        CODE_BAD_REQUEST = -306,
        CODE_INVITEE_NO_WECHAT = -307,
        CODE_CLIENT_OUTDATED = -308,
        CODE_INVITATION_CODE_INVALID = -310,
        CODE_INVITATION_BOUND = -311,
        CODE_WITHDRAW_NOT_FOUND = -320,
        CODE_WITHDRAW_LIMIT = -321,
        CODE_WITHDRAW_COIN_NOT_ENOUGH = -322,
    }
}
