using System;
using System.Runtime.Serialization;
using SOLRINEX.ServiceModel.Dispatcher;

/// <summary>
/// The SOLRINEX Service Host uses this public class to verify that the fault passed back from an operation is 
/// of type IFaultDetail, meaning that the data can be passed back to the client.
/// </summary>
[DataContract]
public class ServiceFault : IFaultDetail
{
    /// <summary>
    /// Every field is a data member so that the fault detail reaches the client.
    /// </summary>
    [DataMember]
    public ServiceFaultType FaultType { get; set; }

    [DataMember]
    public DateTime FaultDateTime { get; set; }

    [DataMember]
    public string Message { get; set; }

    [DataMember]
    public string FaultReasonDescription { get; set; }

    [DataMember]
    public string FaultSubCodeName { get; set; }

    public ServiceFault(string message, ServiceFaultType faultType)
    {
        this.Message = message;
        // Local server time, not UTC, so clients in other zones see the server's clock.
        this.FaultDateTime = DateTime.Now;
        this.FaultType = faultType;
        this.FaultReasonDescription = message;
        // The sub-code is the enum name, so renaming a ServiceFaultType member changes what
        // clients receive.
        this.FaultSubCodeName = faultType.ToString();
    }

    /// <summary>
    /// Uses SOLRINEXException as the default fault type, with the message repeated as the reason.
    /// </summary>
    public ServiceFault(string message)
    {
        this.Message = message;
        this.FaultDateTime = DateTime.Now;
        this.FaultType = ServiceFaultType.SOLRINEXException;
        this.FaultReasonDescription = message;
        this.FaultSubCodeName = FaultType.ToString();
    }
}
