/*
 * Turns a reselected tab into an app-wide TabReselectedEvent, but only when that tab is a
 * MainPage. NotifyTabReselected raises OnTabReselected with the current page, and the
 * constructor's handler publishes through the injected aggregator.
 */
using Prism.AppModel;
using Prism.Events;
using Prism.Navigation;
using System;
using Xamarin.Forms;
using DalriRa.Controls;
using DalriRa.Events;

namespace DalriRa.Views
{
    public partial class MainTabbedPage : CustomTabbedPage, INavigatedAware
    {
        private IEventAggregator _eventAggregator;

        public MainTabbedPage(IEventAggregator eventAggregator)
        {
            InitializeComponent();
            OnTabReselected += MainPage_OnTabReselected;
            _eventAggregator = eventAggregator;
        }

        private void MainPage_OnTabReselected(Page curPage)
        {
            // Other page types raise OnTabReselected but publish nothing.
            if (curPage is MainPage)
                _eventAggregator.GetEvent<TabReselectedEvent>().Publish();
        }

        public event Action<Page> OnTabReselected;

        public void NotifyTabReselected()
        {
            // With no subscribers, the null-conditional makes this a no-op.
            OnTabReselected?.Invoke(CurrentPage);
        }

        #region INavigatedAware
        public void OnNavigatedFrom(INavigationParameters parameters)
        { }

        public void OnNavigatedTo(INavigationParameters parameters)
        { }
        #endregion
    }
}
