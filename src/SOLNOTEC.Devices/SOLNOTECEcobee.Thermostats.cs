using System.Collections.Generic;

namespace SOLNOTEC.Devices
{
	public partial class SOLNOTECEcobee
	{
		/// <summary>Reads the registered thermostats and publishes each; false when the read failed.</summary>
		bool GetDevices() {
			EcobeeJSONThermostats oThermostats = Api("thermostat", getDetailedThermostats);
			if (oThermostats?.thermostatList == null) return false;
			foreach (EcobeeJSONThermostat oThermostat in oThermostats.thermostatList) AddOrUpdateDevice(oThermostat);
			return true;
		}

		/// <summary>Posts one thermostat update (key: "thermostat" or "functions") for the device; true when ecobee answers status 0.</summary>
		bool update(EcobeeHVAC oDevice, string strName, string strKey, object oValue) {
			Dictionary<string, object> oBody = new Dictionary<string, object> {
				{ "selection", new Dictionary<string, object> { { "selectionType", "thermostats" }, { "selectionMatch", oDevice.ID } } },
				{ strKey, oValue },
			};
			EcobeeJSONResponse oResponse = Api(strName, () => oCloudApi.postJSON<EcobeeJSONResponse>("thermostat?format=json", oBody));
			return oResponse?.status?.code == 0;
		}
	}
}
