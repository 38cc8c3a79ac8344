/*
 * Plain holder for one statistic tile: a title, a subtitle, a live integer count, an emphasis flag
 * and a colour index that is 10 unless the caller gives another.
 */
using Reactive.Bindings;

namespace ViewModels.MainWindow.Statistics
{
  public class CallCount
  {
    public string Title { get; set; }
    public string Subtitle { get; set; }
    public ReadOnlyReactiveProperty<int> Count { get; set; }
    public bool Emphasized { get; set; }
    public int ColorIndex { get; set; }

    public CallCount(string title,
                     string subtitle,
                     ReadOnlyReactiveProperty<int> count,
                     bool emphasized,
                     int colorIndex = 10)
    {
      Title = title;
      Subtitle = subtitle;
      Count = count;
      ColorIndex = colorIndex;
      Emphasized = emphasized;
    }
  }
}
