/*
 * A page that shows a stored document, assigning the constructor's file path to DocumentViewer.Uri
 * each time the page appears.
 */
using Xamarin.Forms;

namespace Norrilin.Core.Pages.Documents
{
	public partial class DocumentPreviewView : ContentPage
	{
        private readonly string _filePath;

		public DocumentPreviewView (string filePath, string title)
		{
			InitializeComponent ();

            Title = title;
            _filePath = filePath;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            DocumentViewer.Uri = _filePath;
        }
    }
}
