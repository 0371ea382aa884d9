// Stand-in for RateMyApp, an outside library that can't be had: the page only places its
// rating prompt, so the stand-in is a bare control.
using System.Windows;

namespace RateMyApp.Controls
{
    public class FeedbackOverlay : FrameworkElement
    {
    }
}
