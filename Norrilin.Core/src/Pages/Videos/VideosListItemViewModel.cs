/*
 * Wraps one video model as bindable read-only properties for a list row and turns a tap on that
 * row into navigation to a media player page. The constructor copies the model's values once into
 * reactive properties, so the row shows a snapshot taken at construction. Dispose releases the
 * properties, the command and the tap subscription.
 */
namespace Norrilin.Core.Pages.Videos
{
    using Norrilin.Core.Model.Videos;
    using Norrilin.Core.Services;
    using System;

    public class VideosListItemViewModel : IDisposable
    {
        private readonly IDisposable _tappedSubscription;

        /// <summary>
        /// Holds the source model; the properties above start from its values but are separate
        /// objects that are not linked back to it.
        /// </summary>
        protected readonly VideoItemModel Item;
        protected INavigationService NavigationService;

        public Reactive.Bindings.IReadOnlyReactiveProperty<string> Title { get; }
        public Reactive.Bindings.IReadOnlyReactiveProperty<string> Topic { get; }
        public Reactive.Bindings.IReadOnlyReactiveProperty<string> Category { get; }
        public Reactive.Bindings.IReadOnlyReactiveProperty<string> Language { get; }
        public Reactive.Bindings.IReadOnlyReactiveProperty<string> VideoUrl { get; }
        public Reactive.Bindings.IReadOnlyReactiveProperty<string> ThumbnailUrl { get; }
        public Reactive.Bindings.ReactiveCommand ItemTapped { get; }

        public VideosListItemViewModel(VideoItemModel source, INavigationService navigationService)
        {
            this.NavigationService = navigationService;
            this.Title = new Reactive.Bindings.ReactiveProperty<string>(source.Title);
            this.Topic = new Reactive.Bindings.ReactiveProperty<string>(source.Topic);
            this.Category = new Reactive.Bindings.ReactiveProperty<string>(source.Category);
            this.VideoUrl = new Reactive.Bindings.ReactiveProperty<string>(source.VideoUrl);
            this.ThumbnailUrl = new Reactive.Bindings.ReactiveProperty<string>(source.ThumbnailUrl);
            this.ItemTapped = new Reactive.Bindings.ReactiveCommand();

            // Title and VideoUrl are read when the tap happens, not when the row is built, so the
            // pushed MediaPlayerWebView gets whatever those properties hold at that moment.
            this._tappedSubscription = this.ItemTapped.Subscribe(x =>
            {
                this.NavigationService.Push(new MediaPlayerWebView(VideoUrl.Value, Title.Value), true);
            });

            this.Item = source;
        }

        #region IDisposable Support
        /// <summary>
        /// Virtual so subclasses can add their own cleanup; the null-conditional calls let Dispose
        /// skip any property that holds no object.
        /// </summary>
        public virtual void Dispose()
        {
            this.Title?.Dispose();
            this.Topic?.Dispose();
            this.Category?.Dispose();
            this.Language?.Dispose();
            this.VideoUrl?.Dispose();
            this.ThumbnailUrl?.Dispose();
            this.ItemTapped?.Dispose();
            this._tappedSubscription?.Dispose();
        }

        #endregion
    }
}
