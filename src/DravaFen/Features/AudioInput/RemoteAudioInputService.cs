/*
 * Plays a network audio source through a file-playing media object and, once the source connects,
 * records it to a timestamped MP3 while a half-second timer polls its level. Start opens the
 * address and marks the service as started. The Connected and Disconnected events start and stop
 * the recording and the timer and keep IsStarted in step. IsStartedChanged is raised only when the
 * value really changes.
 */
using MPLATFORMLib;
using DravaFen.Extensions;
using SoldeNiaTools.SoldeNiaLive.Models;
using System;
using System.Net.NetworkInformation;
using System.Timers;

namespace DravaFen.Features.AudioInput
{
    public class RemoteAudioInputService
    {
        /// <summary>
        /// Its Connected and Disconnected events drive the recording, and the MFileClass property
        /// hands out this same instance.
        /// </summary>
        private readonly SoldeNiaFileClass mFileClass;
        private bool isStarted;
        private readonly MWriterClass audioWriter = new();
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread every 500 ms once the
        /// Connected handler starts it.
        /// </summary>
        private readonly Timer timer = new() { Interval = 500 };

        public RemoteAudioInputService(SoldeNiaFileClass mFileClass)
        {
            this.mFileClass = mFileClass;
            mFileClass.Connected += MFileClass_Connected;
            mFileClass.Disconnected += MFileClass_Disconnected;
            timer.Elapsed += Timer_Elapsed;
            
        }

        public event EventHandler<bool?> IsStartedChanged;

        public bool IsStarted
        {
            get => isStarted;
            private set
            {
                if (isStarted == value) return;
                isStarted = value;
                IsStartedChanged?.Invoke(this, value);
            }
        }

        public MFileClass MFileClass => mFileClass;

        public void Start(string address)
        {
            
            mFileClass.ObjectStateGet(out eMState state);
            // If the object is already playing, Start does nothing, so calling it again does not
            // reopen the address.
            if (state == eMState.M_STATE_PLAYING) return;
            mFileClass.FileNameSet(address, "network.low_delay=true");
            mFileClass.FilePlayStart();
            M_AUD_PROPS format;
            int nBytesPerSec;
            string strLayout;
            mFileClass.FormatAudioGet(eMFormatType.M_FORMAT_TYPE_NATIVE, out format, out nBytesPerSec, out strLayout);
            Console.WriteLine(format);
            mFileClass.FormatAudioGet(eMFormatType.M_FORMAT_TYPE_INTERMEDIATE, out format, out nBytesPerSec, out strLayout);
            Console.WriteLine(format);
            mFileClass.FormatAudioGet(eMFormatType.M_FORMAT_TYPE_REQUIRED_ACTIVE, out format, out nBytesPerSec, out strLayout);
            Console.WriteLine(format);
            mFileClass.FormatAudioGet(eMFormatType.M_FORMAT_TYPE_MIDDLEWARE_NATIVE, out format, out nBytesPerSec, out strLayout);
            Console.WriteLine(format);
            // The Connected handler also sets IsStarted; the setter's equality check stops the
            // event from firing a second time.
            IsStarted = true;
        }

        private void MFileClass_Connected(object sender, EventArgs e)
        {
            IsStarted = true;
            timer.Start();
            var name = $@"C:\Temp\test{DateTime.Now:yyyyMMdd-HHmmss}.mp3";
            // Sets stereo, 16-bit, 48 kHz on three format types before the writer is started on
            // this object.
            M_AUD_PROPS format = new()
            {
                nChannels = 2,
                nBitsPerSample = 16,
                nSamplesPerSec = 48000,
            };
            mFileClass.FormatAudioSet(eMFormatType.M_FORMAT_TYPE_INTERMEDIATE, ref format);
            mFileClass.FormatAudioSet(eMFormatType.M_FORMAT_TYPE_NATIVE, ref format);
            mFileClass.FormatAudioSet(eMFormatType.M_FORMAT_TYPE_MIDDLEWARE_NATIVE, ref format);
            // The file name carries local time to the second, and the null video codec makes the
            // output audio-only MP3.
            audioWriter.WriterNameSet(name, " format='mp3' video::codec='null' audio::codec='libmp3lame'");
            audioWriter.ObjectStart(MFileClass);
            mFileClass.FormatAudioGet(eMFormatType.M_FORMAT_TYPE_NATIVE, out format, out var _, out var _);
            Console.WriteLine(format);
            // Each of these reads is wrapped so that a failing format query is ignored rather than
            // escaping the event handler.
            try
            {
                mFileClass.FormatAudioGet(eMFormatType.M_FORMAT_TYPE_INTERMEDIATE, out format, out var _, out var _);
                Console.WriteLine(format);
            }
            catch { }
            try
            {
                mFileClass.FormatAudioGet(eMFormatType.M_FORMAT_TYPE_REQUIRED_ACTIVE, out format, out var _, out var _);
                Console.WriteLine(format);
            }
            catch { }
            try
            {
                mFileClass.FormatAudioGet(eMFormatType.M_FORMAT_TYPE_MIDDLEWARE_NATIVE, out format, out var _, out var _);
                Console.WriteLine(format);
            }
            catch { }
        }

        private void MFileClass_Disconnected(object sender, EventArgs e)
        {
            // The timer stops before the writer closes, then IsStarted goes false, which raises
            // IsStartedChanged if it was true.
            timer.Stop();
            audioWriter.ObjectClose();
            IsStarted = false;
        }

        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The level is read and discarded; GetAudioLevel returns sentinel values instead of
            // throwing.
            _ = mFileClass.GetAudioLevel();
        }
    }
}
