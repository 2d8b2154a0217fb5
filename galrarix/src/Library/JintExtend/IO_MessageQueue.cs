/*
 * Gives scripts a small set of MSMQ operations through System.Messaging: creating a queue, sending
 * text messages, receiving or peeking by position or by id, and purging. Each method opens its own
 * MessageQueue object on the given path inside a using block, so nothing stays open between calls.
 * Send turns the data into a string and returns the new message's id, which ReceiveById and
 * PeekById accept later. The read methods share one pattern: clamp the wait to zero or more, map a
 * timeout to null, rethrow other queue errors as a plain Exception, and read the body as an XML
 * string. Every method returns early on a null or blank path.
 */
using galrarix.Library;
using System;
using System.Messaging;

namespace galrarix.Library.JintExtend
{
    /// <summary>
    /// Script-facing wrapper over System.Messaging queues; queue paths are not put through the path
    /// access check.
    /// </summary>
    public class IO_MessageQueue
    {
        Sys_Context context;
        public IO_MessageQueue(Sys_Context context)
        {
            this.context = context;
        }

        public void Create(string path)
        {
            // Same as calling the full overload with an empty label and no journal queue.
            Create(path, "", false);
        }

        public void Create(string path, string label)
        {
            Create(path, label, false);
        }

        public void Create(string path, string label, bool useJournalQueue)
        {
            // A null or blank path returns without doing anything.
            if (path == null || path.Trim().Length == 0)
            {
                return;
            }
            using (var messageQueue = new MessageQueue())
            {
                messageQueue.Path = path;
                // An existing queue is left as it is, so label and journal settings apply only to
                // a newly created queue.
                if (!MessageQueue.Exists(path))
                {
                    // Create returns a MessageQueue for the new queue, and the journal flag and
                    // label are set on it after creation, each assignment writing that property to
                    // the queue.
                    var mq = MessageQueue.Create(path);
                    mq.UseJournalQueue = useJournalQueue;
                    mq.Label = label;
                }
            }
        }

        public string Send(string path, object data)
        {
            // Defaults are an empty label, a priority of -1 that stays Normal, and a body type of
            // -1 that is left alone.
            return Send(path, data, "", -1, -1);
        }

        public string Send(string path, object data, string label)
        {
            return Send(path, data, label, -1, -1);
        }

        public string Send(string path, object data, string label, int priority0to7)
        {
            return Send(path, data, label, priority0to7, -1);
        }

        /// <summary>
        /// A priority outside 0 to 7 keeps Normal, and a negative bodyType leaves the message's
        /// default body type.
        /// </summary>
        public string Send(string path, object data, string label, int priority0to7, int bodyType)
        {
            // A blank path gives an empty string rather than null, unlike the read methods, so
            // callers testing for a missing id should check for both.
            if (path == null || path.Trim().Length == 0)
            {
                return "";
            }
            using (var messageQueue = new MessageQueue())
            {
                messageQueue.Path = path;
                // Sending to a missing queue creates it with default settings first.
                if (!MessageQueue.Exists(path))
                {
                    // A queue created here gets none of the label or journal settings that Create
                    // would apply.
                    MessageQueue.Create(path);
                }
                var message = new Message();
                if (data == null)
                {
                    message.Body = null;
                }
                else
                {
                    // Non-null data is turned into text by FormatObject before it becomes the
                    // body.
                    message.Body = galrarix.Library.Strings.FormatObject(data);
                }
                message.Label = label;
                if (bodyType >= 0)
                {
                    message.BodyType = bodyType;
                }
                // Normal is set first so that any value not matched below, such as 8 or -1, keeps
                // it; for example, 5 maps to High and 0 to Lowest.
                message.Priority = MessagePriority.Normal;
                if (priority0to7 == 0)
                {
                    message.Priority = MessagePriority.Lowest;
                }
                else if (priority0to7 == 1)
                {
                    message.Priority = MessagePriority.VeryLow;
                }
                else if (priority0to7 == 2)
                {
                    message.Priority = MessagePriority.Low;
                }
                else if (priority0to7 == 3)
                {
                    message.Priority = MessagePriority.Normal;
                }
                else if (priority0to7 == 4)
                {
                    message.Priority = MessagePriority.AboveNormal;
                }
                else if (priority0to7 == 5)
                {
                    message.Priority = MessagePriority.High;
                }
                else if (priority0to7 == 6)
                {
                    message.Priority = MessagePriority.VeryHigh;
                }
                else if (priority0to7 == 7)
                {
                    message.Priority = MessagePriority.Highest;
                }
                message.UseEncryption = false;
                // The string body goes out through the queue's default formatter, and the read
                // methods decode it with an XmlMessageFormatter for System.String.
                messageQueue.Send(message);
                // The returned id can be passed to ReceiveById or PeekById to target this message.
                return message.Id;
            }
        }

        public object Receive(string path)
        {
            // A zero wait turns this into a non-blocking poll that returns null at once when the
            // queue is empty.
            return Receive(path, 0);
        }

        public object Receive(string path, int waitSeconds)
        {
            if (path == null || path.Trim().Length == 0)
            {
                return null;
            }
            using (var messageQueue = new MessageQueue())
            {
                messageQueue.Path = path;
                var message = new Message();
                // A negative wait is clamped to zero, so the call never waits forever.
                if (waitSeconds < 0)
                {
                    // For example, -5 becomes 0, while 30 gives a 30-second TimeSpan below.
                    waitSeconds = 0;
                }
                try
                {
                    // With a zero wait this returns at once, and an empty queue raises IOTimeout.
                    message = messageQueue.Receive(new TimeSpan(0, 0, waitSeconds));
                }
                catch (MessageQueueException ex)
                {
                    // A timeout means no message and gives null; other queue errors are rethrown
                    // with their message.
                    if (ex.MessageQueueErrorCode == MessageQueueErrorCode.IOTimeout)
                    {
                        return null;
                    }
                    // Only the text of the original error is kept; its error code does not carry
                    // into the new Exception.
                    throw new Exception("Message Queue Error: " + ex.Message);
                }
                catch
                {
                    // Any error other than a queue error also gives null, so a null result can
                    // mean more than an empty queue.
                    return null;
                }
                // The body is read as an XML-serialized string; a body of another type fails when
                // Body is read.
                message.Formatter = new XmlMessageFormatter(new string[] { "System.String,mscorlib" });
                // Receive has already removed the message by this point, so if reading Body fails,
                // the message is gone from the queue.
                return message.Body;
            }
        }

        public object ReceiveById(string path, string id)
        {
            // With a zero wait, the call gives up at once when no message with that id is found,
            // and the caller sees null.
            return ReceiveById(path, id, 0);
        }

        public object ReceiveById(string path, string id, int waitSeconds)
        {
            if (path == null || path.Trim().Length == 0)
            {
                return null;
            }
            using (var messageQueue = new MessageQueue())
            {
                messageQueue.Path = path;
                var message = new Message();
                if (waitSeconds < 0)
                {
                    waitSeconds = 0;
                }
                try
                {
                    // Removes only the message whose id matches, wherever it sits, leaving the
                    // other messages in place and in order.
                    message = messageQueue.ReceiveById(id, new TimeSpan(0, 0, waitSeconds));
                }
                catch (MessageQueueException ex)
                {
                    if (ex.MessageQueueErrorCode == MessageQueueErrorCode.IOTimeout)
                    {
                        return null;
                    }
                    // Matches Receive: any queue error other than a timeout becomes a plain
                    // Exception carrying the original text.
                    throw new Exception("Message Queue Error: " + ex.Message);
                }
                catch
                {
                    return null;
                }
                message.Formatter = new XmlMessageFormatter(new string[] { "System.String,mscorlib" });
                // The same string formatter as Receive is set before Body is read, so the body has
                // to be an XML-serialized string.
                return message.Body;
            }
        }

        public object Peek(string path)
        {
            // With a zero wait, this returns the front message's body, or null when the queue is
            // empty.
            return Peek(path, 0);
        }


        public object Peek(string path, int waitSeconds)
        {
            if (path == null || path.Trim().Length == 0)
            {
                return null;
            }
            using (var messageQueue = new MessageQueue())
            {
                messageQueue.Path = path;
                var message = new Message();
                if (waitSeconds < 0)
                {
                    waitSeconds = 0;
                }
                try
                {
                    // Peek leaves the message in the queue, so repeated calls return the same
                    // message.
                    message = messageQueue.Peek(new TimeSpan(0, 0, waitSeconds));
                }
                catch (MessageQueueException ex)
                {
                    if (ex.MessageQueueErrorCode == MessageQueueErrorCode.IOTimeout)
                    {
                        return null;
                    }
                    throw new Exception("Message Queue Error: " + ex.Message);
                }
                catch
                {
                    return null;
                }
                message.Formatter = new XmlMessageFormatter(new string[] { "System.String,mscorlib" });
                // Reading the body does not remove the message, so it stays available to a later
                // Receive or ReceiveById.
                return message.Body;
            }
        }

        public string PeekGetId(string path)
        {
            // Paired with ReceiveById, this lets a script read the front message's id and later
            // remove exactly that message, even if other messages have arrived in between.
            return PeekGetId(path, 0);
        }

        public string PeekGetId(string path, int waitSeconds)
        {
            if (path == null || path.Trim().Length == 0)
            {
                // A blank path gives null here, not the empty string that Send returns.
                return null;
            }
            using (var messageQueue = new MessageQueue())
            {
                messageQueue.Path = path;
                var message = new Message();
                if (waitSeconds < 0)
                {
                    waitSeconds = 0;
                }
                try
                {
                    message = messageQueue.Peek(new TimeSpan(0, 0, waitSeconds));
                }
                catch (MessageQueueException ex)
                {
                    if (ex.MessageQueueErrorCode == MessageQueueErrorCode.IOTimeout)
                    {
                        return null;
                    }
                    throw new Exception("Message Queue Error: " + ex.Message);
                }
                catch
                {
                    return null;
                }
                // Only the id is read, so no formatter is needed here.
                return message.Id;
            }
        }

        public object PeekById(string path, string id)
        {
            return PeekById(path, id, 0);
        }

        public object PeekById(string path, string id, int waitSeconds)
        {
            if (path == null || path.Trim().Length == 0)
            {
                return null;
            }
            using (var messageQueue = new MessageQueue())
            {
                messageQueue.Path = path;
                var message = new Message();
                if (waitSeconds < 0)
                {
                    waitSeconds = 0;
                }
                try
                {
                    // The message stays in the queue, and only its body is copied out.
                    message = messageQueue.PeekById(id, new TimeSpan(0, 0, waitSeconds));
                }
                catch (MessageQueueException ex)
                {
                    if (ex.MessageQueueErrorCode == MessageQueueErrorCode.IOTimeout)
                    {
                        return null;
                    }
                    throw new Exception("Message Queue Error: " + ex.Message);
                }
                catch
                {
                    return null;
                }
                message.Formatter = new XmlMessageFormatter(new string[] { "System.String,mscorlib" });
                // The same string formatter applies, so a body sent through Send decodes back to
                // its text.
                return message.Body;
            }
        }

        public void Purge(string path)
        {
            // A blank path is ignored, matching the early returns of the other methods.
            if (path == null || path.Trim().Length == 0)
            {
                return;
            }
            using (var messageQueue = new MessageQueue())
            {
                messageQueue.Path = path;
                // Removes every message in the queue without returning them.
                messageQueue.Purge();
            }
        }
    }
}
