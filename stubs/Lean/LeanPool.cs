// Stand-in for Lean Pool: the game's files only import the Lean.Pool namespace (no pool is called).
namespace Lean.Pool
{
    public static class LeanPool
    {
    }
}
