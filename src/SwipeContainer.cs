/*
 * Lets swiped content in any of the four directions raise one Swipe event. The constructor adds
 * one recognizer per direction, each with a 50-unit threshold, and each forwards its arguments
 * with the container as sender.
 */
using System;

using Xamarin.Forms;

namespace Ralsarex.ZalviDex
{
    public class SwipeContainer : ContentView
    {
        public event EventHandler<SwipedEventArgs> Swipe;

        public SwipeContainer()
        {
            GestureRecognizers.Add(GetSwipeGestureRecognizer(SwipeDirection.Left));
            GestureRecognizers.Add(GetSwipeGestureRecognizer(SwipeDirection.Right));
            GestureRecognizers.Add(GetSwipeGestureRecognizer(SwipeDirection.Up));
            GestureRecognizers.Add(GetSwipeGestureRecognizer(SwipeDirection.Down));
        }

        SwipeGestureRecognizer GetSwipeGestureRecognizer(SwipeDirection direction)
        {
            var swipeGestureRecognizer = new SwipeGestureRecognizer
            {
                Direction = direction,
                Threshold = 50
            };
            // Subscribers see this container as sender, not the recognizer; the event arguments
            // carry the direction.
            swipeGestureRecognizer.Swiped += (sender, e) => Swipe?.Invoke(this, e);
            return swipeGestureRecognizer;
        }
    }
}
