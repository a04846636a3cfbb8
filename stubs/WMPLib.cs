// Stands in for WMPLib, the COM interop of Windows Media Player (wmp.dll), which `dotnet build` cannot
// reference. Only the media length is here, read with TagLibSharp.
namespace WMPLib
{
    /// <summary>
    /// The player, used only to open media and read their length.
    /// </summary>
    public class WindowsMediaPlayerClass
    {
        /// <summary>
        /// Opens a media file.
        /// </summary>
        public IWMPMedia newMedia(string bstrURL)
        {
            using var file = TagLib.File.Create(bstrURL);
            return new WMPMedia(file.Properties.Duration.TotalSeconds);
        }
    }

    /// <summary>
    /// A media file.
    /// </summary>
    public interface IWMPMedia
    {
        /// <summary>
        /// The length in seconds.
        /// </summary>
        double duration { get; }
    }

    internal sealed class WMPMedia : IWMPMedia
    {
        internal WMPMedia(double duration)
        {
            this.duration = duration;
        }

        public double duration { get; }
    }
}
