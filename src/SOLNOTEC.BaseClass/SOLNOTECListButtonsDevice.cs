namespace SOLNOTEC.BaseClass
{
    /// <summary>A device shown as a list of buttons.</summary>
    public class SOLNOTECListButtonsDevice
    {
        public int coverType { get; set; }
    }
}
