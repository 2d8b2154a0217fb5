using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace galrarix.XLAddin
{
    /// <summary>
    /// Creates the template of the COM event sink .
    /// </summary>
    public class SinkHelper : IDisposable
    {
        private IConnectionPoint m_oConnectionPoint;
        /// <summary>
        /// A cookie of 0 means not connected. Connect and disconnect both check this value.
        /// </summary>
        private int m_Cookie;
        public SinkHelper(object app, object eventSink, Guid guid)
        {
            m_oConnectionPoint = null;
            m_Cookie = 0;
            this.SetupConnection(app, eventSink, guid);

        }

        public void SetupConnection(object app, object eventSink, Guid guid)
        {
            // Guards against advising twice, since each Advise would deliver events once more.
            if (m_Cookie != 0) return; //Sink already connected
            try
            {
                //re-cast source instance as ConnectionPointContainer type.
                IConnectionPointContainer connectionPointContainer =
                    (IConnectionPointContainer)app;

                //Locate the IConnectionPoint (sending interface) object 
                //that matches the GUID that Excel VBA will sink.
                connectionPointContainer.FindConnectionPoint(ref guid, out m_oConnectionPoint);

                //Get the GUID of the sending interface.
                Guid guidOutgoingInterface;

                // The returned interface GUID is not used afterwards.
                m_oConnectionPoint.GetConnectionInterface(out guidOutgoingInterface);


                //Connect our sink object to IConnectionPoint.
                m_oConnectionPoint.Advise(eventSink, out m_Cookie);
            }
            catch (Exception ex)
            {
                // Rethrowing with throw ex resets the stack trace to this line.
                throw ex;
            }
        }

        public void RemoveConnection()
        {
            // Does nothing when never connected or already removed, so Dispose can run more than
            // once.
            if (m_Cookie != 0)
            {
                //release the adviser. The next two lines work the same as in VB when 
                //using the AddressOf without the RemoveHandler const.
                m_oConnectionPoint.Unadvise(m_Cookie);
                m_oConnectionPoint = null;
                m_Cookie = 0;
            }
        }
        public void Dispose()
        {
            this.RemoveConnection();

        }
    }

}
