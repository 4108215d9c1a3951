/*
 * Declares a nullable window placement together with Reload and Save operations for it.
 */
namespace OrnamentWord.tool
{
    public interface IWindowSettings
    {
        WINDOWPLACEMENT? Placement { get; set; }
        void Reload();
        void Save();
    }
}
