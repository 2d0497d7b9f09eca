/*
 * Mirrors the Android ExifInterface orientation constants, so a raw EXIF orientation integer can
 * be cast straight to this enum.
 */
using Android.Content.PM;
using Android.Media;

namespace PdfSharp.Xamarin.Forms.Droid
{
	enum Orientation
	{
		Normal = ExifInterface.OrientationNormal,
		Rotate90 = ExifInterface.OrientationRotate90,
		Rotate180 = ExifInterface.OrientationRotate180,
		Rotate270 = ExifInterface.OrientationRotate270,
	}
}
