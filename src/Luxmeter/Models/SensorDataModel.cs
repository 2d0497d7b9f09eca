/*
 * One sensor reading for display: the processed and raw channel values, its sequence number and
 * the time the object was created.
 */
using Prism.Mvvm;
using System;

namespace Luxmeter.Models
{
    public class SensorDataModel : BindableBase
    {
        private DateTime _timeStamp;
        private int _iteration;
        private ColorModel _colorModel;
        private ColorModel _rawColorModel;

        public DateTime TimeStamp
        {
            get => _timeStamp;
            set => SetProperty(ref _timeStamp, value);
        }

        public int Iteration
        {
            get => _iteration;
            set => SetProperty(ref _iteration, value);
        }

        public ColorModel ColorModel
        {
            get => _colorModel;
            set => SetProperty(ref _colorModel, value);
        }

        public ColorModel RawColorModel
        {
            get => _rawColorModel;
            set => SetProperty(ref _rawColorModel, value);
        }

        /// <summary>
        /// Both color models are stored as given, so later in-place changes to them, such as
        /// AdjustToFilter, show through here.
        /// </summary>
        public SensorDataModel(ColorModel colorModel, ColorModel rawColorModel, int iteration)
        {
            this.ColorModel = colorModel;
            RawColorModel = rawColorModel;
            Iteration = iteration;
            // Records the local time when this object is built; no device time is passed in.
            TimeStamp = DateTime.Now;
        }
    }
}
