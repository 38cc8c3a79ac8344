/*
 * Holds the data for one chart bar: title, subtitle, call count, a display weight and a colour
 * index.
 */
using JetBrains.Annotations;
using Utilities;

namespace ViewModels.MainWindow.Statistics
{
    public class QueueCallCount : Observable
    {
        private int m_count;

        public QueueCallCount([NotNull] string title,
                              [NotNull] string subtitle,
                              int count, 
                              int weight,
                              int colorIndex = -1)
        {
            Title = title;
            Subtitle = subtitle;
            Count = count;
            Weight = weight;

            // A non-negative colour index is used as given. The default of -1 derives one by
            // summing the title's character codes modulo 10, so a title always maps to the same
            // index. For example, "AB" gives 65 + 66 = 131, hence 1.
            if (0 <= colorIndex)
            {
                ColorIndex = colorIndex;
            }
            else
            {
                int hash = 0;
                foreach (char c in title)
                {
                    hash += c;
                }
                ColorIndex = hash % 10;
            }
        }

        [NotNull]
        public string Title { get; set; }

        [NotNull]
        public string Subtitle { get; set; }
        
        public int Count
        {
            get { return m_count; }
            // Count is the only property here that raises a change notification; the others are
            // plain auto-properties.
            private set { SetAndRaiseIfChanged(ref m_count, value); }
        }

        public int Weight { get; private set; }

        public int ColorIndex { get; set; }
    }
}
