namespace Utilities.Windows.Controls
{
    using Contracts;

    /// <summary>
    /// An item that a toolbar or tile menu can place: its look, group and position.
    /// </summary>
    public interface IContextualItem
    {
        string AutomationId { get; set; }

        ActionEmphasis Emphasis { get; set; }

        string GlyphKey { get; set; }

        ActionGroup Group { get; set; }

        bool IsPlaced { get; set; }

        bool IsVisible { get; set; }

        int Order { get; set; }
    }
}
