/*
 * Extension methods for WPF elements that walk an element's visual children and take a snapshot of
 * an element as a bitmap. GetChildrenCount and GetChild wrap VisualTreeHelper, and every child
 * lookup here goes through them. The two GetChildrenFindName overloads search depth-first and
 * return the first hit, matched either by Name or by exact runtime type. CreateImage renders the
 * element at the system DPI, encodes the result to PNG in memory, and loads it back as a
 * BitmapImage.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MovieMaker.Common.Utls;

namespace MovieMaker.Controls
{
    public static class FrameworkElementObjectExtension
    {
        public static int GetChildrenCount(this FrameworkElement reference)
        {
            // A null element counts as having no children, so callers that loop over the count
            // simply skip it.
            if (reference == null)
            {
                return 0;
            }

            return VisualTreeHelper.GetChildrenCount(reference);
        }


        public static T GetChild<T>(this FrameworkElement reference, int childIndex) where T : FrameworkElement
        {
            // The "as T" cast yields null when the child is not a T, so callers must expect null
            // entries.
            return VisualTreeHelper.GetChild(reference, childIndex) as T;
        }

        public static List<T> GetChilds<T>(this FrameworkElement reference) where T : FrameworkElement
        {
            List<T> childList = new List<T>();
            int childrenCount = reference.GetChildrenCount();
            for (int i = 0; i < childrenCount; i++)
            {
                T child = reference.GetChild<T>(i);
                // Children that are not T are added as nulls, which keeps list positions aligned
                // with visual child indexes.
                childList.Add(child);
            }
            return childList;
        }

        public static T GetChildrenFindName<T>(this FrameworkElement reference, string name) where T : FrameworkElement
        {
            int childrenCount = reference.GetChildrenCount();
            for (int i = 0; i < childrenCount; i++)
            {
                var child = reference.GetChild<FrameworkElement>(i);
                if (child != null)
                {
                    // A name match stops the search even if the element is not a T, and in that
                    // case the method returns null.
                    if (child.Name == name)
                    {
                        return child as T;
                    }

                    // The method recurses into this child's subtree before moving on to the next
                    // sibling, which makes the search depth-first.
                    child = child.GetChildrenFindName<T>(name);
                    if (child != null)
                    {
                        return child as T;
                    }
                }
            }
            return null;
        }

        public static T GetChildrenFindName<T>(this FrameworkElement reference) where T : FrameworkElement
        {
            int childrenCount = reference.GetChildrenCount();
            var fullName = typeof(T).FullName;
            for (int i = 0; i < childrenCount; i++)
            {
                var child = reference.GetChild<FrameworkElement>(i);
                if (child == null)
                {
                    continue;
                }
                // Full type names are compared exactly, so an element of a type derived from T
                // does not match.
                if (child.GetType().FullName == fullName)
                {
                    return child as T;
                }
                child = child.GetChildrenFindName<T>();
                if (child != null)
                {
                    return child as T;
                }
            }
            return null;
        }

        public static BitmapImage CreateImage(this FrameworkElement framework)
        {
            if (framework == null)
                return null;

            ScreenUtil.GetSystemDPI(out var dpiX, out var dpiY);

            // Converts device-independent units to pixels: for example, 200 units wide at 144 DPI
            // gives 200*144/96 = 300 pixels; the int cast below drops any fraction.
            var width = framework.ActualWidth * dpiX / 96;

            var height = framework.ActualHeight * dpiY / 96;

            RenderTargetBitmap renderBitmap = new RenderTargetBitmap((int)width, (int)height, dpiX, dpiY, PixelFormats.Pbgra32);
            renderBitmap.Render(framework);

            PngBitmapEncoder pngImage = new PngBitmapEncoder();
            pngImage.Frames.Add(BitmapFrame.Create(renderBitmap));

            MemoryStream stream = new MemoryStream();
            pngImage.Save(stream);
            // Saving leaves the stream positioned at its end, so it is rewound here or the
            // BitmapImage would read no data.
            stream.Position = 0;

            var image = new BitmapImage();
            image.BeginInit();
            image.StreamSource = stream;
            // OnLoad decodes the whole image during EndInit, not on first use.
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.EndInit();
            return image;
        }
    }
}
