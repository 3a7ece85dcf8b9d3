/*
 * Runs the ecobee driver end to end against an EcobeeCloud on a free loopback port. The
 * constructor points the driver's sign-in and API addresses at that cloud and records every
 * callback into lists that the facts assert on. xUnit builds a new instance for each fact, so each
 * fact starts from the thermostats.json state with no tokens issued. Dispose closes the driver
 * before the cloud. Facts use the cloud's Thermostat and ExpireTokens to check what the driver
 * sent, or to change state without the driver knowing.
 */
using System;
using System.Collections.Generic;
using SOLNOTEC.Devices;
using SOLNOTEC.Stubs;
using Xunit;

namespace SOLNOTEC.Tests
{
    /// <summary>The driver's jobs, against the stand-in stubs/EcobeeCloud (a new one for each test).</summary>
    public class EcobeeTests : IDisposable
    {
        private const string Living = "411111111111";
        private const string Chalet = "422222222222";
        private const string Account = "user@example.com";

        private readonly EcobeeCloud _cloud = new EcobeeCloud(0, Account, "secret");
        private readonly SOLNOTECEcobee _ecobee;
        private readonly List<EcobeeHVAC> _added = new List<EcobeeHVAC>();
        private readonly List<EcobeeHVAC> _updated = new List<EcobeeHVAC>();
        private readonly List<string> _tokens = new List<string>();
        private readonly List<string> _errors = new List<string>();
        private int _invalidLogins;

        public EcobeeTests()
        {
            // With pollingSeconds at 0 the driver's timer stays off, so Poll runs only when a fact
            // calls it. The "1/" suffix matches the cloud's /1/thermostat route.
            _ecobee = new SOLNOTECEcobee { pollingSeconds = 0, authUrl = _cloud.Url, apiUrl = _cloud.Url + "1/" };
            _ecobee.onAdd = device => _added.Add((EcobeeHVAC)device);
            _ecobee.onUpdate = device => _updated.Add((EcobeeHVAC)device);
            _ecobee.onToken = token => _tokens.Add(token);
            _ecobee.onError = error => _errors.Add(error);
            _ecobee.onInvalidLogin = () => _invalidLogins++;
        }

        public void Dispose()
        {
            _ecobee.Dispose();
            _cloud.Dispose();
        }

        /// <summary>
        /// Signs in with the right password and returns the published device for id; the fact fails
        /// at once if Link is refused.
        /// </summary>
        private EcobeeHVAC link(string id)
        {
            Assert.True(_ecobee.Link(Account, "secret"));
            return _ecobee.Devices[id];
        }

        [Fact]
        public void SignInPublishesTheThermostats()
        {
            Assert.True(_ecobee.Link(Account, "secret"));
            Assert.True(_ecobee.isLinked);
            // A successful sign-in reports its refresh token exactly once through onToken.
            Assert.Equal(_ecobee.refreshToken, Assert.Single(_tokens));
            Assert.Equal(2, _added.Count);
            var living = _added[0];
            Assert.Equal(("Living Room", "ecobee3 Smart Thermostat", "ecobee3 lite Smart Thermostat"), (living.Name, living.Model, _added[1].Model));
            Assert.Equal(new[] { "Off", "Heat", "Cool", "Auto", "Aux Heat" }, living.modes.Keys);
            Assert.Equal(new[] { "Auto", "On" }, living.fanModes.Keys);
            Assert.Equal(new[] { "Schedule", "Home", "Away", "Sleep", "Hold" }, living.smartModes.Keys);
            Assert.Equal((45.0, 79.0, 65.0, 92.0), (living.heat.min, living.heat.max, living.cool.min, living.cool.max));
            Assert.Equal((71.2, 41, 68.0, 75.0), (living.currentTemp, living.humidity, living.heat.value, living.cool.value));
            Assert.Equal(("Auto", "Auto", "Schedule"), (living.currentMode, living.currentFanMode, living.currentSmart));
        }

        [Fact]
        public void SavedRefreshTokenLinksWithoutSignIn()
        {
            Assert.True(_ecobee.Link(Account, "secret"));
            string token = _ecobee.refreshToken;
            // The wrong password still links because the saved token is used instead of a sign-in.
            // The cloud removes a refresh token when it is used and issues a new one, so the
            // driver's token changes.
            Assert.True(_ecobee.Link(Account, "wrong", token));
            Assert.NotEqual(token, _ecobee.refreshToken);
            // The token was replaced, so it is refused now, and a sign-in takes its place.
            Assert.True(_ecobee.Link(Account, "secret", token));
            // One token for each of the three successful links: the first sign-in, the refresh and
            // the fallback sign-in.
            Assert.Equal(3, _tokens.Count);
        }

        [Fact]
        public void RefusedLinks()
        {
            // An empty password, a wrong password and an unknown account each end as an invalid
            // login, giving the count of 3 below. Once the cloud is closed, the failure is
            // reported through onError instead.
            Assert.False(_ecobee.Link(Account, ""));
            Assert.False(_ecobee.Link(Account, "wrong"));
            Assert.False(_ecobee.Link("nobody@example.com", "secret"));
            Assert.Equal(3, _invalidLogins);
            _cloud.Dispose();
            Assert.False(_ecobee.Link(Account, "secret"));
            Assert.Contains("no response", _errors[^1]);
            Assert.False(_ecobee.isLinked);
            Assert.Empty(_tokens);
        }

        [Fact]
        public void SetPointsKeepTheMinimumDistanceInAuto()
        {
            var living = link(Living);
            // In Auto mode the set points keep 5 degrees apart. Heat 72 pushes cool from 75 to 77,
            // and cool 70 pulls heat down to 65. An auto point of 71 centres the pair at 71 ± 2.5,
            // giving 68.5 and 73.5. A changed set point also shows as a Hold.
            living.setHeatTemp(72);
            living.sync();
            Assert.Equal((72.0, 77.0, "Hold"), (living.heat.value, living.cool.value, living.currentSmart));
            living.setCoolTemp(70);
            living.sync();
            Assert.Equal((65.0, 70.0), (living.heat.value, living.cool.value));
            living.setAutoTemp(71);
            living.sync();
            Assert.Equal((68.5, 73.5, 71.0), (living.heat.value, living.cool.value, living.auto.value));
        }

        [Fact]
        public void ModeFanAndComfortSettings()
        {
            var living = link(Living);
            living.sendModeCommand("Cool");
            living.sendFanCommand("On");
            living.sync();
            Assert.Equal(("Cool", "On", true), (living.currentMode, living.currentFanMode, living.isOn));
            // Away takes that comfort setting's set points, 62 and 83. Hold keeps whatever is
            // current. Schedule resumes the program and returns to 68 and 75.
            living.sendSmartCommand("Away");
            living.sync();
            Assert.Equal(("Away", 62.0, 83.0), (living.currentSmart, living.heat.value, living.cool.value));
            living.sendSmartCommand("Hold");
            living.sync();
            Assert.Equal(("Hold", 62.0, 83.0), (living.currentSmart, living.heat.value, living.cool.value));
            living.sendSmartCommand("Schedule");
            living.sendModeCommand("Off");
            living.sync();
            Assert.Equal(("Schedule", 68.0, 75.0), (living.currentSmart, living.heat.value, living.cool.value));
            Assert.Equal(("Off", false), (living.currentMode, living.isOn));
        }

        [Fact]
        public void CelsiusSetPointReachesTheCloudInTenthsOfFahrenheit()
        {
            var chalet = link(Chalet);
            Assert.True(chalet.isCentigrade);
            Assert.Equal((20.0, 21.0, 0.5), (chalet.currentTemp, chalet.heat.value, chalet.heat.step));
            // 21.5 °C is 21.5 × 9 / 5 + 32 = 70.7 °F, which the cloud stores in tenths as 707. The
            // driver reads it back as 21.5.
            chalet.setHeatTemp(21.5);
            chalet.sync();
            Assert.Equal(707, (int)_cloud.Thermostat(Chalet)["runtime"]["desiredHeat"]);
            // The Chalet's hold action is indefinite: its hold has no end.
            Assert.Equal("2035-01-01", (string)_cloud.Thermostat(Chalet)["events"][0]["endDate"]);
            Assert.Equal(21.5, chalet.heat.value);
        }

        [Fact]
        public void PollReportsOnlyChangedThermostats()
        {
            link(Living);
            _ecobee.Poll();
            Assert.Empty(_updated);
            // The cloud keeps temperatures in tenths of °F, so 735 reads as 73.5. Only this
            // thermostat changed, so exactly one update is expected.
            _cloud.Thermostat(Living)["runtime"]["actualTemperature"] = 735;
            _ecobee.Poll();
            Assert.Equal(73.5, Assert.Single(_updated).currentTemp);
        }

        [Fact]
        public void ExpiredAccessTokenIsRenewed()
        {
            var living = link(Living);
            string token = _ecobee.refreshToken;
            // Every access token now gets status code 14 from the cloud. The fact expects the
            // driver to refresh its tokens, which changes the refresh token, and to retry so that
            // setMode still succeeds.
            _cloud.ExpireTokens();
            Assert.True(_ecobee.setMode(living, "heat"));
            Assert.Equal("heat", (string)_cloud.Thermostat(Living)["settings"]["hvacMode"]);
            Assert.NotEqual(token, _ecobee.refreshToken);
        }
    }
}
