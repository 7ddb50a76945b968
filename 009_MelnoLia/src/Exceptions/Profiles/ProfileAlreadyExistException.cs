/*
 * Signals a duplicate profile, putting the given key into the message, where it is described as
 * number, version and hardware version.
 */
using System;

namespace MelnoLia.Exceptions.Profiles
{
    public class ProfileAlreadyExistException : Exception
    {
        public ProfileAlreadyExistException()
            : base()
        {
        }
        public ProfileAlreadyExistException(string key)
            : base(String.Format("Profile {0} (Number+Version+HWVersion) already exist", key))
        {
        }
    }
}
