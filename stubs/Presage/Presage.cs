// Stand-in for the Presage ad SDK: the game's end screens only import the Presage namespace (no member is called).
namespace Presage
{
    public static class PresageSdk
    {
    }
}
