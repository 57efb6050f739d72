/*
 * Registers the Sony server with the client framework, with the edit executor as its default verb.
 * Its only UI is a new editor control on each read. The view executors are removed after base
 * registration, and CameraType ties this server to the Sony camera type.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using SoftwareHouse.CrossFire.Client.Core;
using SoftwareHouse.CrossFire.Client.VideoClientComponents;

using SonyObjects;

namespace SonyVideoClient
{
    [ClientComponent(typeof(SonyServer), DefaultVerb = "SoftwareHouse.CrossFire.Client.ClientComponentsFramework.EditExecutor")]
    public sealed class SonyServerClientComponent : VideoServerClientComponentBase
    {
        public SonyServerClientComponent() { }

        [ClientComponentEditUI]
        public Control ClientComponentEditUI
        {
            get
            {
                return new SonyServerEditor();
            }
        }

        public override void RegisterExecutors()
        {
            base.RegisterExecutors();
            // The base registers its executors first, so these three view executors exist to be
            // removed; the remaining ones, such as edit, stay.
            base.Executors.Remove("SoftwareHouse.CrossFire.Client.ClientComponentsFramework.ViewExecutor");
			base.Executors.Remove("SoftwareHouse.CrossFire.Client.ClientComponentsFramework.PopupViewExecutor");
			base.Executors.Remove("SoftwareHouse.CrossFire.Client.ClientComponentsFramework.ViewCurrentTabExecutor");
        }

        public override Type CameraType
        {
            get { return typeof(SonyCamera); }
        }

    }
}
