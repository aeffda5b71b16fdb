// Stand-in for the flash-animation runtime's FlCommon: shared names.
namespace MELVEFEN.Main
{
    public static class FlCommon
    {
        public const string RootName = "root";
    }
}
