/*
 * Hosts live and recorded video for one camera using three video controls: one for live video and
 * PTZ, one for recorded search and playback, and a third that OnRecorded shows before any search.
 * Load finds the camera's server and stores the value from GetResult, which later StartVideo and
 * VideoSearch calls pass along with the camera number. The base class drives the overrides: OnLive
 * and OnRecorded switch which control is visible and which toolbar buttons work, and
 * OnRetrieveVideo starts a search. The play, pause, stop, rate and direction handlers steer
 * playback through shared flags. NewFrame events update the current-time label, and snapshots copy
 * the live control's screen area into a bitmap file.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Collections;
using SonyObjects;
using AxPririLia;
using PririLia;

using SoftwareHouse.CrossFire.Common.VideoObjects;
using SoftwareHouse.CrossFire.Common.VideoObjectDefinitions;
using SoftwareHouse.CrossFire.Common.ClientInterfaceLayer;
using SoftwareHouse.CrossFire.Client.VideoClientComponents;
using SoftwareHouse.CrossFire.Common.DataServiceLayer;


namespace SonyVideoClient
{
    public partial class SonyCameraViewer : VideoCameraViewControl
    {
        private VideoCamera _camera;
        private VideoServer _server;
        /// <summary>
        /// Zero until Load gets a value from GetResult; OnLive starts no video while it is zero.
        /// </summary>
        private Int32 _result;
        /// <summary>
        /// Set only after a VideoSearch succeeds; until then NewFrame ignores frames and OnStop
        /// does nothing.
        /// </summary>
        private bool _PlaybackMode;
        /// <summary>
        /// Set by OnPause and OnStop; while true, rate changes and the direction buttons send no
        /// speed.
        /// </summary>
        private bool _Paused;
        private DateTime _StartTime;
        private DateTime _EndTime;
        UnitInfo _info = new UnitInfo();
        TimeSpan _Span = new TimeSpan();
        /// <summary>
        /// Last speed sent by a direction button.
        /// </summary>
        private float _presentrate ;
        /// <summary>
        /// When true, OnRetrieveVideo reapplies the rate even with no rate selected.
        /// </summary>
        private bool _reverse;
        /// <summary>
        /// Playback direction, forward at start and again after every OnStop.
        /// </summary>
        private bool _forward = true;
        /// <summary>
        /// Set by OnRetrieveVideo and cleared by OnRecorded; while false, NewFrame only resets the
        /// current-time label.
        /// </summary>
        private bool _recordMode;
        /// <summary>
        /// Set by OnLive and OnRetrieveVideo, and cleared by ParentChanged when the parent's Top is
        /// not 3; OnRecorded resets the recorded view only while it is set.
        /// </summary>
        private bool _recordAlarm;

        public SonyCameraViewer()
        {

            this.InitializeComponent();
            // The live control is the active one until a search switches to the recorded control.
            this.videoControlName = this.axKapSonyNSRVideolive2.Name;
            this.ParentChanged += new System.EventHandler(this.SonyCameraViewer_ParentChanged);       
            // Load is subscribed here rather than in the designer file.
            this.Load += new System.EventHandler(this.SonyCameraViewer_Load);
        }

        /// <summary>
        /// Resolves the camera's server by ServerID and connects to it, as the editor does, so that
        /// live video and recorded searches have a camera and a handle.
        /// </summary>
        private void SonyCameraViewer_Load(object sender, EventArgs e)
        {
            _camera = this.DataObject as VideoCamera;
            _server = ClientServerConnection.Instance.FindObject(typeof(SonyObjects.SonyServer), _camera.ServerID) as VideoServer;
            if (_server != null)
            {
                // When no server is found, _result keeps its zero value.
                _result = _info.GetResult(_server.IPAddress, _server.RemotePort);
            }
        }

        void SonyCameraViewer_ParentChanged(object sender, EventArgs e)
        {
            // Acts only after Load has set the camera. A parent at Top 22 also fails the test
            // against 3, so it both disables retrieval and has its flag cleared.
            if (this._camera != null && this.Parent != null)
            {
                if (this.Parent.Top == 22)
                {
                    this.toolStripButtonRetrieveVideo.Enabled = false;
                }
                if (this.Parent.Top != 3)
                {
                    this._recordAlarm = false;
                    // The base toolbar handler is called directly with null arguments after
                    // _recordAlarm is cleared, so the next OnRecorded leaves the visible controls
                    // and time labels as they are.
                    this.toolStripButtonRetrieveVideo_CheckedChanged(null, null);                                       
                }
            }
        }
       

        public override void OnLive()
        {          
             // Arms the reset that the next OnRecorded performs.
             _recordAlarm = true;
            axKapSonyNSRVideolive2.Visible = true;
            this.axKapSonyNSRVideorec1.Visible = false;
            this.axKapSonyNSRVideo1.Visible = false;
           
            this.videoControlName = this.axKapSonyNSRVideolive2.Name;
            // Only a hosting Form is made resizable; any other parent is left as it is.
            Form theParentForm = this.Parent as Form;
            if (theParentForm != null)
            {
                theParentForm.FormBorderStyle = FormBorderStyle.Sizable;
                theParentForm.MaximizeBox = true;
            }
            this.toolStripButtonShowText.Enabled = false;
            this.toolStripButtonRefresh.Enabled = true;
            this.statusStrip.Visible = false;
            this.toolStripButtonSnapshot.Enabled = true;
            this.toolStripButtonEmailSnapShot.Enabled = true;
            this.axKapSonyNSRVideolive2.SendToBack();
            this.patternDropDownBtn.Visible = false ;
            videoCameraToolStrip.BringToFront();

            // Zero means Load found no server, so no StartVideo is sent.
            if ((_result != 0) && (_camera != null))
            {
                this.axKapSonyNSRVideolive2.StartVideo(_result, _camera.Number);
            }
           
        }

     

        protected override void OnRecorded()
        {
            // After OnLive or OnRetrieveVideo, this shows the third control, zeroes both time
            // labels and clears _recordMode so NewFrame stops moving the time.
            if (this._recordAlarm)
            {
                this.axKapSonyNSRVideo1.Visible = true;
                this.axKapSonyNSRVideolive2.Visible = false;
                this.axKapSonyNSRVideorec1.Visible = false;
                if (this.recordedVideoCurrentTime.Text != "00:00:00:000")
                {
                    this.recordedVideoCurrentTime.Text = "00:00:00:000";
                }
                this.recordedVideoTotalTime.Text = "0";
                _recordMode = false;
            }
            // The recorded view is fixed in size and cannot be maximized, the reverse of OnLive.
            Form theParentForm = this.Parent as Form;
            if (theParentForm != null)
            {
                theParentForm.FormBorderStyle = FormBorderStyle.FixedSingle;
                theParentForm.MaximizeBox = false;
            }

                   
            axKapSonyNSRVideorec1.BringToFront();                     
            // Snapshot and email both capture the live control's area, so they are disabled here.
            this.toolStripButtonRefresh.Enabled = false;
            this.toolStripButtonSnapshot.Enabled = false;
            this.toolStripButtonEmailSnapShot.Enabled = false;
         
        }

        protected override void OnRetrieveVideo(DateTime startDateTime, DateTime endDateTime)
        {
       
            // Both flags are set first so NewFrame accepts frames and a later OnRecorded resets
            // the view.
            _recordMode = true;
             _recordAlarm = true;  
            axKapSonyNSRVideorec1.Visible = true;
            this.axKapSonyNSRVideolive2.Visible = false;
            this.axKapSonyNSRVideo1.Visible = false;
            this.videoControlName = this.axKapSonyNSRVideorec1.Name;
            // _PlaybackMode is true only after an earlier search succeeded. In that case playback
            // is unpaused and the selected rate is reapplied in the current direction, but going
            // forward with no rate selected returns before searching. On a first search the live
            // stream is stopped instead.
            if (this._PlaybackMode)
            {
                _Paused = false;
                if (_reverse == false)
                {
                    if (this.rateDropDown.SelectedIndex == -1)
                    {
                        return;
                    }
                }
                this.OnRateChanged(this.rateDropDown.SelectedIndex);
               
            }
            else
            {
                this.axKapSonyNSRVideolive2.StopVideo();
            }

            // On failure, timer1 (1000 ms interval) shows an error about a second later, and the
            // time window is not stored.
            if (!this.axKapSonyNSRVideorec1.VideoSearch(_result, _camera.Number, startDateTime, endDateTime))
            {
                this.timer1.Enabled = true;
                return ;
            }
            _PlaybackMode = true;
            _StartTime = startDateTime;
            _EndTime = endDateTime;
            // For example, 10:00 to 10:30 gives a total label of 00:30:00.
            _Span = _EndTime - _StartTime;
            this.recordedVideoTotalTime.Text = _Span.ToString();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // Disabled first, so each failed search shows the message once.
            this.timer1.Enabled = false ;
            this.recordedVideoCurrentTime.Text = "00:00:00:000";
            this.recordedVideoTotalTime.Text = "0";
            MessageBox.Show("Video is not available currently. Please try again.");
        }

        private void axKapSonyNSRVideorec1_NewFrame(object sender, AxPririLia._DKapSonyNSRVideoEvents_NewFrameEvent e)
        {
       
            // Frames are ignored until a search succeeds; after OnRecorded clears _recordMode they
            // only reset the label.
            if (_PlaybackMode == false) return;
            if (this._recordMode == false)
            {
                this.recordedVideoCurrentTime.Text = "00:00:00:000";
                return;
            }
            // Frames before the start of the window are skipped.
            if (e.timeStamp < _StartTime) return;
            // A frame past the end while the label still reads zero means no in-range frame has
            // been shown, so the message appears; the label is still set to that frame's time
            // below.
            if (e.timeStamp.CompareTo(_EndTime) > 0 && this.recordedVideoCurrentTime.Text == "00:00:00:000")
            {
                MessageBox.Show("No video found for the specified time");
            }
            
            // The direction buttons become usable once a frame at or after the start arrives.
            reverse.Enabled = true;
            Forward.Enabled = true;
            this.recordedVideoCurrentTime.Text = e.timeStamp.ToString();
        
        }

        public override void OnControlActivatedChanged(bool activated)
        {
            // The live stream runs only while the control is activated, using the camera and
            // result from Load.
            if (activated)
            {
                this.axKapSonyNSRVideolive2.StartVideo(_result, _camera.Number);
            }
            else
            {
                this.axKapSonyNSRVideolive2.StopVideo();
            }
        }

        protected override void OnSnapshot()
        {
           
                 // The bounds are relative to this control and are converted to screen
                 // coordinates, because CopyFromScreen reads the screen.
                 Rectangle bounds = RectangleToScreen(this.axKapSonyNSRVideolive2.Bounds);
                 TakeSnapShot(bounds);
           
        }

        protected override string OnEmailSnapShot()
        {
             Rectangle bounds = RectangleToScreen(this.axKapSonyNSRVideolive2.Bounds);
              TakeSnapShot(bounds);
             // Empty when the save dialog was cancelled, because SaveSnapShot clears the name.
             return this.saveFileDialog1.FileName;
        }

        

        private void TakeSnapShot(Rectangle bounds)
        {
            // A .NET PixelFormat similar to screen pixel... (So we don't waste time in conversion.)
            int nBitsPerPixel = Screen.PrimaryScreen.BitsPerPixel;
            PixelFormat format;
            // 8 and 16 bpp map to 16-bit 565, 24 maps to 24-bit RGB, and 32 or any other depth
            // maps to 32-bit ARGB.
            switch (nBitsPerPixel)
            {
                case 8:
                case 16:
                    format = PixelFormat.Format16bppRgb565;
                    break;
                case 24:
                    format = PixelFormat.Format24bppRgb;
                    break;
                case 32:
                    format = PixelFormat.Format32bppArgb;
                    break;
                default:
                    format = PixelFormat.Format32bppArgb;
                    break;
            }
            // Creates the Test image by copying a portion
            // of the screen in the requested location
            bounds.Y = bounds.Y + this.videoCameraToolStrip.Height;
            // Skips the toolbar at the top: Y 100 and height 300 with a 25-pixel toolbar become Y
            // 125 and height 275.
            bounds.Height = bounds.Height - this.videoCameraToolStrip.Height;
            Bitmap theImage = new Bitmap(bounds.Width, bounds.Height, format);
            if (theImage != null)
            {
                Graphics theGraphics = Graphics.FromImage(theImage);
                // Copies whatever is on screen at those coordinates, so any window in front of the
                // video is captured too.
                theGraphics.CopyFromScreen(bounds.Left, bounds.Top, 0, 0, bounds.Size);
                SaveSnapShot(theImage);
                // The graphics and bitmap are disposed only after the save dialog returns.
                theGraphics.Dispose();
                theImage.Dispose();
            }
        }

        private void SaveSnapShot(Bitmap image)
        {
            saveFileDialog1.Filter = "Bitmap Image|*.bmp";
            saveFileDialog1.Title = "Save an Image File";
            DialogResult result = saveFileDialog1.ShowDialog();
            // Cancel clears FileName, so nothing is written and OnEmailSnapShot returns an empty
            // name.
            if (result == DialogResult.Cancel)
            {
                saveFileDialog1.FileName = "";
            }
            // If the file name is not an empty string open it for saving.
            if (saveFileDialog1.FileName != "")
            {
                System.IO.Stream fs = saveFileDialog1.OpenFile();
                
                int nIndex = saveFileDialog1.FilterIndex;     
                
                // There is only one filter, so index 1 is the bitmap choice.
                if (nIndex == 1) // Bitmap Image
                    image.Save(fs, System.Drawing.Imaging.ImageFormat.Bmp);          

                fs.Close();
            }
        }

        protected override void OnRateChanged(double rate)
        {
            // The rate argument is not used. Speed comes from rateDropDown.SelectedIndex: index 0
            // gives 0.5 and index n gives n, negated in reverse, so index 2 in reverse sends -2.
            // Nothing is sent while paused.
            if (this._Paused == false)
            {
                float speed;
                if (_forward)
                {
                    if (rateDropDown.SelectedIndex == 0)
                    {
                        speed = .5f;
                    }
                    else
                    {
                        speed = this.rateDropDown.SelectedIndex;
                    }
                }
                else
                {
                    if (rateDropDown.SelectedIndex == 0)
                    {
                        speed = -.5f;
                    }
                    else
                    {
                        speed = -this.rateDropDown.SelectedIndex;
                    }


                }
                // Only the recorded control's speed changes; the live stream is untouched.
                this.axKapSonyNSRVideorec1.PlaybackSpeed(speed);
            }
        }

        /// <summary>
        /// Same mapping as OnRateChanged but with a negative sign. If the speed call throws,
        /// the direction goes back to forward.
        /// </summary>
        private void reverse_Click(object sender, EventArgs e)
        {
            try
            {
                if (_Paused == false)
                {
               
                    // The flags are set before the call, so later rate changes and OnPlay keep
                    // reversing.
                    _forward = false;
                    _reverse = true;
                    if (this.rateDropDown.SelectedIndex == 0)
                    {
                        _presentrate = -.5f;
                    }
                    else
                    {
                        _presentrate = -this.rateDropDown.SelectedIndex;
                    }
                    this.axKapSonyNSRVideorec1.PlaybackSpeed(_presentrate);
                   
                }
            }
            catch (Exception)
            {
                _reverse =false;
                _forward = true;
            }

        }

        private void Forward_Click(object sender, EventArgs e)
        {
            try
            {
                // Mirrors reverse_Click with a positive speed; while paused the click does nothing
                // until OnPlay.
                if (_Paused == false)
                {
                    _forward = true;
                    _reverse = false;
                    if (this.rateDropDown.SelectedIndex == 0)
                    {
                        _presentrate = .5f;
                    }
                    else
                    {
                        _presentrate = this.rateDropDown.SelectedIndex;
                    }
                    this.axKapSonyNSRVideorec1.PlaybackSpeed(_presentrate);
                   
                }
            }
            catch (Exception)
            {
                 // Only _forward is reset, because _reverse was already cleared before the speed
                 // call.
                 this._forward=true;
            }
        }

        protected override void OnPlay()
        {
            // Clearing the pause flag first lets OnRateChanged send the speed.
            _Paused = false;
            // Plays at the selected rate in the current direction, as OnRateChanged maps it.
            this.OnRateChanged(this.rateDropDown.SelectedIndex);
        }

        protected override void OnStop()
        {
            // Outside playback nothing happens. Otherwise direction returns to forward, and
            // playback pauses and cues to the window start, so OnPlay restarts from the beginning
            // going forward.
            if (this._PlaybackMode)
            {
                this._forward = true;
                this._Paused = true;
                this.axKapSonyNSRVideorec1.VideoPause();
                this.axKapSonyNSRVideorec1.CuePlayback(this._StartTime);
            }
        }

        protected override void OnPause()
        {
            // Stays paused until OnPlay or a new search; meanwhile rate and direction changes send
            // nothing.
            _Paused = true;
            this.axKapSonyNSRVideorec1.VideoPause();
        }

        protected override IList<SharedPreset> LoadPresets()
        {
            IList<SharedPreset> presets = new List<SharedPreset>();
            // Sixteen presets, each named by its value from 0 to 15.
            for (int i = 0; i < 16; i++)
            {
                SharedPreset preset = new SharedPreset(string.Format("{0}", i), i);
                presets.Add(preset);
            }
            return presets;
        }

        public override void GotoPreset(SharedPreset preset)
        {
            Int32 result;
            // Preset 0 sends a stop instead of a position; any other preset sends its value minus
            // one, so preset 3 sends ControlPTZ(5, 2).
            if (preset.PresetValue.ToString() == "0")
            {
                this.axKapSonyNSRVideolive2.ControlPTZ((short)PTZ_COMMAND._ControlStop, 0);
            }
            else
            {
                result = Convert.ToInt32(preset.PresetValue);
                this.axKapSonyNSRVideolive2.ControlPTZ(5, Convert.ToInt16(result - 1));
            }

        }

        
        protected override void StartTiltUp()
        {
            try
            {
                // Each move sends its axis command with magnitude 75, and the sign gives the
                // direction. The base call runs only if the control call did not throw, and any
                // exception is swallowed.
                this.axKapSonyNSRVideolive2.ControlPTZ((short)PTZ_COMMAND._ControlTilt, 75);
                base.StartTiltUp();
            }
            catch (Exception)
            {
                
                
            }
        }

        protected override void StartTiltDown()
        {
            try
            {
                // The negative of tilt up.
                this.axKapSonyNSRVideolive2.ControlPTZ((short)PTZ_COMMAND._ControlTilt, -75);
                base.StartTiltDown();
            }
            catch (Exception)
            {
                
                
            }
        }

        protected override void StopTilt()
        {
            try
            {
                // Stop commands carry the value 0.
                this.axKapSonyNSRVideolive2.ControlPTZ((short)PTZ_COMMAND._ControlStop, 0);
                base.StopTilt();
            }
            catch (Exception)
            {
                
                
            }
        }

        protected override void StartPanLeft()
        {
            try
            {
                // Pan left sends -75 and pan right +75.
                this.axKapSonyNSRVideolive2.ControlPTZ((short)PTZ_COMMAND._ControlPan, -75);
                base.StartPanLeft();
            }
            catch (Exception)
            {
                
                
            }
        }

        protected override void StartPanRight()
        {
             try
            {
                this.axKapSonyNSRVideolive2.ControlPTZ((short)PTZ_COMMAND._ControlPan, 75);
                base.StartPanRight();
            }
             catch (Exception)
             {
                 
                 
             }
        }

        protected override void StopPan()
        {
             try
            {
                this.axKapSonyNSRVideolive2.ControlPTZ((short)PTZ_COMMAND._ControlStop, 0);
                base.StopPan();
            }
             catch (Exception)
             {
                 
                 
             }
        }

        protected override void StartZoomIn()
        {
             try
            {
                // Zoom in sends -75 and zoom out +75.
                this.axKapSonyNSRVideolive2.ControlPTZ((short)PTZ_COMMAND._ControlZoom, -75);
                base.StartZoomIn();
            }
             catch (Exception)
             {
                 
                 
             }
        }

        protected override void StartZoomOut()
        {
         try
            {
                this.axKapSonyNSRVideolive2.ControlPTZ((short)PTZ_COMMAND._ControlZoom, 75);
                base.StartZoomOut();
            }
         catch (Exception)
         {
             
             
         }
        }

        protected override void StopZoom()
        {
             try
            {
                this.axKapSonyNSRVideolive2.ControlPTZ((short)PTZ_COMMAND._ControlStop, 0);
                base.StopZoom();
            }
             catch (Exception)
             {
                 
                 
             }
        }

    }
}
