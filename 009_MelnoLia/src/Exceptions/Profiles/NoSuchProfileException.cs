/*
 * Exception for an unknown profile id; ServiceFaultConverter maps it to NoSuchProfile.
 */
using System;

namespace MelnoLia.Exceptions.Profiles
{
    public class NoSuchProfileException : Exception
    {
        public NoSuchProfileException(int profileId)
            : base(string.Format("Profile id #{0} does not exist", profileId))
        {
        }
    }
}
