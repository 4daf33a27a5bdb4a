/*
 * Delegate types for selection-change and layout notifications involving a GuideViewPage.
 */
using System.Windows;

namespace MovieMaker.Controls;
public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);
public delegate void LayoutViewEventHandler(GuideViewPage guideView);
