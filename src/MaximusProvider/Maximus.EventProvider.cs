/*
 * Undoes the provider's event connection to the keyboard: holding the provider's monitor, it
 * unadvises every sink helper by its cookie, releases the connection point and drops both
 * references.
 */
using System;
using System.Runtime.InteropServices;
namespace MaximusCOMLib
{
    internal sealed partial class _IKeyboardEvents_EventProvider
    {
        public void Finalize()
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                // After the nulling below, a repeated call skips the teardown.
                if (this.m_ConnectionPoint != null)
                {
                    foreach (_IKeyboardEvents_SinkHelper helper in this.m_aEventSinkHelpers)
                    {
                        this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                    }
                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                    this.m_ConnectionPoint = null;
                    this.m_aEventSinkHelpers = null;
                }
            }
            finally
            {
                // Exiting in finally releases the monitor even if Unadvise or ReleaseComObject
                // throws.
                System.Threading.Monitor.Exit(this);
            }
        }
    }
}
