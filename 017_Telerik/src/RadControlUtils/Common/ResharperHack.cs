namespace Telerik.RadControlUtils
{
    internal class ResharperHack
    {
        public ResharperHack()
        {
        }
    }
}
