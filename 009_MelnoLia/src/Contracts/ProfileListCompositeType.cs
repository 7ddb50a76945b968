/*
 * Data contract that returns a list of profiles together with the request Guid, so the caller can
 * match the reply to its request. The parameterless constructor creates the empty list that Add
 * appends to.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using MelnoLia.Contracts.ContractTypes;

namespace MelnoLia.Contracts
{
    [DataContract]
    public class ProfileListCompositeType
    {
        private List<Profile> profiles = null;
        [DataMember]
        public List<Profile> Profiles 
        {
            get
            {
                return this.profiles;
            }
            set
            {
                this.profiles = value;
            }
        }
        
        private Guid requestId;
        [DataMember]
        public Guid RequestId 
        {
            get
            {
                return this.requestId;
            }
            set
            {
                this.requestId = value;
            }
        }

        /// <summary>
        /// Create an empty list of profiles
        /// </summary>
        public ProfileListCompositeType()
        {
            // Add writes straight into this field, so if Profiles is later set to null, Add throws
            // instead of starting a new list.
            this.profiles = new List<Profile>();
        }

        public void Add(Profile item)
        {
            profiles.Add(item);
        }
    }
}
