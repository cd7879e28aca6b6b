// Stand-in for the audio driver's device manager library, which cannot be had here: the default endpoint of a
// data flow and a file player, both on NAudio's Core Audio API.
using System;
using NAudio.CoreAudioApi;
using NAudio.Wave;

namespace AudioDeviceManager
{
    /// <summary>
    /// The default endpoint of one data flow, as it is when the object is made.
    /// </summary>
    public class AudioDevice : IDisposable
    {
        MMDevice _device;

        public AudioDevice(DataFlow flow)
        {
            using (var enumerator = new MMDeviceEnumerator())
            {
                _device = enumerator.GetDefaultAudioEndpoint(flow, Role.Multimedia);
            }
        }

        public string ID
        {
            get { return _device.ID; }
        }

        /// <summary>
        /// The device's instance id, which names its hardware (e.g. "...VEN_10EC...").
        /// </summary>
        public string Hwid
        {
            get { return _device.InstanceId; }
        }

        public MMDevice GetMMDevice()
        {
            return _device;
        }

        public void Dispose()
        {
            _device.Dispose();
        }
    }

    /// <summary>
    /// Plays one audio file on the default playback device. The driver's player plays it as the named
    /// application; this stand-in has no per-application processing, so the name is not used.
    /// </summary>
    public class NahimicAudioPlayer : IDisposable
    {
        WaveOutEvent _output;
        AudioFileReader _reader;

        /// <summary>
        /// Bytes played so far; back to 0 when stopped or when the file has played to its end.
        /// </summary>
        public long Position
        {
            get { return _reader == null ? 0 : _reader.Position; }
        }

        public long Size
        {
            get { return _reader == null ? 0 : _reader.Length; }
        }

        public void Load(string path, string appName)
        {
            Dispose();
            AudioFileReader reader = new AudioFileReader(path);
            _reader = reader;
            _output = new WaveOutEvent();
            _output.Init(reader);
            // raised later, through the caller's context: rewind only the reader it was made for, while it is loaded
            _output.PlaybackStopped += (sender, e) =>
            {
                if (_reader == reader)
                {
                    reader.Position = 0;
                }
            };
        }

        public void Play()
        {
            if (_output != null)
            {
                _output.Play();
            }
        }

        public void Pause()
        {
            if (_output != null)
            {
                _output.Pause();
            }
        }

        public void Stop()
        {
            if (_output != null)
            {
                _output.Stop();
                _reader.Position = 0;
            }
        }

        public void Dispose()
        {
            if (_output != null)
            {
                _output.Dispose();
                _reader.Dispose();
                _output = null;
                _reader = null;
            }
        }
    }
}
