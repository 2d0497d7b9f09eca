/*
 * Bindable base for selectable items, holding connection, selection, reading and report flags that
 * all start false and notify bindings when they change.
 */
using Prism.Commands;
using Prism.Mvvm;

namespace Luxmeter.Models
{
	public class SelectableBaseModel : BindableBase, ISelectable
	{
		#region Properties

		private bool _isDeviceConnected = false;
		public bool IsDeviceConnected
		{
			get => _isDeviceConnected;
			set => SetProperty(ref _isDeviceConnected, value);
		}

		private bool _isSelected = false;
		public bool IsSelected
        {
			get => _isSelected;
			set => SetProperty(ref _isSelected, value);
        }

		private bool _isReadingData = false;
		public bool IsReadingData
		{
			get => _isReadingData;
			set => SetProperty(ref _isReadingData, value);
		}

		private bool _isReportEnabled = false;
		public bool IsReportEnabled
        {
			get => _isReportEnabled;
			set => SetProperty(ref _isReportEnabled, value);
        }

		/// <summary>
		/// Both commands have protected setters and are not assigned here, so they stay null until
		/// a derived class sets them.
		/// </summary>
		public DelegateCommand ReportCommand { get; protected set; }

		public DelegateCommand StartCommand { get; protected set; }

		#endregion
	}
}
