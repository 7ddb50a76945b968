/*
 * Carries a device's serial number and IMEI as a serializable data contract, and extends it with a
 * unit id and an error text. Every value is set through the constructors, and Error alone can also
 * be changed afterwards. The constructor below passes its arguments down to the base constructor,
 * which stores the serial number and IMEI.
 */
using System.Runtime.Serialization;

namespace MelnoLia.Common.Contracts
{
    [DataContract]
    public class IMEISerial
    {
        private string _IMEI;
        private string _SerialNumber;

        #region properties
        [DataMember]
        public string IMEI
        {
            get { return _IMEI; }
            private set { _IMEI = value; }
        }

        [DataMember]
        public string SerialNumber
        {
            get { return _SerialNumber; }
            private set { _SerialNumber = value; }
        }
        #endregion
        #region C'tor

        /// <summary>
        /// The serial number comes first and the IMEI second, so callers must not swap these two
        /// strings.
        /// </summary>
        public IMEISerial(string serialNumber, string imei)
        {
            SerialNumber = serialNumber;
            IMEI = imei;
        }
        #endregion

    }

    [DataContract]
    public class UnitIMEI : IMEISerial
    {
        #region Private Members
        private int _UnitId;
        private string _Error;
        #endregion

        #region Properties

        [DataMember]
        public int UnitId
        {
            get { return _UnitId; }
            private set { _UnitId = value; }
        }

        [DataMember]
        public string Error
        {
            // Error has the only public setter, so it can be filled in after the object is built.
            get { return _Error; }
            set { _Error = value; }
        }
        #endregion //Properties

        #region Constructor

        /// <summary>
        /// The IMEI comes before the serial number here, the reverse of the base constructor; the
        /// base call reorders them.
        /// </summary>
        public UnitIMEI(int unitId, string imei, string serialNumber, string error)
            :base(serialNumber,imei)
        {
            UnitId = unitId;
            Error  = error;
        }
        #endregion //Constructor
    }
}
