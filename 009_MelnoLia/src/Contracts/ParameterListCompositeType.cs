/*
 * Serializable reply holding a list of ParameterList entries; the constructor starts the list
 * empty so Add works at once, and entries keep their insertion order.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using MelnoLia.Contracts.ContractTypes;

namespace MelnoLia.Contracts
{
    [DataContract]
    public class ParameterListCompositeType
    {
        [DataMember]
        public List<ParameterList> Parameters { get; set; }

        public ParameterListCompositeType()
        {
            this.Parameters = new List<ParameterList>();
        }

        public void Add(ParameterList item)
        {
            Parameters.Add(item);
        }
    }
}
