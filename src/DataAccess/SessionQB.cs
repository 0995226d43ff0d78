/*
 * Holds one QuickBooks desktop connection and session, plus the request set built on it.
 * initSession must run before RespuestaMsgSet or SessionManager are used. closeQB undoes only the
 * steps that the flags record as completed.
 */
using System;
using System.Runtime.InteropServices;
using Interop.QBFC13;
namespace Model.DataAccess
{
    public class SessionQB
    {
        public SessionQB()
        {
        }

        public void initSession()
        {
            this.SessionManager = new QBSessionManager();
            this.SessionBegun = false;
            this.ConnectionOpen = false;
            this.RespuestaMsgSet = SessionManager.CreateMsgSetRequest("US", 13, 0);
            // With roeContinue, later requests in the set still run after one of them fails.
            this.RespuestaMsgSet.Attributes.OnError = ENRqOnError.roeContinue;
            this.SessionManager.OpenConnection("", "QuickBooks Facturacion Electronica");
            this.ConnectionOpen = true;
            // A null file name with omDontCare uses the company file already open in QuickBooks,
            // in whatever mode it was opened.
            SessionManager.BeginSession(null, ENOpenMode.omDontCare);
            SessionBegun = true;
        }
        public bool isOpen()
        {
            return (this.ConnectionOpen && this.SessionBegun);
        }
        public void closeQB()
        {
            if (SessionBegun)
            {
                this.SessionManager.EndSession();
            }
            if (ConnectionOpen)
            {
                this.SessionManager.CloseConnection();
            }
        }
        public IMsgSetRequest RespuestaMsgSet { get; set; }
        public QBSessionManager SessionManager { get; set; }
        public bool SessionBegun { get; set; }
        public bool ConnectionOpen { get; set; }
    }
}
