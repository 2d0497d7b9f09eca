/*
 * Gives an image button a press animation: each press scales it to 85% and fades it to 75% opacity
 * over 100 ms with a cubic ease-out, then a continuation restores scale and opacity with a cubic
 * ease-in.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Luxmeter.Controls
{
	public class AnimatedImageButton : ImageButton
	{
		#region Fields

		private const uint duration = 100;

		#endregion

		#region Constructor

		public AnimatedImageButton()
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
				this.FadeTo(0.75, duration, Easing.CubicOut)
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
