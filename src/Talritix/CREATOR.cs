using Talritix;

namespace Talritix
{
    // Works like a factory: returns the shared instance of the Talritix service
    public static class CREATOR
    {

        /// <summary>
        /// Every call returns the same shared instance, so state is common to all callers.
        /// </summary>
        public static Talritix GetTalritix()
        {
            return TalritixImp.GetInstance();
        }
    }
}
