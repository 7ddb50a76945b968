/*
 * Wraps a protocol message into a binary-serialized MSMQ message, passing the current local time,
 * and sends it to the queue path held in application settings, with delivery options taken from
 * the same settings.
 */
using SOLRINEX.Framework.Protocol.Base.Interface.Message;
using SOLRINEX.Framework.Protocol.Factory;
using MelnoLia.Common.Properties;
using System;
using System.Messaging;

namespace MelnoLia.Common {
    /// <summary>
    ///  Distributes messages to core listeners
    /// </summary>
    public static class MessageDistributer {
        /// <summary>
        /// Distributes a message to Core listneres
        /// </summary>
        public static void DistributeDataMessage(IBaseMessage message) {
            // A new queue object is created and disposed on every call, so nothing is shared
            // between sends.
            using (MessageQueue q = new MessageQueue(Settings.Default.MSMQQueuePath)) {
                Message m = MessageFactory.MSMQWrapper.Wrap(message, MessageSerialazationType.Binary, DateTime.Now, null);
                m.Recoverable = Settings.Default.MSMQsendRecoverable;
                m.UseDeadLetterQueue = Settings.Default.MSMQUseDeadLetter;
                m.UseJournalQueue = Settings.Default.MSMQUseJournal;
                m.TimeToReachQueue = Settings.Default.MSMQTimeReachQueue;
                q.Send(m);
            }
        }
    }
}
