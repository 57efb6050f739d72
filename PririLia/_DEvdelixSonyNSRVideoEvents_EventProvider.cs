using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Threading;


namespace PririLia
{
	// Provide the implementation of the _DEvdelixSonyNSRVideoEvents_Event interface as private so it won't be exposed.
	[ClassInterface(ClassInterfaceType.None)]
	internal sealed class _DEvdelixSonyNSRVideoEvents_EventProvider : _DEvdelixSonyNSRVideoEvents_Event, IDisposable
	{
		#region _DEvdelixSonyNSRVideoEvents_Event Members

		// Adds a new event handler.
		public void add_NewFrame(_DEvdelixSonyNSRVideoEvents_NewFrameEventHandler newDelegate)
		{
			// Lock the object so no other threads can have access.
			Monitor.Enter(this);
			try 
			{
				// See if this is the first event being added.
				if (m_ConnectionPoint == null)
					Init();

				// Create an event sink and have it point to the specified subscriber delegate.
				_DEvdelixSonyNSRVideoEvents_SinkHelper aSinkHelper = new _DEvdelixSonyNSRVideoEvents_SinkHelper();
				int aCookie = 0;

				// Have the connection point add the sink helper to its list of sinks.
				m_ConnectionPoint.Advise(aSinkHelper, out aCookie);
				// Unadvise needs the cookie from Advise; without it the sink cannot be detached
				// later.
				aSinkHelper.m_dwCookie = aCookie;
				aSinkHelper.m_NewFrameDelegate = newDelegate;

				// Remember the sink helper in the list of sinks.
				m_aEventSinkHelpers.Add(aSinkHelper);
			}
			finally
			{
				// Release the lock.
				Monitor.Exit(this);
			}
		}

		// Removes an existing event delegate.
		public void remove_NewFrame(_DEvdelixSonyNSRVideoEvents_NewFrameEventHandler delegateToRemove)
		{
			// Lock the object so no other threads can have access.
			Monitor.Enter(this);
			try 
			{
				// Verify that we have a valid sink list to remove.
				if (m_aEventSinkHelpers != null)
				{
					// Search each sink in our list until we find one that matches.
					int aSinkCount = m_aEventSinkHelpers.Count;
					// aSinkCount is taken before RemoveAt; the loop breaks right after removing,
					// so shifted indexes are never read.
					for(int i = 0; i < aSinkCount; i++)
					{
						_DEvdelixSonyNSRVideoEvents_SinkHelper aSinkHelper = (_DEvdelixSonyNSRVideoEvents_SinkHelper)m_aEventSinkHelpers[i];
						// Delegate equality compares target and method, so if one handler was
						// added twice, each call removes only the first matching sink.
						if (aSinkHelper.m_NewFrameDelegate != null && aSinkHelper.m_NewFrameDelegate.Equals(delegateToRemove))
						{
							// Found it, now remove it from the list.
							m_aEventSinkHelpers.RemoveAt(i);

							// Unadvise with the connection point.
							m_ConnectionPoint.Unadvise(aSinkHelper.m_dwCookie);

							// If this is the last delegate in our list then clean up the connection point.
							if (aSinkCount == 1)
							{
								// With the last sink gone, the connection point is released and
								// both fields are cleared, so the next add_NewFrame runs Init and
								// finds the connection point again.
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}
							break;
						}
					}
				}
			}
			finally
			{
				// Release the lock.
				Monitor.Exit(this);
			}
		}

		// C# cannot let add_NewFrame and remove_NewFrame implement the event, so the event forwards to them.
		event _DEvdelixSonyNSRVideoEvents_NewFrameEventHandler _DEvdelixSonyNSRVideoEvents_Event.NewFrame
		{
			add { add_NewFrame(value); }
			remove { remove_NewFrame(value); }
		}
		#endregion

		#region Helper Functions

		// Constructor
		public _DEvdelixSonyNSRVideoEvents_EventProvider(object aContainer)
		{
			// Throws InvalidCastException here if aContainer does not implement
			// IConnectionPointContainer.
			m_ConnectionPointContainer = (IConnectionPointContainer)aContainer;
		}

		// Initializes the receiving connection point.
		private void Init()
		{
			IConnectionPoint aConnectionPoint = null;

			// Find the connection point and attach this event provider to it.
			System.Guid aGuid = new Guid(0x215F9B5B, 0x458B, 0x4994, 0xAF, 0xDE, 0xBD, 0x0F, 0xE2, 0xA2, 0xDD, 0x4C);
			m_ConnectionPointContainer.FindConnectionPoint(ref aGuid, out aConnectionPoint);	
			m_ConnectionPoint = aConnectionPoint;

			// Create a new sink list.
			m_aEventSinkHelpers = new ArrayList();
		}

		public void Dispose()
		{
			// Lock the object so no other threads can have access.
			Monitor.Enter(this);
			try
			{
				// Unadvise each sink still in our list and release the connection point, as removing the last delegate does.
				if (m_ConnectionPoint != null)
				{
					foreach (_DEvdelixSonyNSRVideoEvents_SinkHelper aSinkHelper in m_aEventSinkHelpers)
						m_ConnectionPoint.Unadvise(aSinkHelper.m_dwCookie);
					Marshal.ReleaseComObject(m_ConnectionPoint);
					m_ConnectionPoint = null;
					m_aEventSinkHelpers = null;
				}
			}
			finally
			{
				// Release the lock.
				Monitor.Exit(this);
			}
			GC.SuppressFinalize(this);
		
		}

	#endregion

		#region Private Member Variables

		private IConnectionPointContainer m_ConnectionPointContainer;
		/// <summary>
		/// Null before the first subscriber and after the last one leaves, always together with
		/// m_ConnectionPoint.
		/// </summary>
		private ArrayList m_aEventSinkHelpers;
		private IConnectionPoint m_ConnectionPoint;

		#endregion
	}
}
