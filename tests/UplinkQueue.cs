using System;
using System.Collections;
using System.Linq;
using System.Messaging;
using System.Reflection;
using SOLRINEX.Framework.Protocol.App.Messages.General;
using SOLRINEX.Framework.Protocol.Base.Interface.Message;

namespace Tests
{
    /// <summary>
    /// The uplink queue (.\private$\adminq on the RabbitMQ broker that run-tests.sh starts): drains it, and reads
    /// back what the code under test sent.
    /// </summary>
    public static class UplinkQueue
    {
        public const string Path = @".\private$\adminq";

        public static void Drain()
        {
            using (var q = Open())
            {
                try { while (true) q.Receive(TimeSpan.FromMilliseconds(200)); }
                catch (MessageQueueException) { }
            }
        }

        /// <summary>The messages of the next queue message: a bulk message's contents, or the message itself.</summary>
        public static IBaseMessage[] Next()
        {
            using (var q = Open())
            {
                var body = (IBaseMessage)q.Receive(TimeSpan.FromSeconds(5)).Body;
                var bulk = body as AppBulkMessage;
                return bulk != null ? bulk.Messages.ToArray() : new[] { body };
            }
        }

        static MessageQueue Open()
        {
            return new MessageQueue(Path) { Formatter = new BinaryMessageFormatter() };
        }
    }
}
