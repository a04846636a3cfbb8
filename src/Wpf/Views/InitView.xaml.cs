/*
 * Code-behind that only loads the initial view's XAML-defined content.
 */
using System.Windows.Controls;

namespace TextToSpeech.Wpf.Views
{
    public partial class InitView : UserControl
    {
        public InitView()
        {
            InitializeComponent();
        }
    }
}
