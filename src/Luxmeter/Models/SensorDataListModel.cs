/*
 * Bindable list of sensor readings that starts as an empty observable collection, so it is not
 * null after construction; replacing it raises a change notification.
 */
using Prism.Mvvm;
using System.Collections.ObjectModel;

namespace Luxmeter.Models
{
    public class SensorDataListModel : BindableBase, IPhotometry
    {
        private ObservableCollection<SensorDataModel> sensorDataList;
        public ObservableCollection<SensorDataModel> SensorDataList
        {
            get => sensorDataList;
            set => SetProperty(ref sensorDataList, value);
        }
        public SensorDataListModel()
        {
            SensorDataList = new ObservableCollection<SensorDataModel>();
        }
    }
}
