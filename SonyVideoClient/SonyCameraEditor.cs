/*
 * Shows a live preview inside the camera editor. On load it looks up the edited camera's server by
 * ServerID and calls GetResult with the server's IP address and port. Unless that returns -1, it
 * starts video on the channel shown in the number box. Changing the number restarts the preview on
 * the new channel with the same result.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using AxPririLia;
using SoftwareHouse.CrossFire.Common.VideoObjects;
using SonyObjects;

using SoftwareHouse.CrossFire.Common.VideoObjectDefinitions;
using SoftwareHouse.CrossFire.Common.ClientInterfaceLayer;
using SoftwareHouse.CrossFire.Client.VideoClientComponents;
using SoftwareHouse.CrossFire.Common.DataServiceLayer;

namespace SonyVideoClient
{
    public partial class SonyCameraEditor : VideoCameraEditControl
    {
         private VideoCamera _camera;
         private VideoServer _server;
         /// <summary>
         /// Stays zero until Load finds the server.
         /// </summary>
         private Int32 _result;
         UnitInfo _info = new UnitInfo();
       
        public SonyCameraEditor()
        {
            this.InitializeComponent();     
            // Subscribed after InitializeComponent, so value changes during initialization start
            // no preview.
            this.numberNUpDn.ValueChanged += new System.EventHandler(this.numberNUpDn_ValueChanged);

        }

        private void SonyCameraEditor_Load(object sender, EventArgs e)
        {
           
            _camera = this.DataObject as VideoCamera;
            _server = ClientServerConnection.Instance.FindObject(typeof(SonyObjects.SonyServer), _camera.ServerID) as VideoServer;
            if (_server != null)
            {
                _result = _info.GetResult(_server.IPAddress, _server.RemotePort);
                if (_result != -1)
                {
                    // The preview follows the number box, not a number stored on the camera.
                    int channelNo = Convert.ToInt32(this.numberNUpDn.Value);
                    this.axKapSonyNSRVideo1.StartVideo(_result, channelNo);
                }
            }

           
        }

        private void numberNUpDn_ValueChanged(object sender, System.EventArgs e)
        {
            int channelNo = Convert.ToInt32(this.numberNUpDn.Value);
            // As in Load, no preview without a server or with a handle of -1.
            if (_result != 0 && _result != -1)
            {
                this.axKapSonyNSRVideo1.StartVideo(_result, channelNo);
            }
        }

        
    }
}
