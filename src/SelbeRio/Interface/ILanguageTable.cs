/*
 * A table of the texts shown to the user in one language, by label.
 */
namespace SelbeRio.Interface
{
    public interface ILanguageTable
    {
        string getText(string label);
    }
}
