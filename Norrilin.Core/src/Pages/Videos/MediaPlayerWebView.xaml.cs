/*
 * Shows one YouTube or Vimeo video inside an embedded web view by building a small HTML page
 * around an iframe. The URL and title arrive through the constructor. The video is loaded only in
 * OnAppearing, each time the page appears. ParseVideoUrl reduces the URL to a provider name and a
 * video id. GetVideoHtml turns that pair into an iframe sized to the page's current width and
 * height, or to the whole view while the page has no size yet. The page's base URL comes from the
 * service registered in the container.
 */
using Autofac;
using Norrilin.Core.Services;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Norrilin.Core.Pages.Videos
{
    [XamlCompilation(XamlCompilationOptions.Skip)]
    public partial class MediaPlayerWebView : ContentPage
    {
        private readonly string _videoUrl;

        public MediaPlayerWebView(string videoUrl, string title)
        {
            Title = title;
            _videoUrl = videoUrl;
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The plain URL is replaced on the next statement by the generated HTML, which is what
            // the web view ends up loading.
            webView.Source = _videoUrl;
            webView.Source = new HtmlWebViewSource()
            {
                BaseUrl = IoC.Container.Resolve<IBaseUrlService>().Get(),
                Html = GetVideoHtml(_videoUrl,
                                    Width > 0 ? Width.ToString(CultureInfo.InvariantCulture) : "100%",
                                    Height > 0 ? Height.ToString(CultureInfo.InvariantCulture) : "100%")
            };
        }

        private List<string> ParseVideoUrl(string url)
        {
            // Group 3 holds the host, such as "youtube.com", "youtu.be" or "vimeo.com", and group
            // 6 holds the id. The pattern is not anchored, so the first match anywhere in the
            // string is used.
            var regex = "(http:|https:|)\\/\\/(player.|www.)?(vimeo\\.com|youtu(be\\.com|\\.be|be\\.googleapis\\.com))\\/(video\\/|embed\\/|watch\\?v=|v\\/)?([A-Za-z0-9._%-]*)(\\&\\S+)?";
            var match = Regex.Match(url, regex);

            // A failed match still reports all of its groups, with empty values, so it falls
            // through both host checks to null.
            if (match != null && match.Groups.Count >= 7)
            {
                // Youtube
                if (match.Groups[3].Value.Contains("youtu"))
                {
                    return new List<string>
                    {
                        "youtube",
                        match.Groups[6].Value
                    };
                }
                if (match.Groups[3].Value.Contains("vimeo"))
                {
                    return new List<string>
                    {
                        "vimeo",
                        match.Groups[6].Value
                    };
                }
                return null;
            }
            return null;
        }

        /// <summary>
        /// Returns an empty string when the URL is not recognised, so the web view shows nothing.
        /// </summary>
        private string GetVideoHtml(string url, string width, string height)
        {
            var parsedData = ParseVideoUrl(url);
            var src = "";

            if (parsedData != null) 
            {
                if (parsedData[0] == "youtube") 
                {
                    src = $"https://www.youtube.com/embed/{ parsedData[1] }";
                } 
                else if (parsedData[0] == "vimeo") 
                {
                    src = $"https://player.vimeo.com/video/{ parsedData[1] }";
                }
                // The width and height strings are written unchanged into the iframe attributes.
                return $"<html><body style=\"background-color: #000; margin: 0; padding: 0;\"><iframe frameBorder=\"0\" scrolling=\"no\" width=\"{ width }\" height=\"{ height }\" src=\"{ src }\" webkitallowfullscreen mozallowfullscreen allowfullscreen></iframe></body></html>";
            }
            return "";
        }
    }
}
