// Example: links an ecobee account (at the address given: ecobee's cloud, or the stand-in stubs/EcobeeCloud), prints its
// thermostats, applies one command to the first thermostat, syncs it and prints it again.
using System;
using System.Globalization;
using System.Linq;
using SOLNOTEC.Devices;

// Only three arguments (list thermostats) or five (list, then run one command with its value) are
// accepted. Four is refused because every command needs a value. Exit codes: 2 for usage or an
// unknown command, 1 for a failed link, 0 otherwise.
if (args.Length < 3 || args.Length == 4)
{
    Console.WriteLine("usage: EcobeeExample URL ACCOUNT PASSWORD [mode|fan|comfort|heat|cool|auto VALUE]");
    return 2;
}
string url = args[0].TrimEnd('/') + "/";
using var ecobee = new SOLNOTECEcobee { pollingSeconds = 0, authUrl = url, apiUrl = url + "1/" };
// The handler is set before Link, so errors raised while linking are printed too.
ecobee.onError = error => Console.WriteLine("error: " + error);
if (!ecobee.Link(args[1], args[2]))
{
    Console.WriteLine("link failed");
    return 1;
}
foreach (var thermostat in ecobee.Devices.Values)
{
    print(thermostat);
}
if (args.Length < 5)
{
    return 0;
}

// First() needs at least one device in the dictionary; with none it throws
// InvalidOperationException.
var first = ecobee.Devices.Values.First();
// Parsing is deferred, so mode, fan and comfort values are never read as numbers. The invariant
// culture makes "21.5" read as 21.5 in any locale, and a non-number throws FormatException.
Func<double> temp = () => double.Parse(args[4], CultureInfo.InvariantCulture);
switch (args[3])
{
    case "mode": first.sendModeCommand(args[4]); break;
    case "fan": first.sendFanCommand(args[4]); break;
    case "comfort": first.sendSmartCommand(args[4]); break;
    case "heat": first.setHeatTemp(temp()); break;
    case "cool": first.setCoolTemp(temp()); break;
    case "auto": first.setAutoTemp(temp()); break;
    default: Console.WriteLine("unknown command " + args[3]); return 2;
}
first.sync();
Console.WriteLine($"after {args[3]} {args[4]}:");
print(first);
return 0;

// Prints the ToString line, then only the label keys of each dictionary, not the device values
// they map to.
static void print(EcobeeHVAC thermostat)
{
    Console.WriteLine(thermostat);
    Console.WriteLine("  modes: " + string.Join(", ", thermostat.modes.Keys));
    Console.WriteLine("  fan modes: " + string.Join(", ", thermostat.fanModes.Keys));
    Console.WriteLine("  comfort settings: " + string.Join(", ", thermostat.smartModes.Keys));
}
