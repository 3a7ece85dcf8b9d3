namespace SOLNOTEC.SDK.Extension
{
    /// <summary>A button list of which one entry is current at a time.</summary>
    public class CPLLCSDKExtensionUIListInterlock : CPLLCSDKExtensionUIButtonList
    {
        private string _current = string.Empty;

        public CPLLCSDKExtensionUIListInterlock(string profile, int coverType, int size, string item, int number) : base(profile, coverType, size, item, number) { }

        /// <summary>The current entry; empty before any.</summary>
        public string Current => _current;

        /// <summary>Makes mode the current entry, replacing the one before.</summary>
        public void setMode(string mode)
        {
            _current = mode ?? string.Empty;
        }
    }
}
