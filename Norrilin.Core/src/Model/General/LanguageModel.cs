/*
 * Holds a language's numeric identifier and its display title.
 */
namespace Norrilin.Core.Model.General
{
    public class LanguageModel
    {
        public int Id { get; set; }

        public string Title { get; set; }
    }
}
