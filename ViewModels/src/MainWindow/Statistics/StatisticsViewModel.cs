/*
 * Builds the list of statistics items and exposes the statistics display state and whether call
 * stats are shown. The broker's statistics stream is projected once and shared. An inbound-stats
 * item and three CallCount items read from it, each CallCount following one counter through its
 * own read-only reactive property. ShowCallStats is read once at construction and read again each
 * time the preferences raise Changed.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using Contracts.EventBroker;
using ILogger = Contracts.ILogger;
using Localisation.Globalisation;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Utilities;
using Contracts.Preference;
using Utilities.Windows;

namespace ViewModels.MainWindow.Statistics
{
  public class StatisticsViewModel : Observable, IStatisticsViewModel
  {
    private readonly IPreferenceManager m_preferences;
    private bool m_showCallStats;
    private readonly ObservableBag<object> m_statisticsItems = new ObservableBag<object>();

    public StatisticsViewModel(IApplicationEventBroker applicationEventBroker,
                               InboundCallsStats.Factory inboundStatsFactory,
                               IResourceLookup resourceLookup,
                               IPreferenceManager preferences)
    {
      m_preferences = preferences;
      // The display state is Hidden until the first StatisticsDisplayStateChanged event arrives.
      StatisticsDisplayState = applicationEventBroker.StatisticsDisplayStateChanged
        .Select(x => x.StatisticsDisplayState)
        .ToReadOnlyReactiveProperty(Contracts.EventBroker.StatisticsDisplayState.Hidden);
      var stats = applicationEventBroker.StatisticsChanged
        .Select(x => x.CallStatistics);

      // The inbound item receives the whole statistics stream, unlike the CallCount items, which
      // each receive one selected counter.
      m_statisticsItems.Add(inboundStatsFactory(stats));

      // No initial value is given, so the count reads 0 (default of int) until the first
      // StatisticsChanged event.
      var transferredCallCount = stats
        .Select(x => x.TransferredCallCount)
        .ToReadOnlyReactiveProperty();
      m_statisticsItems.Add(new CallCount(resourceLookup.Lookup("Stats_CallsTransferred"), "", transferredCallCount, false));

      var outboundCallCount = stats
        .Select(x => x.OutboundCallCount)
        .ToReadOnlyReactiveProperty();
      // The outbound and total tiles pass colour indexes 11 and 12, while the transferred tile
      // keeps the default of 10.
      m_statisticsItems.Add(new CallCount(resourceLookup.Lookup("Stats_TotalOutbound"), "", outboundCallCount, false, 11));

      var totalCallCount = stats
        .Select(x => x.TotalCallCount)
        .ToReadOnlyReactiveProperty();
      m_statisticsItems.Add(new CallCount(resourceLookup.Lookup("Stats_TotalCallsHandled"), "", totalCallCount, false, 12));

      m_preferences.Changed += OnPreferencesChanged;
      // The handler is attached before the first read, so a preference change after this point
      // still updates ShowCallStats.
      ShowCallStats = preferences.AdvancedPreferences.ShowCallStats;
    }

    /// <summary>
    /// A value indicating whether the call stats should be shown
    /// </summary>
    public bool ShowCallStats
    {
      get
      {
        return m_showCallStats;
      }
      private set
      {
        SetAndRaiseIfChanged(ref m_showCallStats, value);
      }
    }

    /// <summary>
    /// A <see cref="StatisticsDisplayState" /> value representing the expand-state of the current statistics.
    /// </summary>
    public ReadOnlyReactiveProperty<StatisticsDisplayState> StatisticsDisplayState
    {
      get;
    }

    /// <summary>
    /// An observable collection of statistics view-models.
    /// </summary>
    public IEnumerable<object> StatisticsItems => m_statisticsItems;

    private void OnPreferencesChanged(object sender, EventArgs e)
    {
      ShowCallStats = m_preferences.AdvancedPreferences.ShowCallStats;
    }
  }
}
