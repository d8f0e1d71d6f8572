/*
 * The filters of the downloaded documents: a part of the title and a StoredDocumentType name, each
 * empty or null for no filter.
 */
namespace Norrilin.Core.Model.Documents
{
    public class DocumentSearchDtoModel
    {
        public string SearchTitle { get; set; }

        public string DocumentType { get; set; }
    }
}
