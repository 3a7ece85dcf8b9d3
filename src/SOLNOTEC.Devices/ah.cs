/*
 * Holds a fixed table from integer keys to strings (API values, model names, mode labels, log text
 * and format patterns), filled once and read one entry at a time through hb.
 */
using System.Collections.Generic;

namespace SOLNOTEC.Devices
{
    /// <summary>The string table EcobeeMonitor.cs reads by number: ecobee's API values where they are sent or compared, display and console text otherwise.</summary>
    internal static class ah
    {
        /// <summary>
        /// The dictionary is built at type initialization, and each key must be distinct, or the
        /// initializer throws on first use of the class. Values may repeat ("Auto" appears under
        /// two keys), and three entries take their text from EcobeeHVAC constants. Lower-case
        /// values ("off", "heat", "auxHeatOnly") and capitalized ones ("Off", "Heat") sit under
        /// separate keys, so the key chosen decides between the sent value and the shown text. The
        /// last pattern has eight placeholders, so string.Format needs eight arguments or throws
        /// FormatException.
        /// </summary>
        private static readonly Dictionary<int, string> _strings = new Dictionary<int, string>
        {
            {-1008507751, "auto"}, {-1008507764, "ecobee"}, {-1008507775, "Thermostat"},
            {-1008507726, "idtSmart"}, {-1008507743, "Smart Thermostat"},
            {-1008507704, "idtEms"}, {-1008507651, "Smart EMS Thermostat"},
            {-1008507680, "siSmart"}, {-1008507882, "Si Smart Thermostat"},
            {-1008507848, "siEms"}, {-1008507860, "Si EMS Thermostat"},
            {-1008507820, "athenaSmart"}, {-1008507834, "ecobee3 Smart Thermostat"},
            {-1008507803, "athenaEms"}, {-1008506987, "ecobee3 EMS Thermostat"},
            {-1008506950, "corSmart"}, {-1008506967, "Carrier/Bryant Cor Thermostat"},
            {-1008506939, "nikeSmart"}, {-1008506891, "ecobee3 lite Smart Thermostat"},
            {-1008507119, "nikeEms"}, {-1008507129, "ecobee3 lite EMS Thermostat"},
            {-1008507103, "apolloSmart"}, {-1008507053, "ecobee4 Smart Thermostat"},
            {-1008507022, "vulcanSmart"}, {-1008507236, "Smart Thermostat with Voice Control"},
            {-1008507161, "Off"}, {-1008507367, "off"},
            {-1008507373, "Heat"}, {-1008507386, "heat"},
            {-1008507335, "Cool"}, {-1008507348, "cool"},
            {-1008507353, "Auto"},
            {-1008507302, EcobeeHVAC.cAux}, {-1008507319, "auxHeatOnly"},
            {-1008507269, "Auto"}, {-1008507282, "On"}, {-1008507289, "on"},
            {-1008502376, EcobeeHVAC.cSchedule}, {-1008502385, EcobeeHVAC.cHold}, {-1008502398, "hold"},
            {-1008507192, "EcobeeHVAC "}, {-1008507142, ": parseThermostat"}, {-1008502347, ": parseSettings"},
            {-1008502365, ": sendModeCommand "}, {-1008502332, ": sendFanCommand "}, {-1008502292, ": sendSmartCommand "},
            {-1008502628, ": sync"}, {-1008502639, ": Refresh"},
            {-1008502506, "EcobeeHVAC {0}: setHeatTemp {1}"}, {-1008502484, "EcobeeHVAC {0}: setCoolTemp {1}"},
            {-1008502454, "EcobeeHVAC {0}: setAutoTemp {1} {2}"},
            {-1008507210, "{0} {1} {2}-{3} {4} {5}% {6} [{7}]"}
        };

        /// <summary>
        /// There is no fallback: an id missing from the table throws KeyNotFoundException from the
        /// indexer.
        /// </summary>
        public static string hb(int id)
        {
            return _strings[id];
        }
    }
}
