using System;
using System.Windows;

namespace MovieMaker.Controls
{
    /// <summary>
    /// Contains the data of the event raised when a rotate operation has completed.
    /// </summary>
    public class RotateCompletedEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// ResizeThumb treats this value as degrees when choosing a cursor. It holds the angle
        /// change from the finished rotate operation only, not the total angle.
        /// </summary>
        private double angleChange;

        /// <summary>
        /// Gets the angle change of the rotate operation.
        /// </summary>
        public double AngleChange 
        {
            get { return angleChange; }
        }

        /// <summary>
        /// Initializes a new instance of the RotateCompletedEventArgs class.
        /// </summary>
        public RotateCompletedEventArgs(RoutedEvent routedEvent, Object source, double angleChange)
            : base(routedEvent, source)
        {
            this.angleChange = angleChange;
        }

    }
}
