/*
 * Bindable holder for a chromaticity point given as two coordinate pairs, x/y and u/v, each
 * nullable and unset by default; the setters go through SetProperty, so bound views update when a
 * value changes.
 */
using Prism.Mvvm;

namespace Luxmeter.Models
{
	public class PlanckianLocusModel : BindableBase, IPhotometry
	{
		#region Properties

		private double? _xValue;
		public double? XValue
		{
			get => _xValue;
			set => SetProperty(ref _xValue, value);
		}

		private double? _yValue;
		public double? YValue
		{
			get => _yValue;
			set => SetProperty(ref _yValue, value);
		}

		private double? _uValue;
		public double? UValue
		{
			get => _uValue;
			set => SetProperty(ref _uValue, value);
		}

		private double? _vValue;
		public double? VValue
		{
			get => _vValue;
			set => SetProperty(ref _vValue, value);
		}

		#endregion

	}
}
