/*
 * Bindable holder for one measurement's illuminance, CCT and RA values; each is null until set,
 * and setting raises property-changed only when the value actually differs.
 */
using Prism.Mvvm;

namespace Luxmeter.Models
{
	public class IlluminanceModel : BindableBase, IPhotometry
	{
		#region Properties

		private double? _illuminance;
		public double? Illuminance
		{
			get => _illuminance;
			set => SetProperty(ref _illuminance, value);
		}

		private double? _cct;
		public double? CCT
		{
			get => _cct;
			set => SetProperty(ref _cct, value);
		}

		private double? _ra;
		public double? RA
		{
			get => _ra;
			set => SetProperty(ref _ra, value);
		}

		#endregion

	}
}
