/*
 * Registers the Sony camera with the client framework, with the edit executor as its default verb.
 * Each UI property builds a fresh editor or viewer control whenever it is read, and ServerType
 * ties this camera to the Sony server type.
 */
using System;
using System.Windows.Forms;

using SoftwareHouse.CrossFire.Client.Core;
using SoftwareHouse.CrossFire.Client.VideoClientComponents;

using SonyObjects;

namespace SonyVideoClient
{
    [ClientComponent(typeof(SonyCamera), DefaultVerb = "SoftwareHouse.CrossFire.Client.ClientComponentsFramework.EditExecutor")]
    public sealed class SonyCameraClientComponent : VideoCameraClientComponentBase
    {
        public SonyCameraClientComponent() { }
      
        /// <summary>
        /// A new editor is returned on every read, so the caller owns each instance.
        /// </summary>
        [ClientComponentEditUI]
        public Control ClientComponentEditUI
        {
            get
            {
                return new SonyCameraEditor();
            }
        }

        [ClientComponentViewUI]
        public Control ClientComponentViewUI
        {
            get
            {
                return new SonyCameraViewer();
            }
        }
        public override Type ServerType
        {
            get { return typeof(SonyServer); }
        }

       
    }
}
