/*
 * Checks the defaults that SonyServer and SonyCamera set, and that every class description and
 * property tooltip resolves to non-empty text.
 */
using System;
using System.Linq;
using System.Reflection;
using SoftwareHouse.CrossFire.Common.Core;
using SoftwareHouse.CrossFire.Common.VideoObjectDefinitions;
using SonyObjects;
using Xunit;

namespace SonyNSR.Tests
{
	public class ObjectDefinitionTests
	{
		/// <summary>
		/// Only public instance properties declared on the type itself are checked. At least one
		/// must carry a tooltip, and a failure names that tooltip's resource.
		/// </summary>
		private static void AssertTextsResolve(Type type)
		{
			Assert.False(string.IsNullOrEmpty(((ClassDescriptionAttribute)Attribute.GetCustomAttribute(type, typeof(ClassDescriptionAttribute))).Description));
			ToolTipTextAttribute[] tips = type.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
				.Select(p => (ToolTipTextAttribute)Attribute.GetCustomAttribute(p, typeof(ToolTipTextAttribute))).Where(t => t != null).ToArray();
			Assert.NotEmpty(tips);
			Assert.All(tips, tip => Assert.False(string.IsNullOrEmpty(tip.Text), tip.ResourceName));
		}

		[Fact]
		public void SonyServerHasItsProtocolDefaultsAndTexts()
		{
			SonyServer server = new SonyServer();

			// Base set-up stores the protocol that SonyServer chose before it.
			Assert.Equal((int)VideoProtocolType.SonyNET, server.VideoProtocol);
			Assert.Equal(8081, server.RemotePort);
			Assert.Equal(5003, server.AlarmPort);
			Assert.Equal(5001, server.LivePort);
			Assert.Equal(100, server.PollPeriod);
			Assert.Equal(10, server.CommFailDelay);
			Assert.False(server.Commloss);
			Assert.True(server.CommRestore);
			// Setting the property to null through the indexer reads back as int.MinValue.
			server["RemotePort"] = null;
			Assert.Equal(int.MinValue, server.RemotePort);
			AssertTextsResolve(typeof(SonyServer));
		}

		[Fact]
		public void SonyCameraHasItsLimitDefaultsAndTexts()
		{
			SonyCamera camera = new SonyCamera();

			// Base set-up takes the camera limit that SonyCamera set before it.
			Assert.Equal(1000, camera.CameraLimit);
			Assert.Equal(VideoCameraAlarm.Normal, camera.VideoCameraAlarm);
			Assert.False(camera.Advanced || camera.Alarmin || camera.Light || camera.Museum || camera.Motion || camera.Perimeter || camera.Override || camera.FullScreen);
			AssertTextsResolve(typeof(SonyCamera));
		}
	}
}
