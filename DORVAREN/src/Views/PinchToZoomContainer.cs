/*
 * Scales its content by pinch updates, keeping the scale between 1 and 4 and centring the zoom on
 * where the pinch began.
 */
using System;
using Xamarin.Forms;

namespace DORVAREN.Views
{
    /// <summary>
    /// Zooms its content with a pinch, between 1x and 4x.
    /// </summary>
    public class PinchToZoomContainer : ContentView
    {
        double startScale = 1;

        public PinchToZoomContainer()
        {
            var pinch = new PinchGestureRecognizer();
            pinch.PinchUpdated += OnPinchUpdated;
            GestureRecognizers.Add(pinch);
        }

        void OnPinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
        {
            if (Content == null)
                return;
            if (e.Status == GestureStatus.Started)
            {
                startScale = Content.Scale;
                // ScaleOrigin is relative to the content, so anchoring there makes the zoom grow
                // from the fingers rather than the centre.
                Content.AnchorX = e.ScaleOrigin.X;
                Content.AnchorY = e.ScaleOrigin.Y;
            }
            else if (e.Status == GestureStatus.Running)
            {
                // e.Scale is the change since the last update: from scale 1 with startScale 1, an
                // update of 1.1 gives 1.1; the result is clamped, so pinching in past 1 or out
                // past 4 stays there.
                Content.Scale = Math.Min(4, Math.Max(1, Content.Scale + (e.Scale - 1) * startScale));
            }
        }
    }
}
