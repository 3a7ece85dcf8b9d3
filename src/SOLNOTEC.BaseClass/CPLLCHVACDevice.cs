/*
 * Describes a heating/cooling device for drivers to subclass: identity strings, capability flags,
 * current readings, three label-to-value dictionaries and three set points, with seven abstract
 * commands each subclass must implement. The dictionaries and set points are get-only and created
 * once per instance, so a driver changes their contents instead of replacing them. Readers such as
 * the example program take labels from the dictionary keys.
 */
using System;
using System.Collections.Generic;

namespace SOLNOTEC.BaseClass
{
    /// <summary>A heating/cooling device as a driver publishes it: its identity, its state, the labels it offers and the commands it takes.</summary>
    public abstract class CPLLCHVACDevice
    {
        /// <summary>One set point: its range, step and present value.</summary>
        public class SetPoint
        {
            /// <summary>
            /// The class only stores the four numbers. Keeping value within min..max on multiples
            /// of step is up to whoever sets them.
            /// </summary>
            public double min { get; set; }
            public double max { get; set; }
            public double step { get; set; }
            public double value { get; set; }
        }

        public string ID { get; set; }
        public string SerialNumber { get; set; }
        public string Manufacturer { get; set; }
        public string Name { get; set; }
        public string Model { get; set; }
        public string FirmwareVersion { get; set; }

        public bool isCentigrade { get; set; }
        public bool hasThermostat { get; set; }
        public bool hasSync { get; set; }
        public bool useSingleSetPoint { get; set; }
        public bool hasHumidity { get; set; }
        public bool hasCurrentTemp { get; set; }
        public bool isAvailable { get; set; }
        public bool isOn { get; set; }

        public double currentTemp { get; set; }
        public int humidity { get; set; }
        public string acMode { get; set; }
        public string currentMode { get; set; }
        public string currentFanMode { get; set; }
        public string currentSmart { get; set; }

        /// <summary>Label to device value.</summary>
        public Dictionary<string, string> modes { get; } = new Dictionary<string, string>();
        /// <summary>
        /// Same label-to-value shape as modes; the example prints only the keys.
        /// </summary>
        public Dictionary<string, string> fanModes { get; } = new Dictionary<string, string>();
        public Dictionary<string, string> smartModes { get; } = new Dictionary<string, string>();

        public SetPoint heat { get; } = new SetPoint();
        public SetPoint cool { get; } = new SetPoint();
        public SetPoint auto { get; } = new SetPoint();

        /// <summary>
        /// These delegate fields default to null and are separate from the driver's callbacks of
        /// the same names, so each must be assigned on the device itself.
        /// </summary>
        public Action<string> onConsole;
        public Action<string, Exception> onException;

        public abstract void sendModeCommand(string mode);
        public abstract void sendFanCommand(string command);
        public abstract void sendSmartCommand(string command);
        public abstract void setHeatTemp(double temp);
        public abstract void setCoolTemp(double temp);
        public abstract void setAutoTemp(double temp);
        public abstract void sync();

        /// <summary>
        /// With ID "123", Name "Den", currentTemp 21.5 and currentSmart "Home", this gives "123 Den
        /// 21.5 Home". The number uses the current culture, so some locales print "21,5", and null
        /// strings print as empty.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} {1} {2} {3}", ID, Name, currentTemp, currentSmart);
        }
    }
}
