/*
 * Represents one thermostat reported by the owning SOLNOTECEcobee object as a CPLLCHVACDevice, and
 * holds the plain data classes for the thermostat JSON. The constructor uses the first snapshot to
 * fill the base class's mode, fan and smart-mode tables and the setpoint ranges. Later snapshots
 * go through Refresh, which copies runtime and settings values into device state and reports
 * whether the formatted summary changed. User commands arrive through the send and set overrides,
 * are turned from display names into API values through those tables, and are passed back to the
 * owner as mode, hold or climate requests. Setpoints travel as integers in tenths of a degree
 * Fahrenheit and are converted to display units on the way in and out.
 */
using SOLNOTEC.BaseClass;
using System;
using System.Collections.Generic;
using System.Linq;
 
namespace SOLNOTEC.Devices
{
    public class EcobeeHVAC : CPLLCHVACDevice
    {
        public const string cAux = "Aux Heat";
        public const string cSchedule = "Schedule";
        public const string cHold = "Hold";

        /// <summary>
        /// Every outgoing command and every poll in this class is handed to this owner; the device
        /// itself only keeps state.
        /// </summary>
        private readonly SOLNOTECEcobee _owner;

        /// <summary>
        /// Last heat and cool setpoints from the runtime, in tenths of a degree Fahrenheit, kept
        /// raw so a hold can resend the untouched side without a round trip through display units.
        /// </summary>
        private int _heatApi;
        private int _coolApi;
        /// <summary>
        /// Minimum heat-to-cool gap in the same tenths unit, so 50 means 5.0 °F; Refresh replaces
        /// it when settings carry heatCoolMinDelta.
        /// </summary>
        private int _minDelta = 50;
        /// <summary>
        /// API-side fan value sent with every hold; it starts equal to the first fanModes entry's
        /// value until Refresh reads desiredFanMode.
        /// </summary>
        private string _fanApi = ah.hb(-1008507751);
        private string _holdAction = string.Empty;
        private string _equipment = string.Empty;

        /// <summary>
        /// Runs once before any instance exists, so the constructor's model lookup always finds the
        /// table built; keys are model numbers as reported and values are the names shown as Model.
        /// </summary>
        static EcobeeHVAC()
        {
            _modelNames = new Dictionary<string, string>
            {
                {ah.hb(-1008507726), ah.hb(-1008507743)},
                {ah.hb(-1008507704), ah.hb(-1008507651)},
                {ah.hb(-1008507680), ah.hb(-1008507882)},
                {ah.hb(-1008507848), ah.hb(-1008507860)},
                {ah.hb(-1008507820), ah.hb(-1008507834)},
                {ah.hb(-1008507803), ah.hb(-1008506987)},
                {ah.hb(-1008506950), ah.hb(-1008506967)},
                {ah.hb(-1008506939), ah.hb(-1008506891)},
                {ah.hb(-1008507119), ah.hb(-1008507129)},
                {ah.hb(-1008507103), ah.hb(-1008507053)},
                {ah.hb(-1008507022), ah.hb(-1008507236)}
            };
        }

        internal EcobeeHVAC(SOLNOTECEcobee owner, EcobeeJSONThermostat thermostat)
        {
            _owner = owner;
            // The identifier doubles as the serial number, so both stay equal for the object's
            // lifetime.
            ID = thermostat.identifier;
            SerialNumber = thermostat.identifier;
            Manufacturer = ah.hb(-1008507764);
            Name = string.IsNullOrEmpty(thermostat.name) ? thermostat.identifier : thermostat.name;
            // Must be set before parseSettings, because ConvertTemperature reads isCentigrade;
            // missing settings mean Fahrenheit.
            isCentigrade = thermostat.settings?.useCelsius ?? false;

            hasThermostat = true;
            hasSync = true;
            useSingleSetPoint = false;
            // Decided once from the first snapshot; Refresh updates the humidity value but never
            // this flag.
            hasHumidity = thermostat.runtime?.actualHumidity != null;

            // Falls back to the raw model number when it is not in the table, and to a constant
            // when the model number is null.
            Model = _modelNames.TryGetValue(thermostat.modelNumber ?? string.Empty, out var model) ? model : (thermostat.modelNumber ?? ah.hb(-1008507775));

            // Name is already set here because both parsers use it in their console messages.
            parseThermostat(thermostat);
            parseSettings(thermostat.settings);
        }
        
        /// <summary>
        /// The public getters are read-only; the internal setters let Refresh and other code in the
        /// assembly update the raw values.
        /// </summary>
        public int heatApi => _heatApi;
        internal void setHeatApi(int value) => _heatApi = value;

        public int coolApi => _coolApi;
        internal void setCoolApi(int value) => _coolApi = value;

        public int minDelta => _minDelta;
        internal void setMinDelta(int value) => _minDelta = value;

        public string fanApi => _fanApi;
        internal void setFanApi(string value) => _fanApi = value;

        public string holdAction => _holdAction;
        internal void setHoldAction(string value) => _holdAction = value;

        public string equipment => _equipment;
        internal void setEquipment(string value) => _equipment = value;

        /// <summary>
        /// Refresh compares this string before and after an update, so only values included here or
        /// in base.ToString count as a change.
        /// </summary>
        public override string ToString()
        {
            return string.Format(ah.hb(-1008507210), base.ToString(), acMode, heatApi, coolApi,
                fanApi, humidity, isAvailable, equipment);
        }

        /// <summary>
        /// Declared without an initializer; the static constructor assigns it, which readonly
        /// permits.
        /// </summary>
        private static readonly Dictionary<string, string> _modelNames;

        #region Parsers

        /// <summary>
        /// Fills the mode tables as display name to API value pairs; sendModeCommand and the others
        /// look up by name and send the value, while Refresh maps values back to names.
        /// </summary>
        private void parseThermostat(EcobeeJSONThermostat input)
        {
            onConsole?.Invoke(ah.hb(-1008507192) + Name + ah.hb(-1008507142));

            var settings = input.settings;
            
            var hasHeatPump = settings?.hasHeatPump ?? false;
            // The lifted comparison is false when settings or the stage count is null; a heat pump
            // enables both heating and cooling.
            var hasHeat = hasHeatPump || settings?.heatStages > 0;
            var hasCool = hasHeatPump || settings?.coolStages > 0;

            // This first mode is always offered, and Refresh treats its API value as the off state
            // for isOn.
            modes.Add(ah.hb(-1008507161), ah.hb(-1008507367));

            if (hasHeat)
            {
                modes.Add(ah.hb(-1008507373), ah.hb(-1008507386));
            }

            if (hasCool)
            {
                modes.Add(ah.hb(-1008507335), ah.hb(-1008507348));
            }

            // The combined mode is offered only when heating, cooling and the auto feature flag
            // are all present.
            if (hasHeat && hasCool && (settings?.autoHeatCoolFeatureEnabled ?? false))
            {
                modes.Add(ah.hb(-1008507353), ah.hb(-1008507751));
            }

            if (hasHeatPump)
            {
                modes.Add(ah.hb(-1008507302), ah.hb(-1008507319));
            }

            // Two fan entries; the first one's value equals the initial _fanApi, so Refresh shows
            // it until a fan mode is reported.
            fanModes.Add(ah.hb(-1008507269), ah.hb(-1008507751));
            fanModes.Add(ah.hb(-1008507282), ah.hb(-1008507289));

            // The first smart entry has an empty value because sendSmartCommand matches it by its
            // key and resumes the program instead of sending a value.
            smartModes.Add(ah.hb(-1008502376), string.Empty);
            if (input.program?.climates != null)
            {
                foreach (var climate in input.program.climates)
                {
                    // Climates with a blank name or reference are skipped, and when names repeat
                    // the first one wins, since Add would throw on a duplicate key.
                    if (!string.IsNullOrEmpty(climate?.name) && !string.IsNullOrEmpty(climate.climateRef)
                        && !smartModes.ContainsKey(climate.name))
                    {
                        smartModes.Add(climate.name, climate.climateRef);
                    }
                }
            }

            // A plain hold entry is added unless a climate already took that name, in which case
            // that name maps to the climate reference.
            if (!smartModes.ContainsKey(ah.hb(-1008502385)))
            {
                smartModes.Add(ah.hb(-1008502385), ah.hb(-1008502398));
            }
        }

        /// <summary>
        /// Reported ranges are in tenths of a degree Fahrenheit; the fallbacks apply when settings
        /// or a field is missing.
        /// </summary>
        private void parseSettings(EcobeeJSONSettings input)
        {
            onConsole?.Invoke(ah.hb(-1008507192) + Name + ah.hb(-1008502347));

            var step = isCentigrade ? 0.5 : 1.0;
            
            // For example, the default 450 becomes 45.0 in Fahrenheit, or 7.0 in Celsius: 7.22
            // doubled is 14.44, rounded to 14, then halved.
            heat.min = ConvertTemperature(input?.heatRangeLow ?? 450);
            heat.max = ConvertTemperature(input?.heatRangeHigh ?? 790);
            heat.step = step;

            cool.min = ConvertTemperature(input?.coolRangeLow ?? 650);
            cool.max = ConvertTemperature(input?.coolRangeHigh ?? 920);
            cool.step = step;

            // The auto range covers both ranges so one control can reach either setpoint.
            auto.min = Math.Min(heat.min, cool.min);
            auto.max = Math.Max(heat.max, cool.max);
            auto.step = step;
        }

        #endregion

        #region Conversion

        /// <summary>
        /// Tenths of a degree Fahrenheit to display units: 725 gives 72.5 °F, or in Celsius 22.5
        /// doubled is 45, giving 22.5; 700 gives 21.11 doubled to 42.22, rounded to 42, so 21.0,
        /// matching the 0.5 step.
        /// </summary>
        internal double ConvertTemperature(int temp)
        {
            var fahrenheit = temp / 10.0;
            if (!isCentigrade)
            {
                return Math.Round(fahrenheit, 1);
            }

            return Math.Round((fahrenheit - 32.0) * 5.0 / 9.0 * 2.0, MidpointRounding.AwayFromZero) / 2.0;
        }

        /// <summary>
        /// Display units back to tenths of a degree Fahrenheit: 21.5 °C gives 70.7 °F and so 707;
        /// 72.5 °F gives 725.
        /// </summary>
        internal int ConvertTemperature(double temp)
        {
            return (int)Math.Round((isCentigrade ? temp * 9.0 / 5.0 + 32.0 : temp) * 10.0, MidpointRounding.AwayFromZero);
        }

        #endregion

        #region Control

        public override void sendModeCommand(string mode)
        {
            onConsole?.Invoke(ah.hb(-1008507192) + Name + ah.hb(-1008502365) + mode);

            // Unknown or null mode names are dropped without reaching the owner.
            if (!modes.TryGetValue(mode ?? string.Empty, out var newMode))
            {
                return;
            }

            _owner.setMode(this, newMode);
        }

        public override void sendFanCommand(string command)
        {
            onConsole?.Invoke(ah.hb(-1008507192) + Name + ah.hb(-1008502332) + command);

            if (!fanModes.TryGetValue(command ?? string.Empty, out var newFan))
            {
                return;
            }

            // The fan change is sent as a hold that repeats the current raw heat and cool
            // setpoints.
            _owner.setHold(this, heatApi, coolApi, newFan);
        }

        public override void sendSmartCommand(string command)
        {
            onConsole?.Invoke(ah.hb(-1008507192) + Name + ah.hb(-1008502292) + command);

            if (!smartModes.TryGetValue(command ?? string.Empty, out var newHold))
            {
                return;
            }

            // Matched by command rather than by value because the resume entry's value is empty.
            if (command == ah.hb(-1008502376))
            {
                _owner.resumeProgram(this);
            }
            else if (newHold == ah.hb(-1008502398))
            {
                // The plain hold entry sends no climate, only the current setpoints and fan value
                // again.
                _owner.setHold(this, heatApi, coolApi, fanApi);
            }
            else
            {
                _owner.setClimateHold(this, newHold);
            }
        }

        public override void setHeatTemp(double temp)
        {
            onConsole?.Invoke(string.Format(ah.hb(-1008502506), Name, temp));

            // Example in the combined mode with heat 700, cool 720 and delta 50: raising heat to
            // 70.0 °F gives 700, and cool 720 is below 750, so cool is pushed up to 750.
            var newTemp = ConvertTemperature(temp);
            var newCool = coolApi;
            if (acMode == ah.hb(-1008507751) && newCool < newTemp + minDelta)
            {
                newCool = newTemp + minDelta;
            }

            _owner.setHold(this, newTemp, newCool, fanApi);
        }

        public override void setCoolTemp(double temp)
        {
            onConsole?.Invoke(string.Format(ah.hb(-1008502484), Name, temp));

            var newTemp = ConvertTemperature(temp);
            var newHeat = heatApi;
            // Mirror of setHeatTemp: with heat 700 and delta 50, setting cool to 72.0 °F (720)
            // pulls heat down to 670.
            if (acMode == ah.hb(-1008507751) && newHeat > newTemp - minDelta)
            {
                newHeat = newTemp - minDelta;
            }

            _owner.setHold(this, newHeat, newTemp, fanApi);
        }

        public override void setAutoTemp(double temp)
        {
            onConsole?.Invoke(string.Format(ah.hb(-1008502454), Name, temp, acMode));

            // In cool mode one value drives the cool setpoint; in the combined mode it becomes the
            // midpoint; any other mode goes to the heat setpoint.
            if (acMode == ah.hb(-1008507348))
            {
                setCoolTemp(temp);
                return;
            }

            if (acMode == ah.hb(-1008507751))
            {
                // Integer division keeps the current span around the new center, but at least
                // minDelta: heat 680 and cool 760 give delta 40, so 72.0 °F yields 680 and 760,
                // while an odd span of 55 becomes 27 on each side and shrinks by one.
                var delta = Math.Max(coolApi - heatApi, minDelta) / 2;
                var newTemp = ConvertTemperature(temp);
                _owner.setHold(this, newTemp - delta, newTemp + delta, fanApi);
                return;
            }

            setHeatTemp(temp);
        }

        public override void sync()
        {
            onConsole?.Invoke(ah.hb(-1008507192) + Name + ah.hb(-1008502628));
            // Sync does not read the device directly; the owner's poll is expected to deliver new
            // snapshots through Refresh.
            _owner.Poll();
        }

        #endregion

        #region Translation

        /// <summary>
        /// Reverse lookup from API value to display name, ignoring case; with no match
        /// FirstOrDefault yields a default pair whose null key makes the input itself come back,
        /// and null input gives an empty string.
        /// </summary>
        private static string Translate(Dictionary<string, string> table, string input)
        {
            return input == null ? string.Empty : table
                .FirstOrDefault(i => i.Value.Equals(input, StringComparison.OrdinalIgnoreCase)).Key ?? input;
        }

        /// <summary>
        /// Mirrors the five pairs parseThermostat can add, whether or not this device offered them;
        /// any other value passes through and null becomes empty.
        /// </summary>
        internal static string Translate(string mode)
        {
            if (mode == ah.hb(-1008507367))
            {
                return ah.hb(-1008507161);
            }

            if (mode == ah.hb(-1008507386))
            {
                return ah.hb(-1008507373);
            }

            if (mode == ah.hb(-1008507348))
            {
                return ah.hb(-1008507335);
            }

            if (mode == ah.hb(-1008507751))
            {
                return ah.hb(-1008507353);
            }

            if (mode == ah.hb(-1008507319))
            {
                return ah.hb(-1008507302);
            }

            return mode ?? string.Empty;
        }

        #endregion

        #region Update

        /// <summary>
        /// Applies a snapshot field by field, overwriting only values that are present, so a
        /// partial snapshot keeps earlier state; returns false for a null snapshot.
        /// </summary>
        internal bool Refresh(EcobeeJSONThermostat thermostat)
        {
            onConsole?.Invoke(ah.hb(-1008507192) + Name + ah.hb(-1008502639));

            if (thermostat == null)
            {
                return false;
            }

            // Taken before any field changes so the final comparison sees the full difference.
            var old = ToString();
            if (!string.IsNullOrEmpty(thermostat.name))
            {
                Name = thermostat.name;
            }

            var runtime = thermostat.runtime;
            var settings = thermostat.settings;

            if (runtime != null)
            {
                // Availability changes only when the snapshot states it; a missing flag keeps the
                // last known value.
                if (runtime.connected != null)
                {
                    isAvailable = runtime.connected.Value;
                }
            }

            if (!string.IsNullOrEmpty(runtime?.firmwareVersion))
            {
                FirmwareVersion = runtime.firmwareVersion;
            }

            hasCurrentTemp = runtime?.actualTemperature != null;
            if (hasCurrentTemp)
            {
                // Rounded to one decimal, unlike the half-degree setpoints: 713 gives 71.3 °F, or
                // 21.8 °C.
                currentTemp = Math.Round(isCentigrade ? 
                    ((runtime.actualTemperature.Value / 10.0) - 32.0) * 5.0 / 9.0 : 
                    runtime.actualTemperature.Value / 10.0, 1);
            }

            if (runtime?.actualHumidity != null)
            {
                humidity = runtime.actualHumidity.Value;
            }

            if (!string.IsNullOrEmpty(settings?.hvacMode))
            {
                acMode = settings.hvacMode;
            }

            // Derived after hvacMode may have changed, so isOn and currentMode always reflect the
            // latest acMode.
            isOn = acMode != ah.hb(-1008507367);
            currentMode = Translate(acMode);

            if (settings?.heatCoolMinDelta != null)
            {
                setMinDelta(settings.heatCoolMinDelta.Value);
            }

            if (settings?.holdAction != null)
            {
                setHoldAction(settings.holdAction);
            }

            if (runtime?.desiredHeat != null)
            {
                setHeatApi(runtime.desiredHeat.Value);
            }

            if (runtime?.desiredCool != null)
            {
                setCoolApi(runtime.desiredCool.Value);
            }

            // Converted even when the runtime left the raw values unchanged, so a switch of
            // isCentigrade alone would still update the displayed values.
            heat.value = ConvertTemperature(heatApi);
            cool.value = ConvertTemperature(coolApi);

            if (acMode == ah.hb(-1008507348))
            {
                auto.value = cool.value;
            }
            else if (acMode == ah.hb(-1008507751))
            {
                // The raw average uses integer division before conversion: 681 and 760 give 720,
                // shown as 72.0 °F.
                auto.value = ConvertTemperature((heatApi + coolApi) / 2);
            }
            else
            {
                auto.value = heat.value;
            }

            if (!string.IsNullOrEmpty(runtime?.desiredFanMode))
            {
                setFanApi(runtime.desiredFanMode);
            }

            // Shows the fan display name, or the raw API value when no table entry matches.
            currentFanMode = Translate(fanModes, fanApi);
            
            // A null running flag counts as not running, and only the first running event is used.
            var runningEvent = thermostat.events?.FirstOrDefault(r => r.running ?? false);
            // No running event shows the resume entry; an event with a climate reference shows
            // that climate's name, or the raw reference if unknown; otherwise it shows the plain
            // hold entry.
            currentSmart = runningEvent == null ? 
                ah.hb(-1008502376) : 
                !string.IsNullOrEmpty(runningEvent.holdClimateRef) ? 
                    Translate(smartModes, runningEvent.holdClimateRef) : 
                    ah.hb(-1008502385);

            setEquipment(thermostat.equipmentStatus ?? string.Empty);
            // True when anything in the formatted summary changed, which lets the caller skip
            // unchanged devices.
            return old != ToString();
        }

        #endregion
    }
}
namespace SOLNOTEC.Devices
{
    /// <summary>
    /// One program climate: Refresh and parseThermostat use name as the smart-mode display name and
    /// climateRef as the value sent for a climate hold.
    /// </summary>
    public class EcobeeJSONClimate
    {
        private string _name;
        private string _climateRef;

        public string name { get => _name; set => _name = value; }

        public string climateRef { get => _climateRef; set => _climateRef = value; }
    }
}
namespace SOLNOTEC.Devices
{
    /// <summary>
    /// A thermostat event; Refresh reads only running and holdClimateRef to choose the current
    /// smart mode.
    /// </summary>
    public class EcobeeJSONEvent
    {
        private string _type;
        private string _name;
        private bool? _running;
        private string _holdClimateRef;

        public string type { get => _type; set => _type = value; }

        public string name { get => _name; set => _name = value; }

        public bool? running { get => _running; set => _running = value; }

        public string holdClimateRef { get => _holdClimateRef; set => _holdClimateRef = value; }
    }
}
namespace SOLNOTEC.Devices
{
    /// <summary>
    /// Program part of a snapshot; its climates list seeds the smart modes when the device is
    /// built.
    /// </summary>
    public class EcobeeJSONProgram
    {
        private string _currentClimateRef;
        private List<EcobeeJSONClimate> _climates;

        public string currentClimateRef { get => _currentClimateRef; set => _currentClimateRef = value; }

        public List<EcobeeJSONClimate> climates { get => _climates; set => _climates = value; }
    }
}
namespace SOLNOTEC.Devices
{
    /// <summary>
    /// Reply wrapper that carries only a status.
    /// </summary>
    public class EcobeeJSONResponse
    {
        private EcobeeJSONStatus _status;

        public EcobeeJSONStatus status { get => _status; set => _status = value; }
    }
}
namespace SOLNOTEC.Devices
{
    /// <summary>
    /// Runtime values are nullable so Refresh can tell a missing field from zero or false;
    /// temperatures and setpoints are in tenths of a degree Fahrenheit.
    /// </summary>
    public class EcobeeJSONRuntime
    {
        private bool? _connected;
        private string _firmwareVersion;
        private int? _actualTemperature;
        private int? _actualHumidity;
        private int? _desiredHeat;
        private int? _desiredCool;
        private string _desiredFanMode;
        
        public bool? connected { get => _connected; set => _connected = value; }

        public string firmwareVersion { get => _firmwareVersion; set => _firmwareVersion = value; }

        public int? actualTemperature { get => _actualTemperature; set => _actualTemperature = value; }

        public int? actualHumidity { get => _actualHumidity; set => _actualHumidity = value; }

        public int? desiredHeat { get => _desiredHeat; set => _desiredHeat = value; }

        public int? desiredCool { get => _desiredCool; set => _desiredCool = value; }

        public string desiredFanMode { get => _desiredFanMode; set => _desiredFanMode = value; }
    }
}
namespace SOLNOTEC.Devices
{
    /// <summary>
    /// Equipment and range settings; the stage counts, heat pump flag and auto feature flag decide
    /// which modes are offered, and the ranges use the same tenths unit.
    /// </summary>
    public class EcobeeJSONSettings
    {
        private string _hvacMode;
        private bool? _useCelsius;
        private int? _heatStages;
        private int? _coolStages;
        private bool? _hasHeatPump;
        private bool? _hasForcedAir;
        private bool? _hasBoiler;
        private bool? _hasElectric;
        private bool? _autoHeatCoolFeatureEnabled;
        private int? _heatCoolMinDelta;
        private int? _heatRangeHigh;
        private int? _heatRangeLow;
        private int? _coolRangeHigh;
        private int? _coolRangeLow;
        private string _holdAction;

        public string hvacMode { get => _hvacMode; set => _hvacMode = value; }

        public bool? useCelsius { get => _useCelsius; set => _useCelsius = value; }

        public int? heatStages { get => _heatStages; set => _heatStages = value; }

        public int? coolStages { get => _coolStages; set => _coolStages = value; }

        public bool? hasHeatPump { get => _hasHeatPump; set => _hasHeatPump = value; }

        public bool? hasForcedAir { get => _hasForcedAir; set => _hasForcedAir = value; }

        public bool? hasBoiler { get => _hasBoiler; set => _hasBoiler = value; }

        public bool? hasElectric { get => _hasElectric; set => _hasElectric = value; }

        public bool? autoHeatCoolFeatureEnabled { get => _autoHeatCoolFeatureEnabled; set => _autoHeatCoolFeatureEnabled = value; }

        public int? heatCoolMinDelta { get => _heatCoolMinDelta; set => _heatCoolMinDelta = value; }

        public int? heatRangeHigh { get => _heatRangeHigh; set => _heatRangeHigh = value; }

        public int? heatRangeLow { get => _heatRangeLow; set => _heatRangeLow = value; }

        public int? coolRangeHigh { get => _coolRangeHigh; set => _coolRangeHigh = value; }

        public int? coolRangeLow { get => _coolRangeLow; set => _coolRangeLow = value; }

        public string holdAction { get => _holdAction; set => _holdAction = value; }
    }
}
namespace SOLNOTEC.Devices
{
    /// <summary>
    /// Status block with a numeric code and a message, both optional.
    /// </summary>
    public class EcobeeJSONStatus
    {
        private int? _code;
        private string _message;

        public int? code { get => _code; set => _code = value; }
        
        public string message { get => _message; set => _message = value; }
    }
}
namespace SOLNOTEC.Devices
{
    /// <summary>
    /// One thermostat snapshot, used both to build an EcobeeHVAC and to refresh it; any nested part
    /// may be null.
    /// </summary>
    public class EcobeeJSONThermostat
    {
        private string _identifier;
        private string _name;
        private string _modelNumber;
        private string _brand;
        private EcobeeJSONSettings _settings;
        private EcobeeJSONRuntime _runtime;
        private EcobeeJSONProgram _program;
        private List<EcobeeJSONEvent> _events;
        private string _equipmentStatus;

        public string identifier { get => _identifier; set => _identifier = value; }

        public string name { get => _name; set => _name = value; }

        public string modelNumber { get => _modelNumber; set => _modelNumber = value; }

        public string brand { get => _brand; set => _brand = value; }

        public EcobeeJSONSettings settings { get => _settings; set => _settings = value; }

        public EcobeeJSONRuntime runtime { get => _runtime; set => _runtime = value; }

        public EcobeeJSONProgram program { get => _program; set => _program = value; }

        public List<EcobeeJSONEvent> events { get => _events; set => _events = value; }

        public string equipmentStatus { get => _equipmentStatus; set => _equipmentStatus = value; }
    }
}
namespace SOLNOTEC.Devices
{
    /// <summary>
    /// List reply holding the thermostat snapshots together with a status.
    /// </summary>
    public class EcobeeJSONThermostats
    {
        private List<EcobeeJSONThermostat> _thermostatList;
        private EcobeeJSONStatus _status;

        public List<EcobeeJSONThermostat> thermostatList { get => _thermostatList; set => _thermostatList = value; }

        public EcobeeJSONStatus status { get => _status; set => _status = value; }
    }
}
namespace SOLNOTEC.Devices
{
    /// <summary>
    /// Token reply: either the token fields or the error fields may be filled, and the nullable
    /// expiry tells a missing value apart from zero.
    /// </summary>
    public class EcobeeJSONToken
    {
        private string _accessToken;
        private string _refreshToken;
        private int? _expiresIn;
        private string _error;
        private string _errorDescription;

        public string access_token { get => _accessToken; set => _accessToken = value; }

        public string refresh_token { get => _refreshToken; set => _refreshToken = value; }

        public int? expires_in { get => _expiresIn; set => _expiresIn = value; }

        public string error { get => _error; set => _error = value; }

        public string error_description { get => _errorDescription; set => _errorDescription = value; }
    }
}
