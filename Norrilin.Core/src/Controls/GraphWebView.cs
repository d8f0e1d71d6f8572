/*
 * Extends WebView with a capture handshake carried by three events. Capture asks handlers to take
 * a capture, and CaptureSuccess or CaptureFailed reports the outcome with a file location or an
 * error message. Each method raises nothing when no handler is attached.
 */
using System;
using Xamarin.Forms;

namespace Norrilin.Core.Controls
{
    public class GraphWebView : WebView
    {
        public event EventHandler CaptureWebViewHandler;
        public event EventHandler CaptureWebViewSuccessHandler;
        public event EventHandler CaptureWebViewFailedHandler;

        public GraphWebView()
        {
        }

        public void Capture() {
            if (CaptureWebViewHandler != null) {
                CaptureWebViewHandler( this, EventArgs.Empty );
            }
        }

        /// <summary>
        /// Handlers must cast the EventArgs to CaptureSuccessArgs to read Location.
        /// </summary>
        public void CaptureSuccess(string fileLocation) {
            if (CaptureWebViewSuccessHandler != null) {
                CaptureWebViewSuccessHandler( this, new CaptureSuccessArgs() { Location = fileLocation } );
            }
        }

        public void CaptureFailed(string errorMessage) {
            if (CaptureWebViewFailedHandler != null) {
                CaptureWebViewFailedHandler( this, new CaptureFailedArgs() { Error = errorMessage } );
            }
        }
    }

    public class CaptureSuccessArgs : EventArgs
    {
        public string Location { get; set; }
    }

    public class CaptureFailedArgs : EventArgs
    {
        public string Error { get; set; }
    }
}
