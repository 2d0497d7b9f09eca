/*
 * Gives a button a press animation: each press shrinks it to 85% and fades it to half opacity over
 * 100 ms with a cubic ease-out, then a continuation restores full size and opacity over another
 * 100 ms.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Luxmeter.Controls
{
	public class AnimatedButton : Button
	{
		#region Fields

		private const uint duration = 100;

		#endregion

		#region Constructor

		public AnimatedButton()
		{
			Pressed += OnButtonPressed;
		}

		#endregion

		#region Methods

		private async void OnButtonPressed(object sender, EventArgs e)
		{
			await Task.WhenAll
			(
				this.ScaleTo(0.85, duration, Easing.CubicOut),
				this.FadeTo(0.5, duration, Easing.CubicOut)
			).ContinueWith(async t => await Revert());
		}

		private async Task Revert()
		{
			await Task.WhenAll
			(
				this.ScaleTo(1, duration, Easing.CubicIn),
				this.FadeTo(1, duration, Easing.CubicIn)
			);
		}

		#endregion
	}
}
