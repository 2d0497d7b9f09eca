/*
 * Lists the device names the app accepts, plus the service and characteristic GUIDs used to read
 * measurements over Bluetooth.
 */
using System;
using System.Collections.Generic;

namespace Luxmeter.Models
{
    public class DeviceObject
    {
        private const string AcceptedDeviceName1 = "Opto-Scaner";
        private const string AcceptedDeviceName2 = "vSample";
        private const string AcceptedDeviceName3 = "fSample";

        /// <summary>
        /// Builds a new list on each access, so a caller's changes never reach other callers.
        /// </summary>
        public static List<string> DeviceNames => new List<string>
        {
            AcceptedDeviceName1,
            AcceptedDeviceName2,
            AcceptedDeviceName3
        };

        public static Guid DataServiceGuid => Guid.Parse("00001f10-0000-1000-8000-00805f9b34fb");
        public static Guid ReadCharacteristicsGuid => Guid.Parse("00001f1f-0000-1000-8000-00805f9b34fb");
    }
}
