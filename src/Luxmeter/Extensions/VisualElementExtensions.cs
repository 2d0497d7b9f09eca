/*
 * Animates color properties of views by interpolating from their current color to a target color.
 * Each public helper reads the property's present value, supplies a setter lambda and uses the
 * property name as the animation handle. It then hands off to ColorTo, which starts the animation
 * and returns at once, or to ColorToAsync, which returns a task that completes when the animation
 * finishes. Both default to a 250 ms length and linear easing.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Luxmeter.Extensions
{
	public static class VisualElementExtensions
	{
		public static void BackgroundColorTo(this VisualElement element, Color color, uint length = 250, Easing easing = null)
		{
			element.ColorTo(nameof(element.BackgroundColor), element.BackgroundColor, color, c => element.BackgroundColor = c, length, easing);
		}

		public static async Task BackgroundColorToAsync(this VisualElement element, Color color, uint length = 250, Easing easing = null)
		{
			await element.ColorToAsync(nameof(element.BackgroundColor), element.BackgroundColor, color, c => element.BackgroundColor = c, length, easing);
		}

		public static void TextColorTo(this Label label, Color color, uint length = 250, Easing easing = null)
		{
			label.ColorTo(nameof(label.TextColor), label.TextColor, color, c => label.TextColor = c, length, easing);
		}

		public static async Task TextColorToAsync(this Label label, Color color, uint length = 250, Easing easing = null)
		{
			await label.ColorToAsync(nameof(label.TextColor), label.TextColor, color, c => label.TextColor = c, length, easing);
		}

		public static void TextColorTo(this Button button, Color color, uint length = 250, Easing easing = null)
		{
			button.ColorTo(nameof(button.TextColor), button.TextColor, color, c => button.TextColor = c, length, easing);
		}

		public static async Task TextColorToAsync(this Button button, Color color, uint length = 250, Easing easing = null)
		{
			await button.ColorToAsync(nameof(button.TextColor), button.TextColor, color, c => button.TextColor = c, length, easing);
		}

		public static void BorderColorTo(this Button button, Color color, uint length = 250, Easing easing = null)
		{
			button.ColorTo(nameof(button.BorderColor), button.BorderColor, color, c => button.BorderColor = c, length, easing);
		}

		public static async Task BorderColorToAsync(this Button button, Color color, uint length = 250, Easing easing = null)
		{
			await button.ColorToAsync(nameof(button.BorderColor), button.BorderColor, color, c => button.BorderColor = c, length, easing);
		}

		/// <summary>
		/// Each RGBA channel is interpolated linearly, so with a from red of 0.2, a to red of 1.0
		/// and t = 0.5 the red channel becomes 0.6; the easing reshapes t before the callback sees
		/// it, and 16 is the frame interval in milliseconds.
		/// </summary>
		private static void ColorTo<TElement>(this TElement element, string propertyName, Color fromColor, Color toColor, Action<Color> setColor, uint length, Easing easing = null) where TElement: VisualElement
		{
			easing = easing ?? Easing.Linear;
			Animation animation = new Animation
			(
				t =>
				{
					var color = Color.FromRgba
						(
							fromColor.R + t * (toColor.R - fromColor.R),
							fromColor.G + t * (toColor.G - fromColor.G),
							fromColor.B + t * (toColor.B - fromColor.B),
							fromColor.A + t * (toColor.A - fromColor.A)
						);
					setColor.Invoke(color);
				}
			);
			// Starting an animation under the same name on the same element aborts the one already
			// running, so a second BackgroundColorTo on a view replaces the first rather than
			// overlapping it.
			element.Animate(propertyName, animation, 16, length, easing);
		}

		public static Task ColorToAsync<TElement>(this TElement element, string propertyName, Color fromColor, Color toColor, Action<Color> setColor, uint length, Easing easing = null) where TElement : VisualElement
		{
			easing = easing ?? Easing.Linear;

			var animation = new Animation
			(
				t =>
				{
					var color = Color.FromRgba
						(
							fromColor.R + t * (toColor.R - fromColor.R),
							fromColor.G + t * (toColor.G - fromColor.G),
							fromColor.B + t * (toColor.B - fromColor.B),
							fromColor.A + t * (toColor.A - fromColor.A)
						);
					setColor.Invoke(color);
				}
			);

			return element.AnimateAsync(propertyName, animation, length, easing);
		}

		/// <summary>
		/// Wraps Commit in a task: the finished callback completes the task with true whether the
		/// animation ran to its end or was cancelled, because its bool argument is ignored.
		/// </summary>
		public static Task AnimateAsync(this VisualElement element, string name, Animation animation, uint length, Easing easing = null)
		{
			var taskCompletionSource = new TaskCompletionSource<bool>();
			animation.Commit(element, name, 16, length, easing, (d, b) => taskCompletionSource.SetResult(true));

			return taskCompletionSource.Task;
		}
	}
}
