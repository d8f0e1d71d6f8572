/*
 * Adds Title and Topic, copied once from the source item, to the base document row view model.
 * Download, open, mail, removal and disposal behaviour all come from
 * DocumentBaseListItemViewModel.
 */
using Acr.UserDialogs;
using Norrilin.Core.Model.Documents;
using Norrilin.Core.Services;
using Norrilin.Core.Services.Documents;
using System;

namespace Norrilin.Core.Pages.Documents
{
    public class DocumentsListItemViewModel : DocumentBaseListItemViewModel, IDisposable
    {
        public string Title { get; }
        public string Topic { get; }
        
        /// <summary>
        /// shouldRemoveCellOnFileRemove defaults to false, and DocumentsViewModel relies on that
        /// default. Its rows therefore keep their languages after a local file is deleted.
        /// </summary>
        public DocumentsListItemViewModel(DocumentItemModel source, IDocumentsService documentsService , IUserDialogs dialogsService, INavigationService navigationService, bool shouldRemoveCellOnFileRemove = false)
            : base(source, documentsService , dialogsService, navigationService, shouldRemoveCellOnFileRemove)
        {
            Title = source.Title;
            Topic = source.Topic;
        }

        public override void Dispose()
        {
            base.Dispose();
        }
    }
}
