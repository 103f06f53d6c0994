/*
 * Base form that records each instance in a shared weak-reference list, offers an overridable
 * no-op hook for object arrays, and rethrows exceptions after flagging them.
 */
using System;
using System.Collections.Generic;
using System.Media;
using System.Windows.Forms;
using Microsoft;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Runtime.CompilerServices;

namespace WS4000
{
    public class ThreadMarshalForm : Form
    {
        public delegate void processThreadMsgDel(ref object[] parms);
        public delegate void raiseExceptionDel(Exception ex);
        public bool exceptionRaised;

        /// <summary>
        /// Weak references keep this list from holding instances alive; the lock serializes adds
        /// from concurrent constructors.
        /// </summary>
        private static List<WeakReference> __ENCList = new List<WeakReference>();
        public ThreadMarshalForm()
        {
            lock (__ENCList)
                __ENCList.Add(new WeakReference(this));
        }
        public void raiseException(Exception ex)
        {

            // Set before throwing, so the flag stays true after the exception propagates.
            this.exceptionRaised = true;
            throw ex;
        }

        public virtual void processThreadMsg(ref object[] parms)
        {
        }
    }
}
