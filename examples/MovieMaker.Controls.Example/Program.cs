/*
 * Builds a WPF window around a DiagramCanvas that holds two CanvasItems, each placed through the
 * Canvas attached properties, then runs an Application on that window. Whenever the canvas raises
 * SelectionChanged, the new selection's content goes to TextOf, whose result becomes the window
 * title.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace MovieMaker.Controls.Example
{
    /// <summary>
    /// Shows a DiagramCanvas in a window with two items: a text, and a rich text box that a double
    /// click puts into editing. The window's title shows the selected item's text.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// WPF needs a single-threaded apartment UI thread; creating the Window or Application on
        /// any other thread throws.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            var canvas = new DiagramCanvas { Width = 800, Height = 450, Background = Brushes.DimGray };

            var title = new CanvasItem { Width = 240, Height = 60, Content = new TextBlock { Text = "A title", Foreground = Brushes.White } };
            // Left and top are attached properties in device-independent units, so the item's
            // corner sits at (40, 40) on the canvas.
            Canvas.SetLeft(title, 40);
            Canvas.SetTop(title, 40);

            var textBox = new CaretRichTextBox { Width = 300, Height = 100, CaretLineBrush = Brushes.Black };
            textBox.AppendText("Double-click to edit");
            var note = new CanvasItem { Width = 300, Height = 100, Content = textBox };
            Canvas.SetLeft(note, 300);
            Canvas.SetTop(note, 200);

            canvas.AddItem(title);
            canvas.AddItem(note);

            var window = new Window { Title = "MovieMaker.Controls", Content = canvas, SizeToContent = SizeToContent.WidthAndHeight };
            // SelectedItem can be null, so the ?. passes null on to TextOf, which then leaves the
            // title empty.
            canvas.SelectionChanged += (sender, e) => window.Title = TextOf(e.SelectedItem?.Content);
            new Application().Run(window);
        }

        private static string TextOf(object content)
        {
            switch (content)
            {
                case TextBlock textBlock:
                    return textBlock.Text;
                case RichTextBox richTextBox:
                    // A TextRange over the whole document ends with the paragraph break, so Trim
                    // turns "Double-click to edit\r\n" into "Double-click to edit".
                    return new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd).Text.Trim();
                default:
                    // Type patterns never match null, so null content also lands here.
                    return string.Empty;
            }
        }
    }
}
