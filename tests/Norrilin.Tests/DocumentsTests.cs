/*
 * Tests the Documents and My Downloads pages: paging and category filters on the server's list,
 * downloads with progress, open, remove, send-to-mail, failed downloads and offline use. Most
 * tests open the page through Phone.SignedIn and the menu, then act on rows by index, as in
 * DownloadCommand[1]. Each test checks the rendered text, the stored DocumentItemFileModel rows
 * and the files under LocalApplicationData/Documents. Connectivity is shared across tests, and
 * Dispose turns it back on after each one.
 */
using Autofac;
using Norrilin.Core;
using Norrilin.Core.Contracts.Repositories.Locals;
using Norrilin.Core.Model.Documents;
using Norrilin.Core.Pages.Documents;
using Norrilin.Stubs.Phone;
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Xunit;

namespace Norrilin.Tests
{
    /// <summary>
    /// xUnit creates one instance per test and calls Dispose after it.
    /// </summary>
    public class DocumentsTests : IDisposable
    {
        /// <summary>
        /// Casting to the stub's ConnectivityImplementation forces the connection on, so a test
        /// that went offline leaves the next one online.
        /// </summary>
        public void Dispose() => ((ConnectivityImplementation)CrossConnectivity.Current).SetConnected(true);

        /// <summary>
        /// Menu item 1 opens the Documents page.
        /// </summary>
        private static PhoneHost Documents()
        {
            var phone = Phone.SignedIn();
            phone.Screen.Do("menu");
            phone.Screen.Do("item MenuItems 1");
            return phone;
        }

        /// <summary>
        /// The language is picked before the press because the download uses the row's selected
        /// language.
        /// </summary>
        private static string Download(PhoneHost phone, int row, int language)
        {
            phone.Screen.Do($"pick LanguagePicker[{row}] {language}");
            return phone.Screen.Do($"press DownloadCommand[{row}]");
        }

        /// <summary>
        /// Returns the remote URL of every stored file row, sorted so checks do not depend on
        /// insertion order; Result blocks until the query finishes.
        /// </summary>
        private static List<string> StoredFiles() =>
            IoC.Container.Resolve<IAppSQLiteConnection>().Connection.Table<DocumentItemFileModel>().ToListAsync().Result
                .Select(x => x.Url).OrderBy(x => x).ToList();

        private static string DocumentsFolder() =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Documents");

        /// <summary>
        /// The last line of the log is the mail sent most recently.
        /// </summary>
        private static JsonElement LastMail() =>
            JsonDocument.Parse(File.ReadAllLines(Path.Combine(Phone.Outbox, "mails.jsonl")).Last()).RootElement;

        /// <summary>
        /// The first page holds 20 rows, Title[0] to Title[19]; Load more brings 24 and then hides
        /// its button. Category 3, Certificates, leaves four rows.
        /// </summary>
        [Fact]
        public void DocumentsFromHomePageBy20AndFilterByCategory()
        {
            var phone = Phone.SignedIn();

            var screen = phone.Screen.Do("press Documents");
            Assert.Contains("== Documents ==", screen);
            // Rows begin with no language selected, rendered as "-".
            Assert.Contains("picker LanguagePicker[0]: [0:English | 1:French | 2:German] selected: -", screen);
            Assert.Contains("label Title[19]: Shotcrete guide", screen);
            Assert.DoesNotContain("Title[20]", screen);

            screen = phone.Screen.Do("press LoadMoreCommand");
            Assert.Contains("label Title[23]: Dry-out schedules", screen);
            Assert.DoesNotContain("LoadMoreCommand", screen);

            Assert.Contains("picker SelectedCategory: [0:All documents | 1:Brochures | 2:Technical articles | 3:Certificates | 4:Installation] selected: All documents",
                phone.Screen.Do("press Filters"));
            phone.Screen.Do("pick SelectedCategory 3");
            screen = phone.Screen.Do("press SearchCommand");
            Assert.Contains("label Title[0]: Quality management certificate", screen);
            Assert.Contains("label Title[3]: Energy management certificate", screen);
            Assert.DoesNotContain("Title[4]", screen);
            Assert.DoesNotContain("Brochures", screen);
        }

        /// <summary>
        /// Row 1's values are subscribed before the download, so the recorded texts run DOWNLOAD,
        /// DOWNLOADING..., DOWNLOAD and progress ends at 1. Only row 1 then offers Open and Remove,
        /// and its single stored URL and single file are the Spanish PDF.
        /// </summary>
        [Fact]
        public void DownloadShowsProgressStoresTheFileAndOffersOpenAndRemove()
        {
            var phone = Documents();
            var row = ((DocumentsViewModel)Screen.CurrentPage.BindingContext).ListItems[1];
            var texts = new List<string>();
            var progress = new List<double>();
            row.DownloadButtonText.Subscribe(texts.Add);
            row.Progress.Subscribe(progress.Add);

            var screen = Download(phone, 1, 1);

            Assert.Equal(new[] { "DOWNLOAD", "DOWNLOADING...", "DOWNLOAD" }, texts);
            Assert.Equal(1, progress.Last());
            Assert.Contains("picker LanguagePicker[1]: [0:English | 1:Spanish] selected: Spanish", screen);
            Assert.Contains("button OpenCommand[1]: Open", screen);
            Assert.Contains("button RemoveCommand[1]: Remove", screen);
            Assert.DoesNotContain("OpenCommand[0]", screen);
            Assert.Equal(new[] { "https://docs.example/documents/2-demo-bricks-catalogue-es.pdf" }, StoredFiles());
            Assert.StartsWith("%PDF", File.ReadAllText(Directory.GetFiles(DocumentsFolder()).Single()));
        }

        [Fact]
        public void OpenShowsTheStoredFile()
        {
            var phone = Documents();
            Download(phone, 0, 1);

            var screen = phone.Screen.Do("press OpenCommand[0]");

            Assert.Contains("== Demo castables overview ==", screen);
            // "document DocumentViewer: " is 25 characters, so Substring(25) leaves the path the
            // viewer shows.
            var path = screen.Split('\n').Single(l => l.StartsWith("document DocumentViewer: ")).Substring(25);
            Assert.Equal(Directory.GetFiles(DocumentsFolder()).Single(), path);
            Assert.Contains("Language: French", File.ReadAllText(path));
        }

        /// <summary>
        /// Reopening the page loads the list again, and the row whose French file is stored returns
        /// with French selected and Open shown.
        /// </summary>
        [Fact]
        public void ListsFromTheServerShowWhatIsStored()
        {
            var phone = Documents();
            Download(phone, 2, 1);
            phone.Screen.Do("menu");

            var screen = phone.Screen.Do("item MenuItems 1");

            Assert.Contains("picker LanguagePicker[2]: [0:English | 1:French] selected: French", screen);
            Assert.Contains("button OpenCommand[2]: Open", screen);
            Assert.DoesNotContain("OpenCommand[1]", screen);
        }

        /// <summary>
        /// The mail carries the remote URL of the chosen language, not a local path.
        /// </summary>
        [Fact]
        public void SendToMailPostsTheTitleAndTheRemoteUrl()
        {
            var phone = Documents();
            phone.Screen.Do("pick LanguagePicker[0] 0");

            var screen = phone.Screen.Do("press SendToMailCommand[0]");

            Assert.Contains($"[alert] Document sent successfully: The document \"Demo castables overview\" has been sent to {Phone.Email}. (OK)", screen);
            var mail = LastMail();
            Assert.Equal("Demo castables overview", mail.GetProperty("title").GetString());
            Assert.Equal("https://docs.example/documents/1-demo-castables-overview-en.pdf", mail.GetProperty("file").GetString());
        }

        /// <summary>
        /// With no language picked the alert is "No file found"; row 11, whose download also fails,
        /// gives the same text titled "Error".
        /// </summary>
        [Fact]
        public void SendToMailErrors()
        {
            var phone = Documents();

            Assert.Contains("[alert] No file found: We could not find requested file. Please contact us! (OK)", phone.Screen.Do("press SendToMailCommand[0]"));
            phone.Screen.Do("pick LanguagePicker[11] 1");
            Assert.Contains("[alert] Error: We could not find requested file. Please contact us! (OK)", phone.Screen.Do("press SendToMailCommand[11]"));
        }

        /// <summary>
        /// Answering no keeps the file and its Open button; yes deletes both the stored row and the
        /// file on disk.
        /// </summary>
        [Fact]
        public void RemoveAsksThenDeletesTheFileAndTheStoredLanguage()
        {
            var phone = Documents();
            Download(phone, 3, 0);

            Assert.Contains("[confirm] Delete document: Are you sure that you want to delete Drying out a new lining? (yes: Yes / no: No)",
                phone.Screen.Do("press RemoveCommand[3]"));
            Assert.Contains("button OpenCommand[3]: Open", phone.Screen.Do("no"));
            phone.Screen.Do("press RemoveCommand[3]");
            var screen = phone.Screen.Do("yes");

            Assert.DoesNotContain("OpenCommand[3]", screen);
            Assert.Empty(StoredFiles());
            Assert.Empty(Directory.GetFiles(DocumentsFolder()));
        }

        /// <summary>
        /// Open and Remove follow the selected language: one that was not downloaded hides them,
        /// switching back shows them.
        /// </summary>
        [Fact]
        public void ADocumentWithoutTheChosenLanguageOffersNoOpenOrRemove()
        {
            var phone = Documents();
            Download(phone, 4, 0);

            Assert.DoesNotContain("OpenCommand[4]", phone.Screen.Do("pick LanguagePicker[4] 2"));
            Assert.Contains("button RemoveCommand[4]: Remove", phone.Screen.Do("pick LanguagePicker[4] 0"));
        }

        /// <summary>
        /// The failed download puts the button text back and stores no row.
        /// </summary>
        [Fact]
        public void AFailedDownloadShowsItsErrorAndStoresNothing()
        {
            var phone = Documents();

            var screen = Download(phone, 11, 1);

            Assert.Contains("[alert] Error: The document could not be downloaded. Please try again later. (OK)", screen);
            Assert.Contains("button DownloadCommand[11]: DOWNLOAD", screen);
            Assert.DoesNotContain("OpenCommand[11]", screen);
            Assert.Empty(StoredFiles());
        }

        /// <summary>
        /// Offline, Load more adds no row 20, downloading fails and mailing shows the network
        /// error; the folder may not exist, hence the two-part check.
        /// </summary>
        [Fact]
        public void OfflineAnOpenDocumentsPageLoadsDownloadsAndMailsNothing()
        {
            var phone = Documents();
            phone.Screen.Do("offline");

            var screen = phone.Screen.Do("press LoadMoreCommand");
            Assert.DoesNotContain("Title[20]", screen);
            Assert.Contains("[alert] Error: The document could not be downloaded. Please try again later. (OK)", Download(phone, 0, 0));
            phone.Screen.Do("pick LanguagePicker[1] 0");
            Assert.Contains("[alert] Error: Network is unreachable (OK)", phone.Screen.Do("press SendToMailCommand[1]"));
            Assert.Empty(StoredFiles());
            Assert.False(Directory.Exists(DocumentsFolder()) && Directory.GetFiles(DocumentsFolder()).Any());
        }

        /// <summary>
        /// Stores four files, English and French of row 0 and English and Spanish of row 1, then
        /// opens My Downloads (menu item 0) offline.
        /// </summary>
        private static PhoneHost MyDownloadsOfflineWithTwoDocuments()
        {
            var phone = Documents();
            Download(phone, 0, 0);
            Download(phone, 0, 1);
            Download(phone, 1, 0);
            Download(phone, 1, 1);
            phone.Screen.Do("offline");
            phone.Screen.Do("menu");
            phone.Screen.Do("item MenuItems 0");
            return phone;
        }

        /// <summary>
        /// Typing "demo" suggests both titles, and choosing suggestion 1 leaves only the bricks
        /// catalogue. Type 2 matches neither document, while type 1 lists the bricks catalogue as
        /// row 1.
        /// </summary>
        [Fact]
        public void MyDownloadsOfflineListsTheStoredDocumentsFilteredByTitleAndType()
        {
            var phone = MyDownloadsOfflineWithTwoDocuments();

            var screen = phone.Screen.Render();
            Assert.Contains("== My Downloads ==", screen);
            Assert.Contains("picker LanguagePicker[0]: [0:English | 1:French] selected: English", screen);
            Assert.Contains("picker LanguagePicker[1]: [0:English | 1:Spanish] selected: English", screen);
            Assert.DoesNotContain("[2]", screen);

            phone.Screen.Do("press Filters");
            screen = phone.Screen.Do("type SearchTitle demo");
            Assert.Contains("text: Demo castables overview", screen);
            Assert.Contains("text: Demo bricks catalogue", screen);
            phone.Screen.Do("item _suggestions 1");
            screen = phone.Screen.Do("press SearchCommand");
            Assert.Contains("label Title[0]: Demo bricks catalogue", screen);
            Assert.DoesNotContain("[1]", screen);

            phone.Screen.Do("press Filters");
            phone.Screen.Do("type SearchTitle ");
            phone.Screen.Do("pick SelectedDocumentType 2");
            Assert.Contains("No results found", phone.Screen.Do("press SearchCommand"));
            phone.Screen.Do("press Filters");
            phone.Screen.Do("pick SelectedDocumentType 1");
            Assert.Contains("label Title[1]: Demo bricks catalogue", phone.Screen.Do("press SearchCommand"));
        }

        /// <summary>
        /// Removing row 0's selected English keeps the row with French only, and removing French
        /// drops it, leaving the bricks catalogue's two files. Back online, the re-downloaded
        /// French shows Open only while selected, My Downloads lists it after the bricks catalogue,
        /// and three files are stored.
        /// </summary>
        [Fact]
        public void RemovingOneOfTwoLanguagesKeepsTheRowAndTheLastRemovesIt()
        {
            var phone = MyDownloadsOfflineWithTwoDocuments();

            phone.Screen.Do("press RemoveCommand[0]");
            var screen = phone.Screen.Do("yes");
            Assert.Contains("picker LanguagePicker[0]: [0:French] selected: French", screen);
            Assert.Contains("label Title[1]: Demo bricks catalogue", screen);

            phone.Screen.Do("press RemoveCommand[0]");
            screen = phone.Screen.Do("yes");
            Assert.Contains("label Title[0]: Demo bricks catalogue", screen);
            Assert.DoesNotContain("[1]", screen);
            Assert.Equal(2, StoredFiles().Count);
            Assert.Equal(2, Directory.GetFiles(DocumentsFolder()).Length);

            phone.Screen.Do("online");
            phone.Screen.Do("menu");
            phone.Screen.Do("item MenuItems 1");
            Assert.Contains("button OpenCommand[0]: Open", Download(phone, 0, 1));
            Assert.DoesNotContain("OpenCommand[0]", phone.Screen.Do("pick LanguagePicker[0] 0"));
            phone.Screen.Do("menu");
            Assert.Contains("picker LanguagePicker[1]: [0:French] selected: French", phone.Screen.Do("item MenuItems 0"));
            Assert.Equal(3, StoredFiles().Count);
        }

        /// <summary>
        /// GC.KeepAlive keeps the first My Downloads page's binding context reachable while a newer
        /// My Downloads page removes the file, and the newer page must still show no rows
        /// afterwards.
        /// </summary>
        [Fact]
        public void RemovingInMyDownloadsLeavesAnEarlierMyDownloadsPageAlone()
        {
            var phone = Phone.SignedIn();
            phone.Screen.Do("press My Downloads");
            var earlier = Screen.CurrentPage.BindingContext;
            phone.Screen.Do("menu");
            phone.Screen.Do("item MenuItems 1");
            Download(phone, 0, 0);
            phone.Screen.Do("menu");
            phone.Screen.Do("item MenuItems 0");
            phone.Screen.Do("press RemoveCommand[0]");

            Assert.DoesNotContain("Title[0]", phone.Screen.Do("yes"));
            GC.KeepAlive(earlier);
        }
    }
}
