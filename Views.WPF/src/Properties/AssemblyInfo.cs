using System.Windows;

// The default styles of the custom controls (StandardTileView, TileConsoleItem, TitleBar) are in this
// assembly's Themes/Generic.xaml; there are no per-theme dictionaries.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
