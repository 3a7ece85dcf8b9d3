namespace SOLNOTEC.BaseClass
{
    /// <summary>What owns a device in the program that loads the library; handed in by that program.</summary>
    public interface ICPLLCOwner
    {
        string Name { get; }
    }
}
