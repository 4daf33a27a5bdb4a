namespace MovieMaker.Controls;
/// <summary>
/// Represents the method that will handle a rotate-completed event.
/// </summary>
/// <param name="sender">The source of the event.</param>
/// <param name="e">A <see cref="MovieMaker.Controls.RotateCompletedEventArgs"/> that contains the event data.</param>
public delegate void RotateCompletedEventHandler(object sender, RotateCompletedEventArgs e);
