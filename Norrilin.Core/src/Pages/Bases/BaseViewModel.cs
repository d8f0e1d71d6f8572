/*
 * Gives derived view models a cancellation token, a bindable no-results state and a screen title
 * for analytics. InitializeAsync records the screen view and then starts OnInitializedAsync on the
 * thread pool without waiting, so subclasses do their loading in that override. Dispose cancels
 * the token before disposing its source.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using Norrilin.Core.Services.Data;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;

namespace Norrilin.Core.Pages.Bases
{
    public abstract class BaseViewModel : IDisposable
    {
        protected const string DEFAULT_NO_RESULTS_MESSAGE = "No results found. Please refine your search!";

        public IReactiveProperty<string> AnalyticsTitle { get; }
        public IReactiveProperty<bool> NoResultsVisible { get; }
        public IReactiveProperty<string> NoResultsViewMessage { get; }

        public CancellationTokenSource CancellationTokenSource { get; }
        public CancellationToken CancellationToken { get; }

        public BaseViewModel()
        {
            CancellationTokenSource = new CancellationTokenSource();
            CancellationToken = CancellationTokenSource.Token;

            NoResultsVisible = new ReactiveProperty<bool>(false, ReactivePropertyMode.Default);
            NoResultsViewMessage = new ReactiveProperty<string>(DEFAULT_NO_RESULTS_MESSAGE, ReactivePropertyMode.Default);
            AnalyticsTitle = new ReactiveProperty<string>();
        }

        /// <summary>
        /// AnalyticsTitle must be set before this call, since its current value is what gets
        /// tracked. The method returns before the initialization task finishes.
        /// </summary>
        public void InitializeAsync()
        {
            IoC.Container.Resolve<IAnalyticsDataService>().TrackScreen(AnalyticsTitle.Value);

            Task.Run(async () =>
            {
                await OnInitializedAsync();
            });
        }

        public virtual Task OnInitializedAsync()
        {
            return Task.FromResult(0);
        }

        public virtual void Dispose()
        {
            NoResultsVisible?.Dispose();
            NoResultsViewMessage?.Dispose();
            AnalyticsTitle?.Dispose();
            // Cancelling first lets any work still holding CancellationToken see the cancellation
            // before the source is disposed.
            CancellationTokenSource.Cancel();
            CancellationTokenSource.Dispose();
        }
    }
}
