using System;

namespace Talritix
{
    /// <summary>
    /// Base of the user data that SaveUserData and GetUserData keep; its public fields are saved.
    /// </summary>
    [Serializable]
    public abstract class SecureData
    {
    }
}
