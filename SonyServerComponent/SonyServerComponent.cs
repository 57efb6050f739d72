/*
 * Fits a Sony object processor into the shared video server component when connecting, then writes
 * a verbose trace message.
 */
#region Using directives

using System;
using SonyObjects;
using SoftwareHouse.CrossFire.Server.VideoServerComponent;
using SoftwareHouse.CrossFire.Common.Objects.System;
using System.Globalization;

#endregion

namespace SonyServerComponent
{
	public class SonyServerComponent : VideoServerComponent
	{
		public static readonly System.Diagnostics.TraceSwitch SonyTraceSwitch =
	   new System.Diagnostics.TraceSwitch("SonyHardwareInterface", "Sony Hardware Interface Trace Switch");

		public override void Connect()
		{			
			// Assigned before base.Connect is called, so the processor is already in place when
			// the base connect runs.
			base.VideoPorcessor = new SonyObjectProcessor();
			base.Connect();

			// Written only when SonyTraceSwitch is set to Verbose.
			System.Diagnostics.Trace.WriteIf(SonyTraceSwitch.TraceVerbose, String.Format(CultureInfo.InvariantCulture, "Sony driver Initialized Successfully"));
		}
	}
}
