// Stand-in for the anti-cheat library's CodeStage.AntiCheat.Storage namespace, which two game files import; the game reaches ObscuredPrefs through CodeStage.AntiCheat.ObscuredTypes, so the namespace holds nothing the game uses.
namespace CodeStage.AntiCheat.Storage
{
    internal static class StorageNamespace
    {
    }
}
