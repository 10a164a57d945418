using Microsoft.VisualBasic.Devices;

namespace seep.My
{
    /// <summary>
    /// The VB application object of the converted code: My.MyProject.Computer.
    /// </summary>
    internal static class MyProject
    {
        private static readonly Computer computer = new Computer();

        internal static Computer Computer
        {
            get { return computer; }
        }
    }
}
