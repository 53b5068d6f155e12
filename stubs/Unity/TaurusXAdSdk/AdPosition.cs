// Stand-in for the TaurusX ad SDK's API enums: only what the game names.
namespace TaurusXAdSdk.Api
{
    public enum AdPosition
    {
        Top,
    }
}
