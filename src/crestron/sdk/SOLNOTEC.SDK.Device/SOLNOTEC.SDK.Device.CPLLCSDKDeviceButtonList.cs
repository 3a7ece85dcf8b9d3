using System;
using SOLNOTEC.BaseClass;
using SOLNOTEC.SDK.Extension;

namespace SOLNOTEC.SDK.Device
{
    /// <summary>A device's list of buttons for its owner's UI; the list itself comes from newList.</summary>
    public class CPLLCSDKDeviceButtonList
    {
        private readonly ICPLLCOwner _owner;
        private readonly SOLNOTECListButtonsDevice _device;
        protected readonly CPLLCSDKExtensionUIButtonList _list;

        public Action<string> onConsole;

        public CPLLCSDKDeviceButtonList(ICPLLCOwner owner, SOLNOTECListButtonsDevice device, string item, int number)
        {
            _owner = owner;
            _device = device;
            _list = newList(item, number);
        }

        protected ICPLLCOwner owner() => _owner;

        protected SOLNOTECListButtonsDevice device() => _device;

        /// <summary>The profile the UI list is made for: its owner's.</summary>
        protected string systemProfile() => _owner.Name;

        protected virtual CPLLCSDKExtensionUIButtonList newList(string item, int number)
        {
            return new CPLLCSDKExtensionUIButtonList(systemProfile(), _device.coverType, 100, item, number);
        }
    }
}
