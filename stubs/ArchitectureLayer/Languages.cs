// Stand-in for the kernel's languages layer: the manager of the language the DTM shows.
namespace ArchitectureLayer.Languages
{
    /// <summary>The languages manager: the id of the current language (a Windows LCID such as "1033").</summary>
    public interface ILanguagesManager
    {
        string GetCurrentLanguageId();
    }
}
