/*
 * Tests the local repository for document items against real storage. A document with one PDF
 * entry per language is written together with its children, read back, edited and deleted. Plain
 * rows are then paged and filtered through queries that take their values as arguments.
 */
using Norrilin.Core.Model.Documents;
using Norrilin.Core.Repositories.Locals;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;
using static Norrilin.Core.Utility.Enums;

namespace Norrilin.Tests
{
    public class StorageTests
    {
        public StorageTests()
        {
            // Each test instance gets a new, uniquely named temp folder as XDG_DATA_HOME, and
            // xUnit builds one instance per test. Storage kept under that location therefore
            // starts empty for every test.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "norrilin-storage-" + Guid.NewGuid().ToString("N")));
        }

        [Fact]
        public async Task ADocumentWithItsLanguagesIsStoredAndReadWithThemAndWritesDeleteNoLanguageRow()
        {
            var connection = new AppSqLiteConnection();
            var repository = new BaseLocalRepository<DocumentItemModel, Guid>(connection);
            var document = new DocumentItemModel { DocumentId = 7, Title = "Castables", StoredDocumentType = StoredDocumentType.PublicDocument };
            document.AddLocalPdf(new DocumentItemFileModel { LanguageCode = "en", Language = "English", Url = "https://docs.example/7-en.pdf" });
            document.AddLocalPdf(new DocumentItemFileModel { LanguageCode = "fr", Language = "French", Url = "https://docs.example/7-fr.pdf" });

            await repository.InsertOrUpdateWithChildrenAsync(document);
            // The read comes after RefreshConnection, so the checks cover data that is still there
            // after the refresh.
            connection.RefreshConnection();
            var stored = await repository.GetWithChildrenAsync(document.Id);

            Assert.Equal("Castables", stored.Title);
            // The checks do not depend on the order in which children are stored, so the codes are
            // sorted before comparing.
            Assert.Equal(new[] { "en", "fr" }, stored.LocalPdfs.Select(x => x.LanguageCode).OrderBy(x => x));
            Assert.Equal("https://docs.example/7-fr.pdf", stored.GetLocalPdfFromLanguageCode("fr").Url);

            stored.DeleteLocalPdf(stored.GetLocalPdfFromLanguageCode("fr"));
            await repository.UpdateWithChildrenAsync(stored);
            Assert.Equal(new[] { "en" }, (await repository.GetWithChildrenAsync(document.Id)).LocalPdfs.Select(x => x.LanguageCode));
            // Removing French unlinks it from the document but keeps its row. The document then
            // lists only English, yet the file table still holds two rows.
            Assert.Equal(2, await connection.Connection.Table<DocumentItemFileModel>().CountAsync());

            Assert.True(await repository.DeleteAllAsync(new[] { stored }));
            Assert.Empty(await repository.GetAllAsync());
            // Deleting the document leaves both of its file rows in place too.
            Assert.Equal(2, await connection.Connection.Table<DocumentItemFileModel>().CountAsync());
        }

        [Fact]
        public async Task QueryPagesAndFiltersWithParameters()
        {
            var repository = new BaseLocalRepository<DocumentItemModel, Guid>(new AppSqLiteConnection());
            for (var i = 1; i <= 5; i++)
                await repository.InsertAsync(new DocumentItemModel { DocumentId = i, Title = $"Doc {i}", StoredDocumentType = StoredDocumentType.PublicDocument });

            // All five titles match the pattern, and the last two arguments page the result down
            // to two rows.
            var second = await repository.QueryAsync("Title LIKE @1", new object[] { "Doc%" }, 2, 2);
            // The quoted text is passed as a value, so it is compared literally with Title and no
            // row matches.
            var none = await repository.QueryAsync("Title = ?", new object[] { "x' OR '1'='1" }, 0, 0);

            Assert.Equal(2, second.Count());
            Assert.Empty(none);
        }
    }
}
