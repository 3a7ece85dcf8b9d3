/*
 * Checks that the list interlock starts with an empty current entry and, after two successive
 * setMode calls, reports only the last mode as current.
 */
using SOLNOTEC.BaseClass;
using SOLNOTEC.SDK.Device;
using Xunit;

namespace SOLNOTEC.Tests
{
    public class ListInterlockTests
    {
        /// <summary>
        /// Minimal owner stub that supplies only a fixed name.
        /// </summary>
        private class Owner : ICPLLCOwner
        {
            public string Name => "Room";
        }

        [Fact]
        public void SetModeKeepsOneEntryCurrent()
        {
            var list = new CPLLCSDKDeviceListInterlock(new Owner(), new SOLNOTECListButtonsDevice(), "Preset");
            Assert.Equal(string.Empty, list.Current);
            list.setMode("Movie");
            list.setMode("Music");
            Assert.Equal("Music", list.Current);
        }
    }
}
