/*
 * Holds the settings that place and style an item in a toolbar model: emphasis, group, order,
 * automation id, glyph key, visibility and placement. It derives from Observable, and every setter
 * goes through SetAndRaiseIfChanged, so bound views hear of changes to these values. The
 * constructor only stores its arguments, and ContextualAction passes its own values straight
 * through to it.
 */
namespace ViewModels.ContextualAction
{
    using Contracts;

    using Utilities;
    using Utilities.Windows.Controls;

    /// <summary>
    /// Base class for items that can appear in a toolbar model.
    /// </summary>
    public class ContextualItemBase : Observable, IContextualItem
    {
        private bool m_isPlaced;
        private bool m_isVisible;
        private ActionEmphasis m_emphasis;
        private ActionGroup m_group;
        private int m_order;
        private string m_automationId;
        private string m_glyphKey;

        public ContextualItemBase(ActionEmphasis emphasis = ActionEmphasis.Normal, 
                                  ActionGroup group = ActionGroup.CallActions, 
                                  int order = 0, 
                                  string automationId = null,
                                  string glyphKey = null,
                                  bool isVisible = true,
                                  bool isPlaced = true)
        {
            // Visibility and placement both default to true, so a new item shows and is placed
            // unless the caller says otherwise.
            m_isVisible = isVisible;
            m_emphasis = emphasis;
            m_group = group;
            m_order = order;
            // Unlike automationId, a null glyphKey is kept as null.
            m_glyphKey = glyphKey;
            m_isPlaced = isPlaced;
            // A null automation id becomes an empty string, so AutomationId returns non-null after
            // construction.
            m_automationId = automationId ?? string.Empty;
        }

        public string AutomationId
        {
            get { return m_automationId; }
            set { SetAndRaiseIfChanged(ref m_automationId, value); }
        }

        public ActionEmphasis Emphasis
        {
            get { return m_emphasis; }
            set { SetAndRaiseIfChanged(ref m_emphasis, value); }
        }

        public string GlyphKey
        {
            get { return m_glyphKey; }
            set { SetAndRaiseIfChanged(ref m_glyphKey, value); }
        }

        public ActionGroup Group
        {
            get { return m_group; }
            set { SetAndRaiseIfChanged(ref m_group, value); }
        }

        public bool IsPlaced
        {
            get { return m_isPlaced; }
            set { SetAndRaiseIfChanged(ref m_isPlaced, value); }
        }

        public bool IsVisible
        {
            get { return m_isVisible; }
            set { SetAndRaiseIfChanged(ref m_isVisible, value); }
        }

        public int Order
        {
            get { return m_order; }
            set { SetAndRaiseIfChanged(ref m_order, value); }
        }
    }
}
