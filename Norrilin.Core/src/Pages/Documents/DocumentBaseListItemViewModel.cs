/*
 * A view model for one document row. It builds the language list from the item's remote PDFs, or
 * from its locally stored PDFs if there are none, and tracks the selected language and whether a
 * local copy exists for it. It runs the download, open, mail and delete actions through the
 * documents service. Downloads report progress and completion as MessagingCenter messages keyed by
 * the document id. The constructor subscribes to those keys, so every live instance for that id
 * updates, not only the one that started the download. Dispose detaches these subscriptions and
 * the command subscriptions.
 */
using Acr.UserDialogs;
using Autofac;
using Norrilin.Core.Extensions;
using Norrilin.Core.Model.Bases;
using Norrilin.Core.Model.Documents;
using Norrilin.Core.Model.Messages;
using Norrilin.Core.Model.Products;
using Norrilin.Core.Services;
using Norrilin.Core.Services.Data;
using Norrilin.Core.Services.Documents;
using Reactive.Bindings;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using Xamarin.Forms;

namespace Norrilin.Core.Pages.Documents
{
    public class DocumentBaseListItemViewModel : IDisposable
    {
        /// <summary>
        /// When true, deleting a file also removes that language from Languages and broadcasts a
        /// DeleteLocalFileMessage.
        /// </summary>
        private bool ShouldRemoveCellOnFileRemove = false;
        /// <summary>
        /// Kept so that Dispose can rebuild the same message keys that the constructor subscribed
        /// with.
        /// </summary>
        private readonly Guid _id;
        protected readonly DocumentItemModel Item;

        private readonly IDisposable _sendToMailSubscription;
        private readonly IDisposable _downloadSubscription;
        private readonly IDisposable _openSubscription;
        private readonly IDisposable _removeSubscription;

        protected INavigationService _navigationService;
        private readonly IDocumentsService _documentsService;
        private readonly IUserDialogs _dialogsService;

        public Guid ID => _id;
        public IReadOnlyReactiveProperty<string> Category { get; }
        public IReactiveProperty<double> Progress { get; }

        public IReactiveProperty<bool> IsDownloading { get; }

        public IReactiveProperty<bool> IsFileAvailable { get; }

        public IReactiveProperty<string> DownloadButtonText { get; }

        public IReactiveProperty<KeyValueDtoModel> SelectedLanguage { get; }

        public IReactiveProperty<int> SelectedLanguageIndex { get; }

        public ObservableCollection<KeyValueDtoModel> Languages { get; }

        public ReactiveCommand SendToMailCommand { get; }
        public ReactiveCommand DownloadCommand { get; }

        public ReactiveCommand OpenCommand { get; }

        public ReactiveCommand RemoveCommand { get; }


        public DocumentBaseListItemViewModel(DocumentItemModel source, IDocumentsService documentsService , IUserDialogs dialogsService ,
            INavigationService navigationService, bool shouldRemoveCellOnFileRemove = false)
        {
            ShouldRemoveCellOnFileRemove = shouldRemoveCellOnFileRemove;
            Item = source;
            _id = source.Id;

            _navigationService = navigationService;
            _documentsService = documentsService;
            _dialogsService = dialogsService;

            // Remote PDFs take priority over local ones. If neither has entries, Languages stays
            // null, and SetSelections checks for that.
            if (Item.Pdfs != null && Item.Pdfs.Count > 0)
            {
                Languages = Item.Pdfs.Select(x => new KeyValueDtoModel { Key = x.LanguageCode, Title = x.Language })
                                     .ToObservableCollection();
            }
            else if (Item.LocalPdfs != null && Item.LocalPdfs.Count() > 0)
            {
                Languages = Item.LocalPdfs.Select(x => new KeyValueDtoModel { Key = x.LanguageCode, Title = x.Language })
                                     .ToObservableCollection();
            }

            Category = new ReactiveProperty<string>(source.Category);
            Progress = new ReactiveProperty<double>(0);
            IsDownloading = new ReactiveProperty<bool>();
            DownloadButtonText = new ReactiveProperty<string>("DOWNLOAD");
            IsFileAvailable = new ReactiveProperty<bool>();
            SelectedLanguage = new ReactiveProperty<KeyValueDtoModel>();
            SelectedLanguageIndex = new ReactiveProperty<int>();

            // SetSelections runs before the PropertyChanged handler is attached, so the initial
            // selection does not call FetchLocalFile and sets IsFileAvailable itself.
            SetSelections();

            SelectedLanguage.PropertyChanged += SelectedLanguage_PropertyChanged;

            // The key is the DownloadProgress prefix followed by the id. DownloadExecute sends
            // with this exact format, and Dispose unsubscribes with it.
            MessagingCenter.Subscribe<DownloadMessage, float>(this, $"{DownloadMessage.DownloadProgress}{source.Id.ToString()}",
               DownloadProgress_Changed);
            MessagingCenter.Subscribe<DownloadMessage, BaseResponseModel<string>>(this, $"{DownloadMessage.DownloadCompleted}{source.Id.ToString()}",
               DownloadComplete_Changed);

            SendToMailCommand = new ReactiveCommand();
            _sendToMailSubscription = SendToMailCommand.Subscribe(SendToMailExecute);

            DownloadCommand = new ReactiveCommand();
            _downloadSubscription = DownloadCommand.Subscribe(DownloadExecute);

            OpenCommand = new ReactiveCommand();
            _openSubscription = OpenCommand.Subscribe(OpenExecute);

            RemoveCommand = new ReactiveCommand();
            _removeSubscription = RemoveCommand.Subscribe(RemoveExecute);
        }

        /// <summary>
        /// Preselects the language of the first local PDF and marks the file available. Languages
        /// must contain that language code, because First() throws when nothing matches.
        /// </summary>
        public void SetSelections()
        {
            if (Item.LocalPdfs != null && Item.LocalPdfs.Count() > 0 && Languages != null && Languages.Count() > 0)
            {
                SelectedLanguage.Value = Languages.Where(x => x.Key == Item.LocalPdfs.First().LanguageCode).First();
                IsFileAvailable.Value = true;
            }
        }

        /// <summary>
        /// arg is a progress fraction. For example, 0.4 shows "DOWNLOADING..." with Progress 0.4,
        /// and 1.0 switches the text back to "DOWNLOAD". IsDownloading is set true on every report
        /// and is cleared only by the completion message.
        /// </summary>
        private void DownloadProgress_Changed(object sender, float arg)
        {
            IsDownloading.Value = true;
            DownloadButtonText.Value = arg < 1 ? "DOWNLOADING..." : "DOWNLOAD";
            Progress.Value = arg;
        }

        /// <summary>
        /// The success and error checks are independent. IsFileAvailable is set only on success,
        /// and an alert appears whenever ErrorMessage is non-blank, whatever IsSuccess is.
        /// </summary>
        private void DownloadComplete_Changed(object sender, BaseResponseModel<string> arg)
        {
            IsDownloading.Value = false;
            DownloadButtonText.Value = "DOWNLOAD";

            if (arg.IsSuccess)
            {
                IsFileAvailable.Value = true;
            }

            if (!string.IsNullOrWhiteSpace(arg.ErrorMessage))
            {
                _dialogsService.Alert(arg.ErrorMessage, "Error", "OK");
            }
        }

        /// <summary>
        /// Any property change on SelectedLanguage, including a new Value, re-checks whether a
        /// local file exists for the chosen language.
        /// </summary>
        private void SelectedLanguage_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            FetchLocalFile();
        }

        /// <summary>
        /// Looks up the remote URL for the selected language, passing a null key when nothing is
        /// selected. It then mails the file through an IMailDocumentsService resolved from the
        /// container. The loading indicator is hidden on each path before any alert is shown.
        /// </summary>
        private async void SendToMailExecute()
        {
            _dialogsService.ShowLoading();

            var file = _documentsService.GetStoredDocumentRemoteUrl(Item, SelectedLanguage.Value?.Key);

            if (!string.IsNullOrWhiteSpace(file))
            {
                var mailService = IoC.Container.Resolve<IMailDocumentsService>();

                var cts = new CancellationTokenSource();
                var cancellationToken = cts.Token;

                var response = await mailService.SendMail(cancellationToken, new DocumentSendMailDtoModel
                {
                    Title = Item.Title,
                    File = file
                });

                _dialogsService.HideLoading();

                if (response.IsSuccess)
                {
                    _dialogsService.Alert(response.ErrorMessage, "Document sent successfully", "OK");
                }
                else
                {
                    _dialogsService.Alert(response.ErrorMessage, "Error", "OK");
                }
            }
            else
            {
                _dialogsService.HideLoading();
                _dialogsService.Alert("We could not find requested file. Please contact us!", "No file found", "OK");
            }
        }

        /// <summary>
        /// Sets the busy state at once. Service callbacks are relayed as MessagingCenter messages
        /// instead of updating properties directly, so the handlers subscribed in the constructor
        /// update this instance and any other one for the same id. Nothing happens when no language
        /// is selected.
        /// </summary>
        private async void DownloadExecute(object input)
        {
            if (SelectedLanguage.Value != null)
            {
                IsDownloading.Value = true;
                DownloadButtonText.Value = "DOWNLOADING...";
                await _documentsService.DownloadDocument(Item, SelectedLanguage.Value.Key,
                    progress =>
                    {
                        MessagingCenter.Send<DownloadMessage, float>(new DownloadMessage(), $"{DownloadMessage.DownloadProgress}{Item.Id.ToString()}", progress);
                    },
                    result =>
                    {
                        MessagingCenter.Send<DownloadMessage, BaseResponseModel<string>>(new DownloadMessage(), $"{DownloadMessage.DownloadCompleted}{Item.Id.ToString()}", result);
                    });
            }
        }

        /// <summary>
        /// Pushes the preview page only when the service returns a stored path for the selected
        /// language. A null path or a missing selection does nothing.
        /// </summary>
        private async void OpenExecute(object input)
        {
            if (SelectedLanguage.Value != null)
            {
                var filePath = _documentsService.GetStoredDocumentPath(Item, SelectedLanguage.Value.Key);

                if (filePath != null)
                {
                    await _navigationService.Push(new DocumentPreviewView(filePath, Item.Title), true);
                }
            }
        }

        /// <summary>
        /// Asks for confirmation first. Deletion proceeds only if the user confirms, the item has
        /// local PDFs and a language is selected.
        /// </summary>
        private async void RemoveExecute(object input)
        {
            var isConfirmed = await _dialogsService.ConfirmAsync($"Are you sure that you want to delete {Item.Title}?", "Delete document",
                "Yes", "No");

            if (isConfirmed && Item.LocalPdfs != null && Item.LocalPdfs.Count() > 0 && SelectedLanguage.Value != null)
            {
                await _documentsService.DeleteDocument(Item, SelectedLanguage.Value.Key,
                    (DocumentItemModel deletedDocument, string languageCode) =>
                    {
                        // Runs from the service's callback with the deleted document and language
                        // code. The availability flag is cleared whether or not the cell should be
                        // removed.
                        IsFileAvailable.Value = false;

                        if (ShouldRemoveCellOnFileRemove)
                        {
                            RemoveAvailableLanguage(languageCode);
                            // HasRemainingfiles is read from the document the service passes back.
                            // That document is also the message sender, sent under
                            // AppConstant.DeleteMessageID.
                            MessagingCenter.Send(new DeleteLocalFileMessage
                            {
                                FileLanguageCode = languageCode,
                                HasRemainingfiles = deletedDocument.LocalPdfs != null && deletedDocument.LocalPdfs.Count() > 0
                            }, Main.AppConstant.DeleteMessageID,
                            deletedDocument);
                        }
                    });
            }
        }

        /// <summary>
        /// Removes the matching entry and selects the first remaining language, if any. For
        /// example, with [en, de] and en deleted, Languages becomes [de] and de is selected. The
        /// PropertyChanged handler then re-runs FetchLocalFile. An unknown code changes nothing.
        /// </summary>
        private void RemoveAvailableLanguage(string languageCode)
        {
            var match = Languages.Where(x => x.Key == languageCode).FirstOrDefault();
            if (match != null)
            {
                Languages.Remove(match);
                if (Languages.Count() > 0)
                {
                    SelectedLanguage.Value = Languages.First();
                }
            }
        }

        /// <summary>
        /// Sets IsFileAvailable according to whether LocalPdfs has an entry with the selected
        /// language's code. A null LocalPdfs counts as no match, and a null selection leaves the
        /// flag unchanged.
        /// </summary>
        private void FetchLocalFile()
        {
            if (SelectedLanguage.Value != null)
            {
                var match = Item.LocalPdfs?.Where(x => x.LanguageCode == SelectedLanguage.Value.Key)
                                          .FirstOrDefault();

                if (match != null)
                {
                    IsFileAvailable.Value = true;
                }
                else
                {
                    IsFileAvailable.Value = false;
                }
            }
        }

        public virtual void Dispose()
        {
            Category?.Dispose();
            Progress?.Dispose();
            IsDownloading?.Dispose();
            IsFileAvailable?.Dispose();
            DownloadButtonText?.Dispose();
            // The handler is detached before SelectedLanguage itself is disposed.
            SelectedLanguage.PropertyChanged -= SelectedLanguage_PropertyChanged;
            SelectedLanguage?.Dispose();
            SelectedLanguageIndex?.Dispose();
            _sendToMailSubscription?.Dispose();
            _downloadSubscription?.Dispose();
            _openSubscription?.Dispose();
            _removeSubscription?.Dispose();
            // The keys are rebuilt from _id so that they match the constructor's subscriptions
            // exactly.
            MessagingCenter.Unsubscribe<DownloadMessage, float>(this,
               $"{DownloadMessage.DownloadProgress}{_id.ToString()}");
            MessagingCenter.Unsubscribe<DownloadMessage, BaseResponseModel<string>>(this,
               $"{DownloadMessage.DownloadCompleted}{_id.ToString()}");
        }
    }
}
