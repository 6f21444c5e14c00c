namespace Telerik.RadControlUtils
{
    /// <summary>
    /// Summary description for ResharperHack.
    /// </summary>
    internal class ResharperHack
    {
        public ResharperHack()
        {
        }
    }
}
