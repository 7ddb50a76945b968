// Stand-in for the maker's SOLRINEX.Framework device protocol, which no registry serves: the unit parameter
// catalogue per firmware version (v4 and v5 families), the message factory over it, the MSMQ wrapper and the
// event-tree (profile) validator. The catalogue is a small table per firmware, not the devices' real one.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Messaging;
using System.Xml.Linq;
using SOLRINEX.Framework.Protocol.Base.Interface.Message;
using SOLRINEX.Framework.Protocol.Unit.Interface.Parameters;

namespace SOLRINEX.Framework.Protocol.Unit.Interface.Parameters
{
    public enum ParameterType
    {
        Byte,
        Short,
        Integer,
        String
    }

    public enum ParameterSecurityLevel
    {
        Normal,
        Restricted
    }

    public interface IUnitParameter
    {
        string Name { get; }
        bool IsWritable { get; }
        ParameterType ParamType { get; }
        ParameterSecurityLevel SecurityLevel { get; }
        /// <summary>The smallest value, or for a string the shortest length.</summary>
        long MinValue { get; }
        /// <summary>The largest value, or for a string the longest length.</summary>
        long MaxValue { get; }
    }
}

namespace SOLRINEX.Framework.Protocol.Unit.Catalogue
{
    public class UnitParameter : IUnitParameter
    {
        public UnitParameter(string name, ParameterType type, long min, long max, bool writable, ParameterSecurityLevel level = ParameterSecurityLevel.Normal)
        {
            Name = name;
            ParamType = type;
            MinValue = min;
            MaxValue = max;
            IsWritable = writable;
            SecurityLevel = level;
        }

        public string Name { get; private set; }
        public bool IsWritable { get; private set; }
        public ParameterType ParamType { get; private set; }
        public ParameterSecurityLevel SecurityLevel { get; private set; }
        public long MinValue { get; private set; }
        public long MaxValue { get; private set; }
    }

    /// <summary>The parameters of one firmware version.</summary>
    public class UnitParameterTable
    {
        private readonly IUnitParameter[] parameters;

        public UnitParameterTable(IEnumerable<IUnitParameter> parameters)
        {
            this.parameters = parameters.ToArray();
        }

        public IEnumerable<IUnitParameter> ListParameters()
        {
            return parameters;
        }
    }

    public class UnitProtocolVersion
    {
        public UnitProtocolVersion(UnitParameterTable parameters)
        {
            UnitParameters = parameters;
        }

        public UnitParameterTable UnitParameters { get; private set; }
    }

    /// <summary>The firmware versions of one protocol family, each with its parameters.</summary>
    public abstract class MajorVersionFactoryBase
    {
        private readonly Dictionary<int, UnitProtocolVersion> versions = new Dictionary<int, UnitProtocolVersion>();

        protected void Add(int fw, IEnumerable<IUnitParameter> parameters)
        {
            versions.Add(fw, new UnitProtocolVersion(new UnitParameterTable(parameters)));
        }

        public IEnumerable<int> GetSupportedFWs()
        {
            return versions.Keys;
        }

        public UnitProtocolVersion this[int fw]
        {
            get { return versions[fw]; }
        }
    }
}

namespace SOLRINEX.Framework.Protocol.Unit.v4
{
    using SOLRINEX.Framework.Protocol.Unit.Catalogue;

    public class MajorVersionFactory : MajorVersionFactoryBase
    {
        public static readonly MajorVersionFactory Factory = new MajorVersionFactory();

        private MajorVersionFactory()
        {
            var common = new IUnitParameter[]
            {
                new UnitParameter("ReportInterval", ParameterType.Short, 10, 3600, true),
                new UnitParameter("SpeedLimit", ParameterType.Byte, 0, 250, true),
                new UnitParameter("Odometer", ParameterType.Integer, 0, int.MaxValue, false)
            };
            Add(4100, common);
            Add(4200, common.Concat(new[] { new UnitParameter("DriverKeyTimeout", ParameterType.Short, 0, 600, true) }));
        }
    }
}

namespace SOLRINEX.Framework.Protocol.Unit.v5
{
    using SOLRINEX.Framework.Protocol.Unit.Catalogue;

    public class MajorVersionFactory : MajorVersionFactoryBase
    {
        public static readonly MajorVersionFactory Factory = new MajorVersionFactory();

        private MajorVersionFactory()
        {
            var common = new IUnitParameter[]
            {
                new UnitParameter("ReportInterval", ParameterType.Short, 10, 3600, true),
                new UnitParameter("SpeedLimit", ParameterType.Byte, 0, 250, true),
                new UnitParameter("Odometer", ParameterType.Integer, 0, int.MaxValue, true),
                new UnitParameter("ApnName", ParameterType.String, 0, 32, true, ParameterSecurityLevel.Restricted)
            };
            var gps = new UnitParameter("GpsFilter", ParameterType.Byte, 0, 10, true);
            Add(5300, common);
            Add(5348, common.Concat(new[] { gps }));
            Add(5400, common.Concat(new IUnitParameter[] { gps, new UnitParameter("SerialNumber", ParameterType.String, 0, 10, false) }));
        }
    }
}

namespace SOLRINEX.Framework.Protocol.Unit.EventTree
{
    /// <summary>Validates a profile's event tree: the XML must parse; the result counts the Event elements without a Name.</summary>
    public static class EventTreeValidator
    {
        public static int ValidateXml(string xml)
        {
            XDocument doc = XDocument.Parse(xml);
            return doc.Descendants("Event").Count(e => string.IsNullOrEmpty((string)e.Attribute("Name")));
        }
    }
}

namespace SOLRINEX.Framework.Protocol.Factory
{
    public enum MessageSerialazationType
    {
        Binary
    }

    public class MSMQWrapper
    {
        /// <summary>Wraps a message into a queue message: the body binary-formatted, labelled with its type and send time.</summary>
        public Message Wrap(IBaseMessage message, MessageSerialazationType type, DateTime sendTime, MessageQueue responseQueue)
        {
            return new Message(message, new BinaryMessageFormatter())
            {
                Label = message.GetType().Name + " " + sendTime.ToString("o", CultureInfo.InvariantCulture)
            };
        }
    }

    public static class MessageFactory
    {
        public static readonly MSMQWrapper MSMQWrapper = new MSMQWrapper();

        /// <summary>The firmware's parameters: 4xxx firmware is the v4 family, 5xxx the v5 one; others have none.</summary>
        private static IEnumerable<IUnitParameter> Parameters(int fw)
        {
            if (Unit.v4.MajorVersionFactory.Factory.GetSupportedFWs().Contains(fw))
                return Unit.v4.MajorVersionFactory.Factory[fw].UnitParameters.ListParameters();
            if (Unit.v5.MajorVersionFactory.Factory.GetSupportedFWs().Contains(fw))
                return Unit.v5.MajorVersionFactory.Factory[fw].UnitParameters.ListParameters();
            return Enumerable.Empty<IUnitParameter>();
        }

        public static bool IsParamSupported(string parameterName, int softwareVersion)
        {
            return Parameters(softwareVersion).Any(p => p.Name == parameterName);
        }

        public static IEnumerable<IUnitParameter> UnitListReadParameters(string fwVersion)
        {
            return Parameters(int.Parse(fwVersion, CultureInfo.InvariantCulture));
        }

        public static IEnumerable<IUnitParameter> UnitListWriteParameters(string fwVersion)
        {
            return UnitListReadParameters(fwVersion).Where(p => p.IsWritable);
        }

        public static IEnumerable<IUnitParameter> UnitListReadParameters(uint unitId)
        {
            return Parameters(SoftwareVersion(unitId));
        }

        public static IEnumerable<IUnitParameter> UnitListWriteParameters(uint unitId)
        {
            return UnitListReadParameters(unitId).Where(p => p.IsWritable);
        }

        /// <summary>The unit's software version as CoreDB (connection string "CoreDB") keeps it; 0 when unknown.</summary>
        private static int SoftwareVersion(uint unitId)
        {
            using (var connection = new SqlConnection(ConfigurationManager.ConnectionStrings["CoreDB"].ConnectionString))
            using (var command = new SqlCommand("SELECT SoftwareVersion FROM dbo.vDevices WHERE ID = @id", connection))
            {
                command.Parameters.AddWithValue("@id", unitId.ToString(CultureInfo.InvariantCulture));
                connection.Open();
                object value = command.ExecuteScalar();
                return value == null || value is DBNull ? 0 : Convert.ToInt32(value);
            }
        }
    }
}
