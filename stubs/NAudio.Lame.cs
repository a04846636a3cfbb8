// Stands in for NAudio.Lame (LameMP3FileWriter), which no registry here serves. It keeps the samples written
// to it in a temporary WAV file and, on Dispose, encodes that file to MP3 with the system's `lame` encoder.
using System.Diagnostics;

using NAudio.Wave;

namespace NAudio.Lame
{
    /// <summary>
    /// A write-only stream that turns the samples written to it into an MP3 file.
    /// </summary>
    public class LameMP3FileWriter : Stream
    {
        #region --Fields--

        private readonly string _outputPath;
        private readonly int _bitRate;
        private readonly string _tempWavPath;
        private WaveFileWriter? _wavWriter;

        #endregion

        /// <summary>
        /// Starts an MP3 file of the given bit rate (kbps) for samples of the given format.
        /// </summary>
        public LameMP3FileWriter(string outFileName, WaveFormat format, int bitRate)
        {
            _outputPath = outFileName;
            _bitRate = bitRate;
            _tempWavPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".wav");
            _wavWriter = new WaveFileWriter(_tempWavPath, format);
        }

        #region --Stream--

        public override bool CanRead => false;
        public override bool CanSeek => false;
        public override bool CanWrite => _wavWriter != null;
        public override long Length => _wavWriter?.Length ?? 0;
        public override long Position { get => Length; set => throw new NotSupportedException(); }

        public override void Write(byte[] buffer, int offset, int count)
        {
            if (_wavWriter == null) throw new ObjectDisposedException(nameof(LameMP3FileWriter));
            _wavWriter.Write(buffer, offset, count);
        }

        public override void Flush() => _wavWriter?.Flush();
        public override int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();

        /// <summary>
        /// Closes the samples and encodes them: `lame -b BITRATE in.wav out.mp3`.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && _wavWriter != null)
            {
                _wavWriter.Dispose();
                _wavWriter = null;
                try
                {
                    Encode();
                }
                finally
                {
                    File.Delete(_tempWavPath);
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region --Helpers--

        private void Encode()
        {
            var psi = new ProcessStartInfo("lame")
            {
                UseShellExecute = false,
                RedirectStandardError = true,
                RedirectStandardOutput = true,
                CreateNoWindow = true,
            };
            foreach (string arg in new[] { "--quiet", "-b", _bitRate.ToString(), _tempWavPath, _outputPath })
            {
                psi.ArgumentList.Add(arg);
            }
            using var process = Process.Start(psi) ?? throw new InvalidOperationException("lame did not start.");
            var stdout = process.StandardOutput.ReadToEndAsync();
            string error = process.StandardError.ReadToEnd();
            process.WaitForExit();
            stdout.Wait();
            if (process.ExitCode != 0)
            {
                throw new InvalidOperationException($"lame exited with code {process.ExitCode}: {error}");
            }
        }

        #endregion
    }
}
