/*
 * Keeps the list scrolled to its newest entry: the first non-null binding context is taken as the
 * model, its list is subscribed once, and each Add queues a scroll to the last item on the main
 * thread.
 */
using Luxmeter.Models;
using System.Collections.Specialized;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Luxmeter.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SensorDataPage : Grid
    {
        /// <summary>
        /// Set once, so a later binding context change neither replaces it nor subscribes again.
        /// </summary>
        private SensorDataListModel _vm;

        public SensorDataPage()
        {
            InitializeComponent();
        }      

        private void CollectionView_BindingContextChanged( object sender, System.EventArgs e )
        {
            if ( _vm == null && BindingContext != null )
            {
                _vm = BindingContext as SensorDataListModel;
                _vm.SensorDataList.CollectionChanged += SensorDataList_CollectionChanged;
            }
        }

        private void SensorDataList_CollectionChanged( object sender, NotifyCollectionChangedEventArgs e )
        {
            if ( e.Action == NotifyCollectionChangedAction.Add )
            {
                ScrollToTheBottom();
            }
        }

        private void ScrollToTheBottom()
        {
            Device.BeginInvokeOnMainThread( () =>
            {
                // Count - 1 is the last index; with 5 items it scrolls to index 4.
                scannerDataList.ScrollTo( _vm.SensorDataList.Count - 1, position: ScrollToPosition.MakeVisible, animate: true );
            } );
        }
    }
}
