namespace SOLNOTEC.SDK.Extension
{
    /// <summary>A list of buttons on a UI: number buttons named after item, for a profile and cover type.</summary>
    public class CPLLCSDKExtensionUIButtonList
    {
        protected readonly string _profile;
        protected readonly int _coverType;
        protected readonly int _size;
        protected readonly string _item;
        protected readonly int _number;

        public CPLLCSDKExtensionUIButtonList(string profile, int coverType, int size, string item, int number)
        {
            _profile = profile;
            _coverType = coverType;
            _size = size;
            _item = item;
            _number = number;
        }
    }
}
